using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Node grid covering a gridWorldSize rectangle in the XZ plane. A node is walkable when a collider
/// on railableMask overlaps it.
/// </summary>
public class Grid : MonoBehaviour
{
    public static Grid instance;

    public bool displayGridGizmos;
    public LayerMask railableMask;
    public Vector2 gridWorldSize;
    public float nodeRadius;
    public TerrainType[] walkableRegions;
    LayerMask walkableMask = 0;
    Dictionary<int, int> walkableRegionsDictionary = new Dictionary<int, int>();

    Node[,] grid; //Save all grid nodes


    float nodeDiameter;

    int gridSizeX, gridSizeY;


    void Awake()
    {
        nodeDiameter = nodeRadius * 2;
        // Example: a width of 20 with nodeRadius 0.5 gives 20 nodes per row.
        gridSizeX = Mathf.RoundToInt(gridWorldSize.x / nodeDiameter);
        gridSizeY = Mathf.RoundToInt(gridWorldSize.y / nodeDiameter);


        //Loop through each Terrain TerrainMask and adds it to the walkableMask, 
        //take the log base 2 of the terrainMask.value as the layer index and create a dictionary entry
        foreach (TerrainType region in walkableRegions)
        {
            walkableMask.value |= region.terrainMask.value;
            // The key is a layer index, so each terrainMask must hold exactly one layer. Example:
            // mask 256 gives layer 8. Two regions on the same layer make Add throw.
            walkableRegionsDictionary.Add((int)Mathf.Log(region.terrainMask.value, 2), region.terrainPenalty);
        }

        CreateGrid();
    }


    //Setting the instance
    void Start()
    {
        // instance is set in Start, so another script's Awake cannot rely on it.
        instance = this;
    }

    public int MaxSize
    {
        get
        {
            return gridSizeX * gridSizeY;
        }
    }

    void CreateGrid()
    {
       //Init Grid Array
        grid = new Node[gridSizeX, gridSizeY];

        //Calculate the bottom left corner of the world grid
        Vector3 worldBottomLeft = transform.position - Vector3.right * gridWorldSize.x / 2f - Vector3.forward * gridWorldSize.y / 2f;


        //Loop through each col and each row in our grid and set its position

        for (int x = 0; x < gridSizeX; x++)
        {
            for(int y = 0; y < gridSizeY; y++)
            {

                // Node centres sit half a diameter inside their cells.
                Vector3 worldPoint = worldBottomLeft + Vector3.right * (x * nodeDiameter + nodeRadius) + Vector3.forward * (y * nodeDiameter + nodeRadius);

                bool walkable = Physics.CheckSphere(worldPoint, nodeRadius, railableMask);

                int movementPenalty = 0;
              

                //If walkable -> grab the walkable Penalty
                if (walkable)
                {
                    // The ray starts 50 above the node and reaches 100 down, so terrain within 50
                    // units above or below it is hit.
                    Ray ray = new Ray(worldPoint + Vector3.up * 50, Vector3.down);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, 100,  walkableMask))
                    {
                       // A layer with no region entry leaves the penalty at 0.
                       walkableRegionsDictionary.TryGetValue(hit.collider.gameObject.layer, out movementPenalty);

                    }
                }
               

                grid[x, y] = new Node(walkable, worldPoint, x, y, movementPenalty);

            }
        }
    }

    /*
     * Returns a list of all direct Neighbour Nodes to the taken node.
    */
    public List<Node> GetNeighbours(Node node)
    {
        List<Node> neighbours = new List<Node>();

        for (int x = -1; x <= 1; x++)
        {
            for(int y = -1; y <= 1; y++)
            {
                //All tiles diagonal to our node is 2 big -> skip
                if (Mathf.Abs(x) + Mathf.Abs(y) == 1)
                {
                    if (x == 0 && y == 0) continue;


                    int checkX = node.gridX + x;
                    int checkY = node.gridY + y;


                    //We need to check if our tile is within our grid size Upper and Lower bounds
                    if (checkX >= 0 && checkX < gridSizeX && checkY >= 0 && checkY < gridSizeY)
                    {
                        neighbours.Add(grid[checkX, checkY]);
                    }
                }
            }
        }

        return neighbours;
    }



    //Checks what node our position currently has 
    public Node NodeFromWorldPoint(Vector3 worldPosition)
    {
        //Lets use inverce lerp to figure out where our worldPos lies
        //First we need to convert the incoming world position to 0 (left corner) and 1 (right corner)
        float percentX = (worldPosition.x - transform.position.x + gridWorldSize.x / 2) / gridWorldSize.x;
        // Measured from the grid's centre, with world z mapping to grid y. Example: width 20 and x
        // = 5 from the centre give 0.75.
        float percentY = (worldPosition.z - transform.position.z + gridWorldSize.y / 2) / gridWorldSize.y;

        // Clamp it to 0 and 1 so that we stay within the grid
        percentX = Mathf.Clamp01(percentX);
        percentY = Mathf.Clamp01(percentY);

        //Convert it to the nearest int value (current x this is in our grid is the nearest integer to our position)
        int x = Mathf.RoundToInt((gridSizeX - 1) * percentX);
        // Example: 20 nodes and a percent of 0.75 give round(14.25) = 14.
        int y = Mathf.RoundToInt((gridSizeY - 1) * percentY);

        //Now we got the node we need 
        return grid[x, y];
    }



    /*Debug gizmos for a visual representation of the grid*/
    void OnDrawGizmos()
    {
        Gizmos.DrawWireCube(transform.position, new Vector3(gridWorldSize.x, 1, gridWorldSize.y));


        if (grid != null && displayGridGizmos)
        {
            foreach (Node node in grid)
            {
                // Red means blocked, white means penalty 0, cyan means penalty 1, green means
                // penalty above 1.
                Gizmos.color = (node.walkable) ? Color.white : Color.red;

                if (node.walkable)
                {
                    if(node.movementPenalty > 0)
                    {
                        Gizmos.color = Color.cyan;
                    }

                    if (node.movementPenalty > 1)
                    {
                        Gizmos.color = Color.green;
                    }
                }

               

                // Shrunk by 0.05 so gaps show between adjacent cubes.
                Gizmos.DrawCube(node.worldPosition, Vector3.one * (nodeDiameter - 0.05f));
            }
        }
    }

    [System.Serializable]
    public class TerrainType
    {
        public LayerMask terrainMask;
        public int terrainPenalty;
    }
}
