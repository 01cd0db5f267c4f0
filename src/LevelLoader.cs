/*
 * Loads scenes behind a loading screen. The three load methods restore normal time, show the
 * screen and start an async load with activation held back. While that load runs, all audio is
 * stopped and progress is mirrored on a slider and its percentage text. Once progress reaches 1,
 * Update reveals the screen's fourth child and waits for any key. ActivateScene then triggers the
 * fifth child's BlendOut animation and, after 1.2 seconds, lets the scene activate. RestartLevel
 * instead reloads the current scene directly.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;

public class LevelLoader : MonoBehaviour
{
    public GameObject loadingScreen;
    public Slider slider;

    AsyncOperation operation;
    AudioSource[] allAudioSources;



    bool isActive = false;
    float progress;
    Coroutine coroutine;

    /***Press any button to load next level**/
    void Update()
    {

        if( progress == 1 && !isActive)
        {
            loadingScreen.transform.GetChild(3).gameObject.SetActive(true);
            isActive = true;
        }

        // The null check keeps repeated key presses from starting more than one activation.
        if (Input.anyKeyDown && progress == 1 && coroutine == null)
        {
            coroutine = StartCoroutine(ActivateScene());
           
        }
    }

    public void LoadLevel(int sceneIndex)
    {
        Time.timeScale = 1f;
        loadingScreen.SetActive(true);
        StartCoroutine(LoadAsyncronously(sceneIndex));
    }



    /** Next Level Coroutine and Async Operation AND LOADING SCREEN PROGRESS BAR **/

    public void LoadNextLevel()
    {
        Time.timeScale = 1f;
        loadingScreen.SetActive(true);
        // The next level is the active scene's build index plus one.
        StartCoroutine(LoadAsyncronously(SceneManager.GetActiveScene().buildIndex + 1));
    }

    public void LoadMenuScene()
    {
        Time.timeScale = 1f;
        loadingScreen.SetActive(true);
        StartCoroutine(LoadAsyncronously(0));
    }

   

    IEnumerator LoadAsyncronously(int sceneIndex)
    {
        StopAllAudio();

        operation = SceneManager.LoadSceneAsync(sceneIndex);

        // Held activation keeps the load from finishing until ActivateScene releases it.
        operation.allowSceneActivation = false;

        while(!operation.isDone)
        {
            // While activation is held, Unity's progress stops at 0.9, so dividing by 0.9 maps it
            // to 1; e.g. 0.45 shows as 50 %.
            progress = Mathf.Clamp01(operation.progress / 0.9f);

            slider.value = progress;
            // The raw float is printed, and the slider's third child must carry a TextMeshProUGUI.
            slider.transform.GetChild(2).GetComponent<TextMeshProUGUI>().text = $"{progress * 100} %";

            yield return null;
        }
    }


    /** Reload the Current Scene **/
    public void RestartLevel()
    {
        SceneManager.LoadScene(SceneManager.GetActiveScene().buildIndex);
        Time.timeScale = 1f;
    }


    IEnumerator ActivateScene()
    {
        loadingScreen.transform.GetChild(4).GetComponent<Animator>().SetTrigger("BlendOut");
        // Gives the BlendOut animation time to play before the new scene replaces this one.
        yield return new WaitForSeconds(1.2f);
        operation.allowSceneActivation = true;
    }

    void StopAllAudio()
    {
        allAudioSources = FindObjectsOfType(typeof(AudioSource)) as AudioSource[];

        foreach (AudioSource audio in allAudioSources)
        {
            audio.Stop();
        }
    }
}
