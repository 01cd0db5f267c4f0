/*
 * Pages through UI panels while the game is paused. Opening shows the first panel and the button
 * canvas and stops time through PauseGame. The arrow methods move one step at a time, hiding the
 * panel they leave. Closing hides every panel and the canvas, rewinds to the first entry and
 * resumes time, so each opening starts again at entry 0.
 */
using UnityEngine;

public class Enzyclopedia : MonoBehaviour
{
    public EnzyclopediaEntries[] enzycArray;
    public GameObject buttonCanvas;

    private bool isOpen = false;

    private int index = 0;
    /// <summary>
    /// Entry count cached in Start; the arrow methods read it, so they depend on Start having run.
    /// </summary>
    private int maxIndex;

    // Start is called before the first frame update
    void Start()
    {
        maxIndex = enzycArray.Length;
        
    }

    public void toggleEnzyc()
    {
        if (!isOpen)
        {
            OpenEnzyc();
        }
        else
        {
            CloseEnzyc();
        }
    }

    public void OpenEnzyc()
    {
        isOpen = true;
        // Always shows entry 0, which matches CloseEnzyc resetting index to 0.
        enzycArray[0].panel.SetActive(true);
        buttonCanvas.SetActive(true);

        GetComponent<PauseGame>().StopTime();
    }

    public void CloseEnzyc()
    {
        isOpen = false;

        index = 0;

        foreach (EnzyclopediaEntries enzyc in enzycArray)
        {
           enzyc.panel.SetActive(false);
        }
        buttonCanvas.SetActive(false);

        GetComponent<PauseGame>().ResumeTime();
    }

    public void nextPanelRight()
    {
        // Example with 3 entries: at index 2 the test is 3 > 2, so the call does nothing and the
        // last page stays shown.
        if ((index + 1) > maxIndex-1) return;
        index++;
        if (index >= 0 && index < maxIndex)
        {
            enzycArray[index].panel.SetActive(true);
            // Only the panel just left is hidden, so one page stays visible when stepping one at a
            // time.
            enzycArray[index - 1].panel.SetActive(false);
        }
    }

    public void nextPanelLeft()
    {
        if ((index - 1) < 0) return;
        index--;
        if (index >= 0 && index < maxIndex)
        {
            enzycArray[index].panel.SetActive(true);
            enzycArray[index + 1].panel.SetActive(false);
        }
    }

    [System.Serializable]
    public class EnzyclopediaEntries
    {
        public GameObject panel;
    }
}
