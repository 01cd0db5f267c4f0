using UnityEngine;

/* 
 * PAUSEGAME USED TO SET THE TIMESCALE TO 0 OR 1
 */
public class PauseGame : MonoBehaviour
{
    public void StopTime()
    {
        //stop game
        Debug.Log("HERE");
        // A zero timeScale halts deltaTime-driven motion and scaled waits.
        Time.timeScale = 0.0f;
    }

    public void ResumeTime()
    {
        //resume game speed
        Time.timeScale = 1.0f;
    }

    public void PlaySound()
    {
        SoundList.instance.uiCursorHover.Play();
    }
}
