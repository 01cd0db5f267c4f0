/*
 * Plays the hover sound and loads the scene at build index 1 on click.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class EndScreenMenu : MonoBehaviour 
{
    public void OnClickLoad()
    {
        SoundList.instance.UICursorHover();
        SceneManager.LoadScene(1);
    }

}
