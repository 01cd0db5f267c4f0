/*
 * Runs a scripted walkthrough that opens UI windows A to H in turn while holding back enemy
 * spawners and tower interactions. Some steps advance from public methods the UI calls
 * (BuyTowerTutorial, SkipFirstEncounterText, EndTutorial). The others are detected each frame in
 * Update by polling the current selection, tower instances found by name, and the current energy.
 * One-shot bool flags make each detected step fire once, and timed coroutines open the next step
 * after fixed waits. Spawners stay off until after the first tower exists, are paused again for
 * the upgrade step, and are released for the movement step.
 */
using System.Collections;
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class Tutorial : MonoBehaviour {

    /// <summary>
    /// Gates every per-frame check in Update. TutorialSequence sets it; FinalTutorial clears it,
    /// and so does the loss of the home base.
    /// </summary>
    bool isTutorialActive;
    public GameObject cameraController;
    /// <summary>
    /// Multiplier on Time.deltaTime for the camera lerp in Update; larger values pull the camera to
    /// its fixed pose faster.
    /// </summary>
    public float transitionSpeed;
    /// <summary>
    /// Energy threshold that triggers the upgrade step. SecondTowerTutorial also overwrites it
    /// while topping up energy.
    /// </summary>
    public float firstUpgradeCost;

    [System.Serializable]
    public class WaveSpawner {

        public GameObject waveSpawner;
    }

    /// <summary>
    /// Each entry's waveSpawner object is activated or deactivated as a whole to hold or release
    /// enemies.
    /// </summary>
    public WaveSpawner[] spawner;
    int nextSpawner = 0;

    public GameObject towerBuyUI;

    public GameObject tutorialWindowA;
    public GameObject tutorialWindowB;
    public GameObject tutorialWindowC;
    public GameObject tutorialWindowD;
    public GameObject tutorialWindowE;
    public GameObject tutorialWindowF;
    public GameObject tutorialWindowG;
    public GameObject tutorialWindowH;

    public Button startTutorial;
    public Button endTutorial;
    public TextMeshProUGUI text;

    bool placeTowerShown = false;
    bool firstEncounterShown = false;
    bool movementTutorialStarted = false;
    bool wasTriggered3 = false;
    bool wasTriggered4 = false;
    bool finalTutorialShown = false;
    bool secondTowerTutorialShown = false;
    bool isMovementLocked = false;
    /// <summary>
    /// Armed once spawning resumes after the first-encounter step. Update then waits for enough
    /// energy to afford the first upgrade, and disarms it when that happens.
    /// </summary>
    bool isChecking = false;
    /// <summary>
    /// Kept so that SkipFirstEncounterText can cancel the 25-second wait before it fires.
    /// </summary>
    Coroutine startWavep1;
    Coroutine startWavep2;
    Vector3 firstPos;
    Vector3 currentPos;

    public AudioClip placeTowerClip;
    public AudioClip upgradeTowerClip;
    public AudioClip moveTowerClip;
    public AudioClip secondTowerClip;

    /// <summary>
    /// Locks the camera and blocks the buy menu and sell button before the first window appears, so
    /// the player cannot act ahead of the script.
    /// </summary>
    private void Start() {
        placeTowerShown = false;
        isChecking = false;
        isMovementLocked = true;
        PauseSpawning();
        StartCoroutine(TutorialSequence());
        towerBuyUI.GetComponent<GraphicRaycaster>().enabled = false;
        FindObjectOfType<TowerUI>().DisableSellButton();
    }

    private void Update() {
        if (isTutorialActive) {

            // With the home base gone, the tutorial stops for good: every window closes and the
            // flag ends the checks on later frames, though the checks below still run in this
            // frame.
            if (!FindObjectOfType<HomebaseHealth>()) {
                Debug.LogWarning("Tutorial: HOMEBASE IS DESTROYED, DO NOT CONTINUE");

                tutorialWindowA.SetActive(false);
                tutorialWindowB.SetActive(false);
                tutorialWindowC.SetActive(false);
                tutorialWindowD.SetActive(false);
                tutorialWindowE.SetActive(false);
                tutorialWindowF.SetActive(false);
                tutorialWindowG.SetActive(false);
                tutorialWindowH.SetActive(false);
                isTutorialActive = false;
                FindObjectOfType<TowerUI>().EnableSellButton();
            }

            if (isMovementLocked) {
                // Lerping by deltaTime × transitionSpeed eases the camera in. With speed 2 at 60
                // fps, each frame covers about 3% of the remaining distance, so the camera
                // approaches the pose without overshooting.
                Vector3 default_pos = new Vector3(0, 50, -3);
                cameraController.transform.position = Vector3.Lerp(cameraController.transform.position, default_pos, Time.deltaTime * transitionSpeed);
            }

            // Any selection made after the buy step moves window B on to C.
            if (SelectionManager.instance.currentSelection != null && !placeTowerShown) {
                PlaceTowerTutorial();
                placeTowerShown = true;
            }

            // Instantiated prefabs carry the (Clone) suffix, so this detects the first placed
            // tower. Disabling its Unit makes RequestPath ignore move orders while window D is
            // shown.
            if (GameObject.Find("Tower_Bullet_L01(Clone)") && !firstEncounterShown) {
                GameObject firstTower = GameObject.Find("Tower_Bullet_L01(Clone)");
                firstTower.GetComponent<Unit>().enabled = false;
                PlayFirstEncounter();
                firstEncounterShown = true;
            }
            

            // The second prefab appearing marks the upgraded tower. Its Unit is disabled here and
            // then re-enabled in the coroutine's first step, which runs before its first yield.
            if (GameObject.Find("Tower_Bullet_L02(Clone)") && !movementTutorialStarted) {
                GameObject newTower = GameObject.Find("Tower_Bullet_L02(Clone)");
                newTower.GetComponent<Unit>().enabled = false;
                StartCoroutine(MovementTutorial(newTower));
                movementTutorialStarted = true;
            }

            // The final step needs both towers present and the second-tower step already shown.
            if (GameObject.Find("Tower_Bullet_L01(Clone)") && GameObject.Find("Tower_Bullet_L02(Clone)") && !finalTutorialShown && secondTowerTutorialShown) {
                FinalTutorial();
                finalTutorialShown = true;
            }

            // Example: with firstUpgradeCost 50, the upgrade window opens on the first frame that
            // energy reaches 50 after spawning resumed.
            if (isChecking && CurrencyManager.instance.currentEnergy >= firstUpgradeCost) {
                UpgradeTutorial();
                isChecking = false;
            }
        }
    }

    IEnumerator TutorialSequence() {
        isTutorialActive = true;
        // Window A opens 0.3 seconds after Start, while Update's checks are already live.
        yield return new WaitForSeconds(0.3f);
        tutorialWindowA.SetActive(true);
        SoundList.instance.WindowOpen();
    }

    public void PauseSpawning() {
        foreach (WaveSpawner i in spawner) {
            i.waveSpawner.SetActive(false);
        }
    }

    public void UnPauseSpawning() {
        foreach (WaveSpawner i in spawner) {
            i.waveSpawner.SetActive(true);
        }
    }

    /// <summary>
    /// Called from window A. It re-enables clicks on the buy menu and starts the place-tower voice
    /// clip.
    /// </summary>
    public void BuyTowerTutorial() {
        towerBuyUI.GetComponent<GraphicRaycaster>().enabled = true;
        tutorialWindowA.SetActive(false);
        tutorialWindowB.SetActive(true);
        SoundList.instance.UICursorHover();

        GetComponent<AudioSource>().clip = placeTowerClip;
        GetComponent<AudioSource>().Play();
    }

    public void PlaceTowerTutorial() {
        tutorialWindowB.SetActive(false);
        tutorialWindowC.SetActive(true);
        SoundList.instance.UICursorHover();
    }

    public void PlayFirstEncounter() {
        // Buying is blocked again so that no second tower can be placed during the wave intro.
        towerBuyUI.GetComponent<GraphicRaycaster>().enabled = false;
        tutorialWindowC.SetActive(false);
        startWavep1 = StartCoroutine(StartTutorialWaveP1());
        tutorialWindowD.SetActive(true);
        SoundList.instance.TowerBuild();
    }

    IEnumerator StartTutorialWaveP1() {
        // After 25 seconds the wave is released automatically, with the same effect as
        // SkipFirstEncounterText.
        yield return new WaitForSeconds(25);
        UnPauseSpawning();
        tutorialWindowD.SetActive(false);
        isChecking = true;
    }

    public void SkipFirstEncounterText() {
        // Stopping the timer first keeps the coroutine from unpausing again and re-arming
        // isChecking a second time.
        StopCoroutine(startWavep1);
        UnPauseSpawning();
        tutorialWindowD.SetActive(false);
        isChecking = true;
        SoundList.instance.WindowClose();
    }

    public void UpgradeTutorial() {
        // Spawning is held while the upgrade window is open. MovementTutorial releases it once the
        // upgraded tower appears.
        PauseSpawning();
        tutorialWindowE.SetActive(true);
        SoundList.instance.WindowOpen();
        SoundList.instance.TutorialSound();

        GetComponent<AudioSource>().clip = upgradeTowerClip;
        GetComponent<AudioSource>().Play();
    }

    IEnumerator MovementTutorial(GameObject currentTower) {
        UnPauseSpawning();
        currentTower.GetComponent<Unit>().enabled = true;
        tutorialWindowE.SetActive(false);
        yield return new WaitForSeconds(25);
        tutorialWindowF.SetActive(true);
        // Unlocks the camera, so Update stops pulling it back to its fixed pose.
        isMovementLocked = false;

        GetComponent<AudioSource>().clip = moveTowerClip;
        GetComponent<AudioSource>().Play();
        
        // wait for move action complete, or for the tower to be gone (upgraded)
        Vector3 tempPos = currentTower ? currentTower.transform.position : Vector3.zero;
        // Unity's bool check on a destroyed object ends the loop. Any position change beyond
        // Vector3's equality tolerance counts as a completed move.
        while (currentTower && currentTower.transform.position == tempPos) {
            // just wait one frame then check position again
            yield return null;
        }
        // A further 15 seconds pass before the second-tower step, whichever way the loop ended.
        yield return new WaitForSeconds(15);
        SecondTowerTutorial();
    }

    public void SecondTowerTutorial() {
        GetComponent<AudioSource>().clip = secondTowerClip;
        GetComponent<AudioSource>().Play();

        tutorialWindowF.SetActive(false);
        tutorialWindowG.SetActive(true);

        SoundList.instance.WindowOpen();
        SoundList.instance.TutorialSound();

        secondTowerTutorialShown = true;
        towerBuyUI.GetComponent<GraphicRaycaster>().enabled = true;

        // Tops energy up to exactly the old cost. With cost 100 and energy 30, the cost becomes 70
        // and energy becomes 100; the field keeps the reduced value afterwards.
        if (CurrencyManager.instance.currentEnergy < firstUpgradeCost) {
            firstUpgradeCost -= CurrencyManager.instance.currentEnergy;
            CurrencyManager.instance.currentEnergy += firstUpgradeCost;
        }
    }

    public void FinalTutorial() {
        tutorialWindowG.SetActive(false);
        tutorialWindowH.SetActive(true);
        // Clearing the flag stops Update's polling. Window H stays open until EndTutorial is
        // called.
        isTutorialActive = false;
        SoundList.instance.TowerBuild();
        FindObjectOfType<TowerUI>().EnableSellButton();
    }

    public void EndTutorial() {
        UnPauseSpawning();
        // Destroy is deferred to the end of the frame, so the lines after it still run.
        Destroy(gameObject);
        towerBuyUI.GetComponent<GraphicRaycaster>().enabled = true;
        FindObjectOfType<TowerUI>().EnableSellButton();
        SoundList.instance.WindowClose();
    }
}
