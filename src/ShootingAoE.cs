/*
 * Area tower. Five times a second it tracks every Enemy-tagged object within range. It slows each
 * one on entry and spawns a lightning effect toward it, and it restores the enemy's speed when it
 * leaves. While anything is tracked, each cooldown of 1/fireRate seconds damages all tracked
 * enemies at once. Pressing U replaces this tower with towerUpgrade.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ShootingAoE : MonoBehaviour
{

    [Header("Lock on attributes")]
    public float range = 15f;
    public string enemyTag = "Enemy";
    private List<Transform> targets;

    [Header("Shooting attributes")]
    public float damage = 10f;
    public float fireRate = 0.5f;
    private float fireCooldown = 0f;

    public float speedModifier = 0.2f;

    [Header("Do not touch!")]
    public GameObject lightningPrefab;
    public Transform muzzle;
    public GameObject towerUpgrade;

    // Start is called before the first frame update
    void Start()
    {
        targets = new List<Transform>();
        InvokeRepeating("UpdateTargets", 0f, 0.2f + 0.000001f);      //only 5x per second

    }

    void UpdateTargets()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag(enemyTag);

        foreach (GameObject enemy in enemies)
        {

            if (IsInRange(enemy, range))
            {
                if (!targets.Contains(enemy.transform))
                {
                    targets.Add(enemy.transform);
                    // SetSpeed receives 0.2 by default on entry and 1 on exit. The Contains check
                    // means the slow and the lightning are applied only once per entry.
                    enemy.GetComponent<EnemyMovement>().SetSpeed(speedModifier);

                    GameObject electricObject = Instantiate(lightningPrefab, muzzle.position, Quaternion.identity);
                    electricObject.GetComponent<LightningEffect>().target = enemy.transform;
                    
                }

            }
            else
            {
                if (targets.Contains(enemy.transform))
                {
                    targets.Remove(enemy.transform);
                    enemy.GetComponent<EnemyMovement>().SetSpeed(1);// 1 reset speed

                }
            }
        }
    }

    bool IsInRange(GameObject target, float _range)
    {
        float distanceToEnemy = Vector3.Distance(transform.position, target.transform.position);

        if (distanceToEnemy <= _range)
        {
            return true;
        }
        return false;
    }
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.U))
        {
            StartCoroutine(UpgradeTower());
        }

        // The cooldown is frozen while nothing is tracked and resumes where it stopped.
        if (targets.Count <= 0)
        {
             return;
        }

        if (fireCooldown <= 0)
        {
            Shoot();
            fireCooldown = 1f / fireRate;
        }
        fireCooldown -= Time.deltaTime;
        // The shot sound starts on every frame with a target, not only on frames where Shoot runs.
        SoundList.instance.AoEShot();
    }

    void Shoot()
    {

        foreach (Transform target in targets)
        {
            // Destroyed enemies are not returned by the tag search, so they stay listed; this
            // check skips them.
            if (target)     //if the element is not destroyed
            {
                target.GetComponent<EnemyHealth>().Health -= damage;
                if (target.GetComponent<EnemyHealth>().Health <= 0)
                {
                    target.GetComponent<EnemyHealth>().killedByTower = true;
                }
            }
        }
    }


    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        Gizmos.DrawWireSphere(transform.position, range);
    }

    IEnumerator UpgradeTower()
    {
        Debug.Log("Upgrading tower!");

        // The upgrade spawns at this position with identity rotation before this tower is
        // destroyed.
        Instantiate(towerUpgrade, transform.position, Quaternion.identity);
        Destroy(gameObject);
        yield return null;
    }

}
