/*
 * Each frame after movement, turns the object to match the main camera's orientation so that it
 * faces the view.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIFaceCamera : MonoBehaviour {
    private void LateUpdate() {
        transform.LookAt(transform.position + Camera.main.transform.rotation * Vector3.forward,
            Camera.main.transform.rotation * Vector3.up);
    }
}
