using UnityEngine;

public class MoveFleet : MonoBehaviour
{

    Vector3 newPos;
    Vector3 currentPos;
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Drifts forward 0.1 units per second in local space, regardless of frame rate.
        transform.Translate(Vector3.forward * Time.deltaTime * 0.1f);
    }
}
