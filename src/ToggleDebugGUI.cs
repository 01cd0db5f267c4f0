/*
 * Shows or hides the debug GUI object and, through the PauseGame on the same object, stops time
 * while it is shown and resumes it when hidden.
 */
using UnityEngine;

public class ToggleDebugGUI : MonoBehaviour
{
    public GameObject debugGUI;

    public void ToggleGUI()
    {
        if (debugGUI.activeSelf == true)
        {
            // turn off GUI
            GetComponent<PauseGame>().ResumeTime();
            debugGUI.SetActive(false);
        }
        else
        {
            //turn on GUI
            debugGUI.SetActive(true);
            GetComponent<PauseGame>().StopTime();
        }
    }
}
