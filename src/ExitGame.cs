/*
 * Quits the application, then calls the shared SoundList's WindowClose.
 */
using UnityEngine;

public class ExitGame : MonoBehaviour
{
    public void CloseGame()
    {
        print("closed?");
        Application.Quit();
        SoundList.instance.WindowClose();
    }
}
