/*
 * Tracks what the mouse hovers over and what is selected, and drives the tower panel. Each frame
 * CheckSelection raycasts from the cursor; then the upgrade and recycle labels are refreshed for a
 * selected Tower, and MoveTowerUI places or hides the panel. Start wires the Upgrade and Sell
 * buttons to act on the current selection. Other scripts also write currentSelection directly, as
 * the buy button does with a tower ghost.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;
[RequireComponent(typeof(TowerCostMultiplier))]
public class SelectionManager : MonoBehaviour
{
    public static SelectionManager instance;
    public GameObject currentSelection;
    public GameObject hoverSelection;
    private TowerUI towerUI;
    private Button upgradeButton;
    private Button sellButton;
    private GameObject tower;

    private Animator animator;

    void Start()
    {

        // Found by object name, so the scene needs objects named TowerUI, UpgradeTowerButton and
        // SellTowerButton.
        towerUI = GameObject.Find("TowerUI").GetComponent<TowerUI>();
        upgradeButton = GameObject.Find("UpgradeTowerButton").GetComponent<Button>();
        sellButton = GameObject.Find("SellTowerButton").GetComponent<Button>();

        if (!upgradeButton || !sellButton)
        {
            Debug.LogError("No upgrade or sell button in scene");
        }
        else
        {
            upgradeButton.onClick.AddListener(Upgrade);
            sellButton.onClick.AddListener(Sell);
        }



        // instance is set only at the end of Start, so other scripts must not read it before then.
        instance = this;
    }

    private void Update()
    {
        CheckSelection();
        if (currentSelection != null && currentSelection.GetComponent<Tower>() != null)
        {

            if (currentSelection.GetComponent<Tower>().towerUpgrade)
            {
                upgradeButton.GetComponentInChildren<TextMeshProUGUI>().text =  "Up\n" + currentSelection.GetComponent<Tower>().towerUpgrade.GetComponent<Tower>().towerCost;
            }
            else
            {
                upgradeButton.GetComponentInChildren<TextMeshProUGUI>().text = "FINAL";
            }
            // The recycle value is the tower's cost times sellcostMultiplier; for example, a cost
            // of 100 at 0.5 shows 50.
            sellButton.GetComponentInChildren<TextMeshProUGUI>().text =  "Recycle\n" + currentSelection.GetComponent<Tower>().towerCost * TowerCostMultiplier.instance.sellcostMultiplier;
        }
        MoveTowerUI();
    }

    void CheckSelection()
    {
        RaycastHit hit;
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        if (Physics.Raycast(ray, out hit, 1000))
        {
            if (hit.collider != null)
            {
                hoverSelection = hit.collider.gameObject;

                if (Input.GetMouseButtonDown(0))

                    if (hit.collider.CompareTag("TowerWagon"))
                    {
                        // The select sound plays only when the clicked wagon differs from the one
                        // already selected.
                        GameObject lastSelection = currentSelection;
                        currentSelection = hit.collider.gameObject;
                        if(currentSelection != lastSelection){
                          SoundList.instance.TowerSelect();
                        }
                    }
            }
        }
        else 
        {
            hoverSelection = null;
        }

        // Reassign target after having a tower selected
        if (Input.GetMouseButtonDown(0))
        {
            // With a wagon selected, a left click on a Node sends that wagon there. Clicking any
            // other hit object keeps the selection.
            if (hoverSelection != null && currentSelection != null && currentSelection.CompareTag("TowerWagon"))
            {
                if(hoverSelection.CompareTag("Node")){
                   
                    currentSelection.GetComponent<Unit>().Target = hoverSelection.transform;
                    SoundList.instance.RailSelect();
                }
            }
            else if (currentSelection)         //Deselect if you click on nothing or a currentSelection
            {
                // A click on empty space clears the selection, except a TowerGhost, which only
                // right-click clears here.
                if (!currentSelection.CompareTag("TowerGhost"))
                {
                    currentSelection = null;
                }
            }
        }
        if (Input.GetMouseButtonDown(1) && currentSelection != null) //deselect on right-click
        {
            currentSelection = null;
        }
    }

    public void SetSelection(GameObject obj)
    {
        currentSelection = obj;
    }

    public void MoveTowerUI()
    {
        if (currentSelection != null && currentSelection.CompareTag("TowerWagon"))
        {
            towerUI.transform.position = currentSelection.transform.position;
            towerUI.towerRangeEffect.transform.position = currentSelection.transform.position;
            // Range is a radius and the effect is scaled as a diameter, so range 15 gives scale
            // 30.
            towerUI.towerRangeEffect.transform.localScale = Vector3.one * (currentSelection.GetComponent<Tower>().range * 2);
        } else
        {
            // With no wagon selected, the panel is parked 100 units below the origin and told to
            // close every frame.
            towerUI.transform.position = Vector3.down * 100;
            towerUI.GetComponent<Animator>().SetTrigger("CloseUI");
        }
    }

    public void Upgrade()
    {
        if (currentSelection.GetComponent<Tower>().towerUpgrade)
        {
            // The upgrade price is the upgrade prefab's own towerCost, without
            // TowerCostMultiplier's surcharge.
            if (currentSelection.GetComponent<Tower>().towerUpgrade.GetComponent<Tower>().towerCost <= CurrencyManager.instance.currentEnergy)
            {
                CurrencyManager.instance.SubtractEnergy(currentSelection.GetComponent<Tower>().towerUpgrade.GetComponent<Tower>().towerCost);
                currentSelection.GetComponent<Tower>().TowerUpgrade();
                SoundList.instance.UpgradeSuccessful();
            } else 
            {
              SoundList.instance.PlayNotEnoughEnergy();
            }
        }

    }

    public void Sell()
    {
        // The refund is added before RemoveSelf, while the selection still holds the Tower.
        float refund = currentSelection.GetComponent<Tower>().towerCost * TowerCostMultiplier.instance.sellcostMultiplier;
        CurrencyManager.instance.AddEnergy(refund);
        SoundList.instance.AssetSold();
        currentSelection.GetComponent<Tower>().RemoveSelf();    
    }
}
