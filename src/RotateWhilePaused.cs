/*
 * Rotates per frame by speed times (timeScale + 0.1), so it keeps turning when paused.
 */
using UnityEngine;

public class RotateWhilePaused : MonoBehaviour
{

    public Space space;
    public Vector3 speed = new Vector3(10.0f, 10.0f, 10.0f);

    //Rotate a UI object
    void Update()
    {
        transform.Rotate(speed * (Time.timeScale + 0.1F), space);
    }
}
