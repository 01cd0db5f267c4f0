using UnityEngine;

using UnityEngine.SceneManagement;

public class LoadScenes : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }

    public void LoadLevelOne()
    {
        // Additive mode keeps the current scene loaded alongside Level1Concept.
        SceneManager.LoadScene("Level1Concept", LoadSceneMode.Additive);
    }
}
