/*
 * Moves a placement ghost under the mouse each frame after the other updates, snapping it to node
 * centres, and turns a left click on an empty node into a built tower. A right click, or the
 * selection moving to anything else, cancels it and refunds the tower cost plus the current cost
 * raise.
 */
using UnityEngine;

public class TowerGhost : MonoBehaviour
{
    public GameObject towerToBuild;

    private void LateUpdate()
    {

        // cancel selection with right mouseclick or another ghost being created
        if (Input.GetMouseButtonDown(1) || SelectionManager.instance.currentSelection != this.gameObject)
        {
            SelectionManager.instance.currentSelection = null;

            // refund with tower level cost adjustment
            CurrencyManager.instance.AddEnergy(towerToBuild.GetComponent<Tower>().towerCost + TowerCostMultiplier.instance.towerCostRaiseAmountCurrent);
            Destroy(this.gameObject);
            return;
        }

        RaycastHit hit;
        Ray ray;
        ray = Camera.main.ScreenPointToRay(Input.mousePosition);

        // Only surfaces within 1000 units of the camera move the ghost.
        if (Physics.Raycast(ray, out hit, 1000) && hit.collider != null)
        {
            MoveGhost(hit);
        }
    }
    void MoveGhost(RaycastHit _hit)
    {
        if (_hit.collider.CompareTag("Node"))
        {
            transform.position = _hit.transform.position;
            if (Input.GetMouseButtonDown(0) && IsPositionValid(_hit.transform.GetComponent<NodeSelect>()))
            {
                Instantiate(towerToBuild, _hit.transform.position, Quaternion.identity);
                SelectionManager.instance.currentSelection = null;
                Destroy(gameObject);
            }
        }
        else
        {
            // Off a node the ghost follows the exact hit point and cannot be placed.
            transform.position = _hit.point;
        }
    }
    /// <summary>
    /// Valid only when the node reports EMPTY.
    /// </summary>
    public bool IsPositionValid(NodeSelect _targetNode)
    {
        if(_targetNode.myOccupyState == Node.OccupyState.EMPTY)
        {
            return true;
        }
        else
        {
            return false;
        }
    }

}
