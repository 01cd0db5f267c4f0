/*
 * Runs a level's enemy waves as a state machine driven from Update. A countdown of
 * timeBetweenWaves seconds starts the SpawnWave coroutine, which instantiates each listed enemy at
 * a random spawn point and sends it toward waveTarget. Once no Enemy-tagged object remains,
 * WaveCompleted advances to the next wave or, after the last one, declares the level won. Icons
 * for the upcoming wave's enemy types are placed under the IconDisplay-tagged object and cleared
 * when the wave ends. An arrow object marks an upcoming wave while counting.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// COUNTING counts down, SPAWNING covers the spawn coroutine, and WAITING lasts until no
/// Enemy-tagged object is left. WINNING and LOOSING stop everything.
/// </summary>
public class WaveSystem : MonoBehaviour {
    public float timeBetweenWaves = 5f;
    /// <summary>
    /// Throttles the tag search in EnemyIsAlive to once per second.
    /// </summary>
    private float searchCountdown = 1f;

    [System.Serializable]
    public class Wave {
        public string name;
        public Transform[] enemy;
        public float rate;
    }

    public Text waveNumber;
    public GameObject arrow;
    public GameObject basicIcon;
    public GameObject fastIcon;
    public GameObject tankIcon;

    public Wave[] waves;
    /// <summary>
    /// Index into waves of the wave that is now counting or running; players see it as nextWave +
    /// 1.
    /// </summary>
    int nextWave = 0;
    public Transform[] spawnPoints;
    public Transform waveTarget;
    public float waveCountdown;
    bool firstTowerFound = false;

    public enum SpawnState {SPAWNING, WAITING, COUNTING, WINNING, LOOSING};
    public SpawnState state = SpawnState.COUNTING;

    private void Start() {
        waveCountdown = timeBetweenWaves;
        if (spawnPoints.Length == 0) {
            Debug.LogError("No spawnpoints referenced!");
        }
        SetWaveInfo(nextWave);
    }

    private void Update() {
        

        // In WAITING, the early return freezes the countdown while enemies live. WINNING and
        // LOOSING return at once on every frame.
        switch (state) {
            case SpawnState.WAITING:
                if (!EnemyIsAlive()) {
                    WaveCompleted();
                }
                else {
                    return;
                }
                
                break;
            // to end wave spawning
            case SpawnState.WINNING:
            case SpawnState.LOOSING:
                return;
        }

        // The countdown is not reset until WaveCompleted, so it stays at or below zero through
        // SPAWNING and WAITING. SpawnWave switches to SPAWNING before its first yield, and this
        // test keeps a second coroutine from starting.
        if (waveCountdown <= 0) {
            if (state != SpawnState.SPAWNING) {
                StartCoroutine(SpawnWave(waves[nextWave]));

                SoundList.instance.EnemyMovement();

                // estimate time until wave begins
                SoundList.instance.waveHasSpawned.PlayDelayed(2.5f);
                
            }
        }
        else {
            
            waveCountdown -= Time.deltaTime;
        }

        // set explosion particle plane at spawnpoint when new wave is about to spawn
        if (state == SpawnState.COUNTING) {
            // The arrow turns on if the upcoming wave has at least one non-null enemy; the loop
            // stops at the first one found.
            if (waves[nextWave].enemy.Length > 0) {
                foreach (Transform enemy in waves[nextWave].enemy) {
                    if (enemy == null) {
                        continue;
                    }
                    else {
                        if (arrow) {
                            arrow.SetActive(true);
                        }
                        break;
                    }
                }
            }
        }
        
    }

    void WaveCompleted() {
        
        state = SpawnState.COUNTING;
        waveCountdown = timeBetweenWaves;
        // True only when the finished wave was the last. With 3 waves, nextWave 2 gives 3 > 2, and
        // the level is won.
        if (nextWave + 1 > waves.Length - 1) {
            state = SpawnState.WINNING;
            EndLevel.instance.GameWon();
            SaveData.instance.CalculateScore();
            return;
        }
        else {
            // Old icons are removed before the next wave's icons are added, so the display lists
            // one wave at a time.
            if (waves[nextWave].enemy.Length > 0) {
                ClearWaveInfo();
            }
            nextWave++;
            SetWaveInfo(nextWave);
            if (waveNumber != null) {
                waveNumber.text = (nextWave + 1).ToString();
            }
            SoundList.instance.NewWaveFiveSeconds();
        }
        
    }

    bool EnemyIsAlive() {
        // Between searches this reports true, so a cleared wave is noticed up to about a second
        // late.
        searchCountdown -= Time.deltaTime;

        if (searchCountdown <= 0f) {
            searchCountdown = 1f;

            if (GameObject.FindGameObjectWithTag("Enemy") == null) {
                return false;
            }  
        }
        return true;
    }

    IEnumerator SpawnWave(Wave _wave) {
        state = SpawnState.SPAWNING;

        // Dont show expolsion particles at spawnpoint when enemies are spawning
        if (arrow) {
            arrow.SetActive(false);
        }

        if (_wave != null) {
            // for each unique enemy in waves[nextWave], spawn them at the defined rate
            for (int i = 0; i < _wave.enemy.Length; i++) {
                if (_wave.enemy[i] == null) {
                    continue;
                }
                else {
                    SpawnEnemy(_wave.enemy[i]);
                }

                // rate is enemies per second, so rate 2 waits 0.5 seconds after each spawn. Null
                // entries are skipped with no wait.
                yield return new WaitForSeconds(1f / _wave.rate);
                // Stops spawning mid-wave once the level is lost, leaving the state at LOOSING.
                if (state == SpawnState.LOOSING) {
                    yield break;
                }
            }

        }
        else {
            print("error at " + ToString());
        }

        state = SpawnState.WAITING;

        yield break;
    }

    void SpawnEnemy(Transform _enemy) {
        if (_enemy != null) {
            // Random.Range with int bounds excludes the upper bound, so each index in spawnPoints
            // can be picked. The enemy becomes a child of that spawn point.
            Transform _spawnPoint = spawnPoints[Random.Range(0, spawnPoints.Length)];
            Transform _enemyInstance = Instantiate(_enemy, _spawnPoint);
            _enemyInstance.GetComponent<EnemyMovement>().SetTarget(waveTarget);
        }
        else {
            print("enemy was null at" + ToString());
        }

    }

    void SetWaveInfo(int _nextWave) {
        for (int i = 0; i < waves[nextWave].enemy.Length; i++) {
            if (waves[nextWave] != null && waves[nextWave].enemy[i] != null && i < waves[nextWave].enemy.Length && i >= 0) {
                // Enemy types are told apart by the Transform's string form, which includes the
                // object's name. An entry matching none of the three strings gets no icon.
                if (waves[nextWave].enemy[i].ToString() == "Enemy_Basic (UnityEngine.Transform)") {
                    GameObject icon = Instantiate(basicIcon);
                    GameObject iconParent = GameObject.FindWithTag("IconDisplay");

                    icon.transform.position = iconParent.transform.position;
                    icon.transform.SetParent(iconParent.transform, false);
                }
                if (waves[nextWave].enemy[i].ToString() == "Enemy_Fast (UnityEngine.Transform)") {
                    GameObject icon = Instantiate(fastIcon);
                    GameObject iconParent = GameObject.FindWithTag("IconDisplay");

                    icon.transform.position = iconParent.transform.position;
                    icon.transform.SetParent(iconParent.transform, false);
                }
                if (waves[nextWave].enemy[i].ToString() == "Enemy_Heavy (UnityEngine.Transform)") {
                    GameObject icon = Instantiate(tankIcon);
                    GameObject iconParent = GameObject.FindWithTag("IconDisplay");

                    icon.transform.position = iconParent.transform.position;
                    icon.transform.SetParent(iconParent.transform, false);
                }
            }
            else {
                continue;
            }
        }
    }

    void ClearWaveInfo() {
        GameObject iconParent = GameObject.FindWithTag("IconDisplay");
        // Destroy is deferred to the end of the frame, so destroying children during this loop
        // does not skip any.
        foreach(Transform child in iconParent.transform) {
            Destroy(child.gameObject);
        }
    }
}
