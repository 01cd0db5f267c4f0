/*
 * Button handlers playing interface sounds through SoundList.instance; CloseWindow plays the hover
 * sound, then the close sound.
 */
using UnityEngine;

public class PauseMenuSound : MonoBehaviour
{

    AudioSource NextLevel;
    AudioSource ExitLevel;
    AudioSource RestartLevel;

   public void PlaySound()
    {
        SoundList.instance.UICursorHover();
    }
    public void CloseWindow()
    {
        SoundList.instance.UICursorHover();
        SoundList.instance.WindowClose();
    }
}
