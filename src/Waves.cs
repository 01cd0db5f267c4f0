/*
 * Starts hand-authored waves one at a time, each time the Space key is pressed or NextWave is
 * called. Each wave waits its start delay, then spawns its units in list order at its single spawn
 * point. Before each unit it waits that unit's own delay, so the delays add up along the list.
 * Spawned enemies are parented to this object. A text label is refreshed with the wave's name,
 * unit count and total spawn time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.SceneManagement;

public class Waves : MonoBehaviour {

    public Text waveInfo;

    [System.Serializable]
    public class Wave {
        public string waveName = "Wave";
        public float waveStartDelay;
        public Transform spawnPoint;
        public float totalWaveSpawnTime;
        public List<EnemyUnit> enemyUnits;
    }

    [System.Serializable]
    public class EnemyUnit {
        public float enemySpawnDelay;
        public GameObject enemyObject;
    }

    public Wave[] waves = new Wave[1];
    /// <summary>
    /// Each spawner keeps its own index, and a loaded scene starts anew. Starting at -1 makes the
    /// first call run wave 0.
    /// </summary>
    public int currentWaveIndex = -1;

    private void Update() {
        if (Input.GetKeyDown(KeyCode.Space)) {
            NextWave();
        }
    }

    public void NextWave() {
        // Calls made after the last wave do nothing.
        if (currentWaveIndex < waves.Length - 1) {
            currentWaveIndex++;

            StartCoroutine(StartWave(waves[currentWaveIndex], currentWaveIndex));
            // The coroutine has only begun its start delay at this point, so no enemy of this wave
            // exists yet when the label is written.
            waves[currentWaveIndex].totalWaveSpawnTime = CalculateTotalWaveTime(waves[currentWaveIndex]);
            waveInfo.text = "Wave Info: \n" + " - Current Wave: " + waves[currentWaveIndex].waveName +  " - \n " +
                "- Enemies remaining: " + waves[currentWaveIndex].enemyUnits.Count + 
                " - \n - Total Spawntime " + waves[currentWaveIndex].totalWaveSpawnTime + 
                " - \n";
        }
    }

    float CalculateTotalWaveTime(Wave currentWave) {
        // Adds the per-unit delays onto the value already stored and leaves out waveStartDelay.
        // For example, a stored 0 with delays 1 and 2 gives 3.
        float totalTime = currentWave.totalWaveSpawnTime;
        foreach (EnemyUnit enemy in currentWave.enemyUnits) {
            totalTime += enemy.enemySpawnDelay;
        }

        return totalTime;
    }

    IEnumerator StartWave(Wave currentWave, int currentIndex) {
        
        yield return new WaitForSeconds(currentWave.waveStartDelay);

        foreach (EnemyUnit enemy in currentWave.enemyUnits) {
            yield return new WaitForSeconds(enemy.enemySpawnDelay);

            SpawnEnemy(enemy, currentWave.spawnPoint);
        }
    }

    void SpawnEnemy(EnemyUnit _enemy, Transform _spawnPoint) {
        GameObject enemy = Instantiate(_enemy.enemyObject, _spawnPoint.position, Quaternion.identity, transform);
        // navTarget starts at the spawn point itself. Waypoint triggers replace it only while it
        // is non-null.
        enemy.GetComponent<EnemyMovement>().navTarget = _spawnPoint;
    }
}
