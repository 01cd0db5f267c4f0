using UnityEngine;
using UnityEngine.SceneManagement;

/* 
 * PAUSEMENU USED TO PAUSE GAME, DISPLAY UI AND FREEZE THE TIME SCALE
 * 
 * Used for general UI that needs to freeze the game while the UI is displayed.
 */
public class PauseMenu : MonoBehaviour
{
    public GameObject ui;   //ui to be paused or disabled

    private void Update()
    {
        //if esc or p is pressed, toggle the paused state
        if (Input.GetKeyDown(KeyCode.Escape) || Input.GetKeyDown(KeyCode.P))
        {
            Toggle();
        }
    }
    /// <summary>
    /// Visibility drives time: the shown menu sets timeScale to 0 and the hidden menu sets it to 1,
    /// overwriting any other speed.
    /// </summary>
    public void Toggle()
    {
        //toggle the ui visibility
        ui.SetActive(!ui.activeSelf);

        //if the menu is active, stop time, else resume game
        if (ui.activeSelf)
        {
            Time.timeScale = 0;
        }
        else
        {
            Time.timeScale = 1.0f;
        }
    }
}
