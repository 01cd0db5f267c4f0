using UnityEngine;

/// <summary>
/// One cell of the Grid, with the A* costs Pathfinding fills in and the cell's occupy state.
/// </summary>
public class Node : IHeapItem<Node>
{
    public enum OccupyState { EMPTY, OCCUPIED, RESERVED }

    public bool walkable;
    public Vector3 worldPosition;
    public int gridX;
    public int gridY;
    public int movementPenalty;

    public int gCost;
    public int hCost;
    public Node parent;
    public OccupyState occupyState;

    public Node(bool walkable, Vector3 worldPosition, int gridX, int gridY, int movementPenalty)
    {
        this.walkable = walkable;
        this.worldPosition = worldPosition;
        this.gridX = gridX;
        this.gridY = gridY;
        this.movementPenalty = movementPenalty;
    }

    public int fCost
    {
        get
        {
            return gCost + hCost;
        }
    }

    public int HeapIndex { get; set; }

    // Positive means this node comes first: lower fCost, then lower hCost on a tie.
    public int CompareTo(Node other)
    {
        int compare = fCost.CompareTo(other.fCost);
        if (compare == 0)
        {
            compare = hCost.CompareTo(other.hCost);
        }
        return -compare;
    }
}
