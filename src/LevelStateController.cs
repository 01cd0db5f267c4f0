/*
 * Sets the level-select buttons from save data, 0.2 seconds after Start. Each button for levels 2
 * to 7 checks whether the previous level is beaten. If so, it becomes clickable with white text
 * and its second found Image is hidden. Otherwise it is disabled, greyed, and that Image is shown.
 * Both branches are always written, so the buttons end up matching the save data whatever state
 * they had in the scene.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class LevelStateController : MonoBehaviour
{
    public SaveData saveData;

    public Button level2Button;
    public Button level3Button;
    public Button level4Button;
    public Button level5Button;
    public Button level6Button;
    public Button level7Button;

    void Start()
    {
        StartCoroutine(SetLevelStates());
    }


    IEnumerator SetLevelStates()
    {
        // For the first 0.2 seconds the buttons keep their scene state; saveData is read only
        // afterwards.
        yield return new WaitForSeconds(0.2f);

        // Each button depends on the level before it, e.g. beating level 1 unlocks only the level
        // 2 button.
        if (saveData.IsLevelBeaten(1))
        {
            level2Button.interactable = true;
            // GetComponentInChildren takes the first Text found, searching the button itself
            // before its children.
            level2Button.GetComponentInChildren<Text>().color = Color.white;
            // Index 1 skips the first Image found, which is the button's own if it has one. Which
            // Image toggles depends on hierarchy order, and fewer than two Images throws here.
            level2Button.GetComponentsInChildren<Image>()[1].enabled = false;
        }else
        {
            level2Button.interactable = false;
            level2Button.GetComponentInChildren<Text>().color = Color.gray;
            // Re-disabling here overrides a button left interactable in the scene.
            level2Button.GetComponentsInChildren<Image>()[1].enabled = true;
        }

        if (saveData.IsLevelBeaten(2))
        {
            level3Button.interactable = true;
            level3Button.GetComponentInChildren<Text>().color = Color.white;
            level3Button.GetComponentsInChildren<Image>()[1].enabled = false;
        }
        else
        {
            level3Button.interactable = false;
            level3Button.GetComponentInChildren<Text>().color = Color.gray;
            level3Button.GetComponentsInChildren<Image>()[1].enabled = true;
        }

        if (saveData.IsLevelBeaten(3))
        {
            level4Button.interactable = true;
            level4Button.GetComponentInChildren<Text>().color = Color.white;
            level4Button.GetComponentsInChildren<Image>()[1].enabled = false;
        }
        else
        {
            level4Button.interactable = false;
            level4Button.GetComponentInChildren<Text>().color = Color.gray;
            level4Button.GetComponentsInChildren<Image>()[1].enabled = true;
        }

        if (saveData.IsLevelBeaten(4))
        {
            level5Button.interactable = true;
            level5Button.GetComponentInChildren<Text>().color = Color.white;
            level5Button.GetComponentsInChildren<Image>()[1].enabled = false;
        }
        else
        {
            level5Button.interactable = false;
            level5Button.GetComponentInChildren<Text>().color = Color.gray;
            level5Button.GetComponentsInChildren<Image>()[1].enabled = true;
        }

        if (saveData.IsLevelBeaten(5))
        {
            level6Button.interactable = true;
            level6Button.GetComponentInChildren<Text>().color = Color.white;
            level6Button.GetComponentsInChildren<Image>()[1].enabled = false;
        }
        else
        {
            level6Button.interactable = false;
            level6Button.GetComponentInChildren<Text>().color = Color.gray;
            level6Button.GetComponentsInChildren<Image>()[1].enabled = true;
        }


        // Level 7 is the highest handled; its button follows level 6.
        if (saveData.IsLevelBeaten(6))
        {
            level7Button.interactable = true;
            level7Button.GetComponentInChildren<Text>().color = Color.white;
            level7Button.GetComponentsInChildren<Image>()[1].enabled = false;
        }
        else
        {
            level7Button.interactable = false;
            level7Button.GetComponentInChildren<Text>().color = Color.gray;
            level7Button.GetComponentsInChildren<Image>()[1].enabled = true;
        }

    }
}
