/*
 * Keeps the best score per level and a total in PlayerPrefs, under the keys totalScore and
 * scoreLevel_01 to scoreLevel_07. A level score is the home base health times 100, truncated, so
 * 0.756 gives 75. Load fills the dictionary from PlayerPrefs and Save writes it back. SetScore
 * reloads first, then draws either the level's labels or, in the MainMenu scene, the summed total.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using TMPro;
public class SaveData : MonoBehaviour
{
    public static SaveData instance;

    [Header("ONLY IN LEVEL SCENE")]
    public HomebaseHealth homebase;
    public TextMeshProUGUI currentScoreTextDisplay;
    public TextMeshProUGUI highScoreTextDisplay;
    public TextMeshProUGUI levelScoreTextDisplay;

    [Header("ONLY IN MENU SCENE")]
    public TextMeshProUGUI menuTotalScore;

    Scene scene;
    public int levelScore;
    public int oldLevelScore;
    Dictionary<string, int> scores = new Dictionary<string, int>();

    void Awake()
    {
        instance = this;
    }

    public bool IsLevelBeaten(int number){
        // Needs Load to have run. Number 3 reads key scoreLevel_03, and any stored score above
        // zero counts as beaten.
        return scores["scoreLevel_0" + number] > 0;
    }

    public void UnlockAllLevels() {
        //Debug
        for (int i = 1; i <= 7; i++) {
            // Adding 1 makes every level count as beaten. The += reads each key first, so the
            // dictionary must already be loaded.
            scores["scoreLevel_0" + i] += 1;
        }
        Save();
        SetScore();
    }

    string GetScorename(string scenename) {
        return "score" + scenename;
    }
    void Start()
    {
        scene = SceneManager.GetActiveScene();
        SetScore();
    }

    void Update(){
        if(scene.name != "MainMenu"){
            currentScoreTextDisplay.text = ((int) (homebase.baseHealth * 100)).ToString();
            levelScoreTextDisplay.text = currentScoreTextDisplay.text;
        }
    }

    public void CalculateScore()
    {
        // The key is "score" plus the scene name, so a scene named Level_02 maps to scoreLevel_02.
        oldLevelScore = scores[GetScorename(scene.name)];
        levelScore = (int) (homebase.baseHealth * 100);
        // Only a better run is stored, and the total moves by the difference: old 40 and new 75
        // raise it by 35.
        if (levelScore > oldLevelScore){
            scores["totalScore"] -= oldLevelScore;
            scores["totalScore"] += levelScore;
            print("calculated score");
            scores[GetScorename(scene.name)] = levelScore;
        }
        // Save must come before SetScore, because SetScore reloads from PlayerPrefs and would
        // otherwise discard this update.
        Save();
        SetScore();
    }

    public void SetScore()
    {
        Load();
        
        if (scene.name != "MainMenu")
        {
            print("load & setting score");
            levelScore = (int)(homebase.baseHealth * 100);
            levelScoreTextDisplay.text = levelScore.ToString();

            highScoreTextDisplay.text = scores[GetScorename(scene.name)].ToString();
        }

        if(scene.name == "MainMenu")
        {
            scores["totalScore"] = 0; //Worst way. But in this case works fine
            for (int i = 1; i <= 7; i++)
            {
                scores["totalScore"] += scores["scoreLevel_0" + i];
            }
            menuTotalScore.text = scores["totalScore"].ToString();
        }

    }

    public void Save()
    {
        foreach (KeyValuePair<string, int> element in scores)
        {
            PlayerPrefs.SetInt(element.Key, element.Value);
        }
        print("saved");
    }

    void LoadPref(string name){
        scores[name] = PlayerPrefs.GetInt(name, 0);
        oldLevelScore = scores[name];
    }

    public void Load()
    {
        //totalscore // scoreLevel_0X //levelname//higherscore
        LoadPref("totalScore");
        for (int i = 1; i <= 7; i++){
            LoadPref("scoreLevel_0" + i);
        }
    }

    public void Delete(){
        PlayerPrefs.DeleteAll();
    }
}
