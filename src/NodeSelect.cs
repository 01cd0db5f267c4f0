/*
 * Colours a tile by the occupancy of the grid node under it. Start caches the renderer, finds the
 * Grid and optionally spawns a prebuilt tower at the tile. Each frame the node is looked up again,
 * and the tile is set grey when empty, red when occupied and yellow when reserved.
 */
using UnityEngine;

public class NodeSelect : MonoBehaviour
{
	public Node.OccupyState myOccupyState;
	private Grid grid;
	private Renderer myRenderer;

    [Header("Optional Prebuild Tower")]
	public GameObject prebuildTower;


	// Start is called before the first frame update
	void Start()
	{
		myRenderer = GetComponent<Renderer>();
		grid = FindObjectOfType<Grid>();

		if(prebuildTower != null)
		{
			Instantiate(prebuildTower, transform.position, transform.rotation);
		}
	}

  

	// Update is called once per frame
	void LateUpdate()
	{
		// LateUpdate runs after every Update, so occupancy changes made this frame are already
		// visible.
		myOccupyState = grid.NodeFromWorldPoint(transform.position).occupyState;

		switch (myOccupyState)
		{
			case Node.OccupyState.EMPTY:
				myRenderer.material.color = Color.gray;
				break;
			case Node.OccupyState.OCCUPIED:
				myRenderer.material.color = Color.red;
				break;
			case Node.OccupyState.RESERVED:
				myRenderer.material.color = Color.yellow;
				break;

		}
	}
}
