/*
 * Finds grid paths with A* and reserves them so later searches avoid them. StartFindPath runs the
 * FindPath coroutine, which maps both world points to Grid nodes and searches with a Heap open set
 * and a HashSet closed set. The search stops early when it reaches a reserved or occupied node
 * other than the start, or when the target is one. On success RetracePath follows parent links
 * back from the target, marks those nodes RESERVED and reduces them to corner waypoints. The
 * result goes to PathRequestManager one frame later; Start must run first to fetch both
 * components.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Pathfinding : MonoBehaviour
{
    private PathRequestManager requestManager;
    private Grid grid;
    private Heap<Node> openSet;
    /// <summary>
    /// Kept between searches so the next search can release the nodes this one explored.
    /// </summary>
    private HashSet<Node> closedSet;
    // Start is called before the first frame update
    void Start()
    {
        requestManager = GetComponent<PathRequestManager>();
        grid = GetComponent<Grid>();
    }
    //Find the path to the location given
    public void StartFindPath(Vector3 startPos, Vector3 targetPos)
    {
        StartCoroutine(FindPath(startPos, targetPos));
    }
    
    /// <summary>
    /// Waypoints stay empty and pathSuccess false when either end is unwalkable or the search ends
    /// without reaching the target.
    /// </summary>
    IEnumerator FindPath(Vector3 startPos, Vector3 targetPos)
    {
        Vector3[] waypoints = new Vector3[0];
        bool pathSuccess = false;

        Node startNode = grid.NodeFromWorldPoint(startPos);
        Node targetNode = grid.NodeFromWorldPoint(targetPos);

        if(startNode.walkable == true && targetNode.walkable == true)
        {
            openSet = new Heap<Node>(grid.MaxSize);
            // Every node the previous search explored, including its retraced path, goes back to
            // EMPTY unless OCCUPIED, clearing the RESERVED marks that search left.
            if (closedSet != null && closedSet.Count > 0)
            {
                foreach (Node reservedFromLast in closedSet)
                {
                    if (reservedFromLast.occupyState != Node.OccupyState.OCCUPIED)
                    {

                        reservedFromLast.occupyState = Node.OccupyState.EMPTY;
                    }
                }
            }
            closedSet = new HashSet<Node>();
            openSet.Add(startNode);
            //Look for best path
            while (openSet.Count > 0)
            {
                Node currentNode = openSet.RemoveFirst();
                closedSet.Add(currentNode);

                //Make sure the path is not reserved
                if(currentNode.occupyState == Node.OccupyState.OCCUPIED || currentNode.occupyState == Node.OccupyState.RESERVED)
                {
                    // The start node is exempt, so a search may begin on an occupied or reserved
                    // node.
                    if(currentNode != startNode)
                    {
                        Debug.Log("Pathing through a reserved/occupied node, please wait until path is clear..");
                        pathSuccess = false;
                        break;
                    }
                }

                //Or if the target point is reserved/occupied
                if(targetNode.occupyState == Node.OccupyState.OCCUPIED || targetNode.occupyState == Node.OccupyState.RESERVED)
                {
                    Debug.Log("Target node is reserved/occupied, please wait until node is empty..");
                    pathSuccess = false;
                    break;
                }

                //Yayyyy -- path is picked
                if(currentNode == targetNode)
                {
                    pathSuccess = true;
                    break;
                }

                //Look through neighbors
                foreach (Node neighbour in grid.GetNeighbours(currentNode))
                {
                    if (!neighbour.walkable || closedSet.Contains(neighbour))
                    {
                        continue;
                    }

                    // Cost so far plus step cost plus the neighbour's penalty; from gCost 20, a
                    // diagonal step (14) onto a node with penalty 5 gives 39.
                    int newMovementCostToNeighbour = currentNode.gCost + GetDistance(currentNode, neighbour) + neighbour.movementPenalty;

                    // A node not in the open set is always rewritten, since its gCost may be left
                    // over from an earlier search.
                    if(newMovementCostToNeighbour < neighbour.gCost || !openSet.Contains(neighbour))
                    {
                        neighbour.gCost = newMovementCostToNeighbour;
                        neighbour.hCost = GetDistance(neighbour, targetNode);
                        neighbour.parent = currentNode;

                        if (!openSet.Contains(neighbour))
                        {
                            openSet.Add(neighbour);
                        }
                        else
                        {
                            // Its gCost dropped, so the heap must reorder it.
                            openSet.UpdateItem(neighbour);
                        }
                    }
                }
            }
        }
        yield return null;
        if(pathSuccess)
        {
            waypoints = RetracePath(startNode, targetNode);
        }
       requestManager.FinishedProcessingPath(waypoints, pathSuccess);
    }

    /// <summary>
    /// Nodes are collected target first; the parent chain set during this search must lead back to
    /// the start node.
    /// </summary>
    Vector3[] RetracePath(Node _startNode, Node _targetNode)
    {
        List<Node> path = new List<Node>();
        Node currentNode = _targetNode;
        while(currentNode != _startNode)
        {
            path.Add(currentNode);
            currentNode = currentNode.parent;
        }
        path.Add(_startNode);

        //Reserve nodes
        foreach(Node node in path)
        {
            if(node.occupyState != Node.OccupyState.OCCUPIED)
            {
                node.occupyState = Node.OccupyState.RESERVED;
            }
        }

        //Simplify path
        Vector3[] waypoints = SimplifyPath(path);
        System.Array.Reverse(waypoints);
        return waypoints;
    }

    /// <summary>
    /// The list arrives target first; path[0] is always kept, and path[i - 1] is added whenever the
    /// step from path[i] to it differs from the step before, so corners become waypoints.
    /// </summary>
    Vector3[] SimplifyPath(List<Node> path)
    {
        List<Vector3> waypoints = new List<Vector3>();
        Vector2 directionOld = Vector2.zero;
        waypoints.Add(path[0].worldPosition);

        for(int i = 1; i  < path.Count; i++)
        {
            Vector2 directionNew = new Vector2(path[i - 1].gridX - path[i].gridX, path[i - 1].gridY - path[i].gridY);
            if(directionNew != directionOld)
            {
                waypoints.Add(path[i - 1].worldPosition);
            }
            directionOld = directionNew;
        }
        return waypoints.ToArray();
    }

    /// <summary>
    /// Octile distance with 14 per diagonal step and 10 per straight step; for dx 5, dy 2 it gives
    /// 14*2 + 10*3 = 58.
    /// </summary>
    int GetDistance(Node nodeA, Node nodeB)
    {
        int distX = Mathf.Abs(nodeA.gridX - nodeB.gridX);
        int distY = Mathf.Abs(nodeA.gridY - nodeB.gridY);

        if (distX > distY)
            return 14 * distY + 10 * (distX - distY);
        else
            return 14 * distX + 10 * (distY - distX);
    }

}
