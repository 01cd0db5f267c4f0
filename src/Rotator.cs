using UnityEngine;

//Used to rotate GameObjects
//rotateSpeed will determine its a clockwise or counter clockwise rotation
public class Rotator : MonoBehaviour
{
    public float rotateSpeed = 5.0f;    
    
    void Update()
    {
        // Degrees per second about local Y; a negative rotateSpeed reverses the direction. Stops
        // while paused, since deltaTime is then 0.
        transform.Rotate(new Vector3(0, rotateSpeed * Time.deltaTime, 0));
    }
}
