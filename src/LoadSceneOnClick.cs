/*
 * Loads the scene at the given build index, replacing the loaded scenes.
 */
using UnityEngine;
using UnityEngine.SceneManagement;


/**Outdated**/
public class LoadSceneOnClick : MonoBehaviour
{
    public void LoadByIndex(int sceneIndex)
    {
        SceneManager.LoadScene(sceneIndex);
    }
}
