using UnityEngine;

public class IntroRotateTower : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        // Spins 20 degrees per second about its local up axis, independent of frame rate.
        transform.Rotate(Vector3.up * (Time.deltaTime * 20));
    }
}
