using UnityEngine;

/// <summary>
/// Both screens rely on a fixed child order: 0 win text, 1 lose text, 2 retry, 3 menu, 4 win
/// background, 5 socials, 7 lose background. Reordering these children shows the wrong objects.
/// </summary>
public class EndLevel : MonoBehaviour
{
    public static EndLevel instance;
    public SaveData saveData;

    Animator anim;

    public GameObject playerUI, towerBuyUI, towerUI;

    void Start () {
        // Set in Start, so instance is null until this object has started, and the last EndLevel
        // to start wins.
        instance = this; 
        }

    // show the victory text, the retry and menu buttons and hide the game UI
    public void GameWon()
    {
        SoundList.instance.Victory();
        transform.GetChild(0).gameObject.SetActive(true);//text
        transform.GetChild(2).gameObject.SetActive(true);//retry button
        transform.GetChild(3).gameObject.SetActive(true);//menu button
        transform.GetChild(4).gameObject.SetActive(true);//background
        transform.GetChild(5).gameObject.SetActive(true);//socials
        transform.GetChild(6).gameObject.SetActive(true);
        playerUI.SetActive(false);
        towerBuyUI.SetActive(false);
        towerUI.SetActive(false);
    }

    // show the game over text, the retry and menu buttons and hide the game UI
    public void GameLost()
    {
        print("game lost func");
        transform.GetChild(1).gameObject.SetActive(true);//text
        transform.GetChild(2).gameObject.SetActive(true);//retry button
        transform.GetChild(3).gameObject.SetActive(true);//menu button
        transform.GetChild(5).gameObject.SetActive(true);//socials
        transform.GetChild(7).gameObject.SetActive(true);//background
        playerUI.SetActive(false);
        towerBuyUI.SetActive(false);
        towerUI.SetActive(false);
    }



}
