/*
 * Drives a placed tower. Start animates a _height shader value on every renderer as a build
 * effect, then, depending on towerType, either pools bullets and effects and polls for a target,
 * or only polls for a target as a laser. Update refreshes the selection highlight every frame.
 * Bullet towers fire pooled bullets on a cooldown; each bullet flies in a coroutine and damages on
 * arrival. Laser towers raycast ahead and fire a charged beam that damages every enemy it crosses.
 * Trigger callbacks keep grid node occupancy in step, and the upgrade and sell entry points
 * replace or remove the tower.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Tower : MonoBehaviour
{
    [Header("Tower Type & Level")]
    public TowerType towerType;
    public TowerLevel towerLevel;

    [Header("Tower Base Attributes")]
    public string towerName = "Tower";
    public float range = 15f;
    public float targetingFOVMaxY = 5f;
    public float damagePerHit = 10f;
    public float fireRate = 0.5f;
    public float bulletSpeed = 10f;
    /// <summary>
    /// Seconds left before the next shot or laser charge. It counts down by Time.deltaTime and is
    /// reset to 1 / fireRate, so the default fireRate of 0.5 gives one shot every 2 seconds.
    /// </summary>
    private float fireCooldown = 0f;

    public int muzzleCount = 1;
    public Transform[] muzzlePositions;
    /// <summary>
    /// Muzzle the next bullet leaves from; it cycles 0, 1, ... muzzlePositions.Length - 1 and then
    /// back to 0.
    /// </summary>
    private int currentMuzzleIndex = 0;

    private List<Transform> targets;
    /// <summary>
    /// Current target, chosen by UpdateSingleTarget on its InvokeRepeating schedule and read by
    /// Update, MoveBullet and SmoothRotate; null means there is nothing to engage.
    /// </summary>
    private Transform target;
    public Transform partToRotate;

    /// <summary>
    /// Node the tower last entered, which RemoveSelf frees; oldNode is the last node it left.
    /// </summary>
    private Node currentNode;
    private Node oldNode;

    [Header("Tower Purchase Attributes")]
    public int towerCost;
    public GameObject towerUpgrade;
    public bool maxUpgradeLevel;
    public GameObject towerBuildEffect;

    [Header("Tower Bullet Attributes")]
    public BulletObject bulletObject;
    /// <summary>
    /// Pools filled once in Start for bullet towers. bulletsBuffer and impactEffectBuffer have
    /// bulletsBufferCount entries paired by index, and muzzleEffectBuffer has one entry per muzzle.
    /// </summary>
    private GameObject[] bulletsBuffer;
    private GameObject[] impactEffectBuffer;
    private GameObject[] muzzleEffectBuffer;
    public int bulletsBufferCount = 6;
    /// <summary>
    /// Next bullet to reuse; it wraps after bulletsBufferCount - 1, so with the default of 6 the
    /// seventh shot reuses bullet 0.
    /// </summary>
    private int bulletsBufferIndex;

    [Header("Tower Laser Attributes")]
    public LaserObject laserObject;
    public float laserChargeTime = 2;
    public float laserFireTime = 1;

    /// <summary>
    /// Parking point at y = -100 for idle pooled objects and for a tower being upgraded.
    /// </summary>
    private Vector3 bufferHoldingPos;

    /// <summary>
    /// Eases the material's _height from -1 toward 2.1 each frame and stops once it passes 2.
    /// Aiming past 2 lets the eased value actually cross the loop limit instead of creeping toward
    /// it. Only the coroutine given movesEffect lifts the build effect toward 3 units above the
    /// tower.
    /// </summary>
    IEnumerator BuildTowerEffects(Material mat, bool movesEffect)
    {
        mat.SetFloat("_height", -1);

        while (mat.GetFloat("_height") < 2)
        {
            if (movesEffect) towerBuildEffect.transform.position = Vector3.Lerp(towerBuildEffect.transform.position, (transform.position + Vector3.up * 3), 0.8f * Time.deltaTime);
            mat.SetFloat("_height", Mathf.Lerp(mat.GetFloat("_height"), 2.1f, 0.8f * Time.deltaTime));
            yield return 0;
        }
        // Every renderer's coroutine ends here, and the check skips the effect once it has been
        // destroyed.
        if (towerBuildEffect)
        {
            Destroy(towerBuildEffect);
        }
        yield return 0;
    }

    void Start()
    {
        // Replaces the prefab reference with a child instance, so the coroutines move and destroy
        // that copy and not the prefab asset.
        towerBuildEffect = Instantiate(towerBuildEffect, transform);
        towerBuildEffect.transform.position = transform.position;

        Renderer[] renderers = GetComponentsInChildren<Renderer>();
        foreach(Renderer rend in renderers)
        {
            // Renderer.material gives each renderer its own material copy, so each coroutine
            // animates its renderer alone; only the first renderer's coroutine moves the shared
            // build effect.
            StartCoroutine(BuildTowerEffects(rend.material, rend == renderers[0]));
        }
        SoundList.instance.TowerBuild();

        bufferHoldingPos = new Vector3(0, -100, 0);

        // each tower component with the same type needs a single update target function to save performance
        switch (towerType)
        {
            case TowerType.BULLET:
                bulletsBuffer = new GameObject[bulletsBufferCount];
                impactEffectBuffer = new GameObject[bulletsBufferCount];
                // One muzzle flash per muzzle, indexed the same way as muzzlePositions.
                muzzleEffectBuffer = new GameObject[muzzlePositions.Length];

                SoundList.instance.TowerBuild();

                // Fills the bullet pool with the projectile prefab that matches this tower's
                // level.
                switch (towerLevel)
                {
                    case TowerLevel.LEVEL1:
                        for (int i = 0; i < bulletsBufferCount; i++)
                        {
                            bulletsBuffer[i] = Instantiate(bulletObject.bulletProjectileLevel1, bufferHoldingPos, Quaternion.identity, transform);
                        }
                        break;
                    case TowerLevel.LEVEL2:
                        for (int i = 0; i < bulletsBufferCount; i++)
                        {
                            bulletsBuffer[i] = Instantiate(bulletObject.bulletProjectileLevel2, bufferHoldingPos, Quaternion.identity, transform);
                        }
                        break;
                    case TowerLevel.LEVEL3:
                        for (int i = 0; i < bulletsBufferCount; i++)
                        {
                            bulletsBuffer[i] = Instantiate(bulletObject.bulletProjectileLevel3, bufferHoldingPos, Quaternion.identity, transform);
                        }
                        break;
                    default:
                        break;
                }

                // create shared shot and impact vfx
                for (int i = 0; i < bulletsBufferCount; i++)
                {
                    impactEffectBuffer[i] = Instantiate(bulletObject.bulletImpactEffect, bufferHoldingPos, Quaternion.identity, transform);
                }
                for (int i = 0; i < muzzlePositions.Length; i++)
                {
                    muzzleEffectBuffer[i] = Instantiate(bulletObject.bulletMuzzleEffect, bufferHoldingPos, Quaternion.identity, transform);
                }

                // Runs the target search about every 0.1 s from time 0 rather than every frame;
                // the laser case below uses about 0.2 s.
                InvokeRepeating("UpdateSingleTarget", 0f, 0.100001f);
                break;
            // SHOCK towers get no pools and no target polling, and Update does nothing for them.
            case TowerType.SHOCK:
                break;
            case TowerType.LASER:
                // just use single target for now
                InvokeRepeating("UpdateSingleTarget", 0f, 0.200001f);
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Called every frame from Update. The selected tower gets _EdgeSpread 15 and _Power 2 on all
    /// child materials; any other tower gets 0 and 15.
    /// </summary>
    void UpdateSelectionShader()
    {
        if (SelectionManager.instance.currentSelection == gameObject)
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers)
            {
                rend.material.SetFloat("_EdgeSpread", 15);
                rend.material.SetFloat("_Power", 2);
            }
        }
        else
        {
            Renderer[] renderers = GetComponentsInChildren<Renderer>();
            foreach (Renderer rend in renderers)
            {
                rend.material.SetFloat("_EdgeSpread", 0);
                rend.material.SetFloat("_Power", 15);
            }
        }
    }

    /// <summary>
    /// Called by InvokeRepeating. A target that is still strictly closer than range is kept.
    /// Otherwise the nearest Enemy anywhere in the scene is found and taken only if it lies within
    /// the vertical band and at most range away; if not, target becomes null.
    /// </summary>
    void UpdateSingleTarget()
    {
        //check if target is in range
        if (target != null && Vector3.Distance(transform.position, target.position) < range)
        {
            return;
        }

        GameObject[] enemies = GameObject.FindGameObjectsWithTag("Enemy");
        float shortestDistance = Mathf.Infinity;
        GameObject nearestEnemy = null;

        // find which enemy is nearest to the tower
        foreach (GameObject enemy in enemies)
        {
            float distance = Vector3.Distance(transform.position, enemy.transform.position);
            if (distance < shortestDistance)
            {
                shortestDistance = distance;
                nearestEnemy = enemy;
            }
        }

        // then we aim at the nearest enemy (if in range)
        if(nearestEnemy)
        {
            // check targets y position for settings of targeting field of view
            if (nearestEnemy.transform.position.y < transform.position.y - targetingFOVMaxY || nearestEnemy.transform.position.y > transform.position.y + targetingFOVMaxY)
            {
                // enemy is outside range
                target = null;
                return;
            }
        }

        // Takes the nearest enemy only when it is within range; with no enemies, or none in range,
        // the target is cleared.
        if (target != nearestEnemy && nearestEnemy && shortestDistance <= range)
        {
            target = nearestEnemy.transform;
        }

        else
        {
            target = null;
        }
    }

    /// <summary>
    /// Each frame applies the selection highlight first, then the type-specific attack; bullet
    /// towers shoot and turn only while a target exists.
    /// </summary>
    void Update()
    {
        UpdateSelectionShader();

        switch (towerType)
        {
            case TowerType.BULLET:
                if (target == null)
                {
                    // While there is no target, every pooled bullet is returned to the holding
                    // position; one in flight is put back on its course by its MoveBullet.
                    foreach (var bullet in bulletsBuffer)
                    {
                        bullet.transform.position = bufferHoldingPos;
                    }
                    break;
                }
                ShootBullet();
                SmoothRotate();
                break;
            case TowerType.SHOCK:
                break;
            case TowerType.LASER:
                // The laser turns only while it has a target, but its cooldown and raycast run
                // whether or not it has one.
                if(target)
                {
                    SmoothRotate();
                }
                // The laser charges only when muzzle 0's forward ray, up to range, first hits an
                // Enemy-tagged collider. Without such a hit the cooldown stays at or below zero
                // and the ray is cast again every frame. After a hit, the cooldown restarts while
                // ChargeLaser runs.
                fireCooldown -= Time.deltaTime;
                if (fireCooldown <= 0)
                {
                    Ray ray = new Ray(muzzlePositions[0].position, muzzlePositions[0].forward);
                    RaycastHit hit;
                    if (Physics.Raycast(ray, out hit, range) && hit.collider.CompareTag("Enemy")) 
                    {
                        StartCoroutine(ChargeLaser());
                        fireCooldown = 1 / fireRate;
                    }
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Launches the next pooled bullet from the next muzzle when the cooldown runs out, then
    /// advances both indices with wraparound. At most one shot per frame, and a negative cooldown
    /// is reset rather than carried over.
    /// </summary>
    void ShootBullet()
    {
        fireCooldown -= Time.deltaTime;
        if (fireCooldown <= 0)
        {
            fireCooldown = 1 / fireRate;
            // StartCoroutine runs MoveBullet up to its first yield right away, so it reads
            // currentMuzzleIndex before the increments below and plays the flash of the muzzle it
            // was given.
            StartCoroutine(MoveBullet(bulletsBuffer[bulletsBufferIndex].transform, muzzlePositions[currentMuzzleIndex]));
            if (bulletsBufferIndex < bulletsBufferCount - 1)
            {
                bulletsBufferIndex++;
            }
            else
            {
                bulletsBufferIndex = 0;
            }
            if (currentMuzzleIndex < muzzlePositions.Length - 1)
            {
                currentMuzzleIndex++;
            }
            else
            {
                currentMuzzleIndex = 0;
            }

        }
    }

    /// <summary>
    /// Captures the target at launch, so a later target change does not redirect this bullet. The
    /// bullet moves bulletSpeed units per second and is then parked. If the target survived,
    /// damagePerHit is subtracted from its EnemyHealth.Health, and a health of zero or less flags a
    /// tower kill.
    /// </summary>
    IEnumerator MoveBullet(Transform currentBullet, Transform currentMuzzle)
    {
        Transform targetRef = target;
        Vector3 bulletPosition = currentBullet.position = currentMuzzle.position;

        muzzleEffectBuffer[currentMuzzleIndex].transform.position = currentMuzzle.position;
        muzzleEffectBuffer[currentMuzzleIndex].transform.rotation = currentMuzzle.rotation;
        muzzleEffectBuffer[currentMuzzleIndex].GetComponent<ParticleSystem>().Play();

        // The bullet flies until it is within 0.3 units of the target, or until the target is
        // destroyed, which ends the flight with no damage. It keeps its own position, so Update
        // parking the bullets while the tower has no target does not stop its flight.
        while (targetRef && Vector3.Distance(bulletPosition, targetRef.position) > 0.3f)
        {
            currentBullet.position = bulletPosition = Vector3.MoveTowards(bulletPosition, targetRef.position, bulletSpeed * Time.deltaTime);
            currentBullet.LookAt(targetRef);
            yield return null;
        }

        currentBullet.position = bufferHoldingPos;

        if (targetRef)
        {
            targetRef.GetComponent<EnemyHealth>().Health -= damagePerHit;
            if (targetRef.GetComponent<EnemyHealth>().Health <= 0)
            {
                targetRef.GetComponent<EnemyHealth>().killedByTower = true;
            }

            GameObject impactClone;

            // Casts from the muzzle toward the target only to place the impact effect, which plays
            // only if that cast hits an Enemy-tagged collider; the damage has already been applied
            // either way.
            Ray ray = new Ray(currentMuzzle.position, targetRef.position - currentMuzzle.position);

            if (Physics.Raycast(ray, out RaycastHit hit, range, layerMask: 13) && hit.collider.CompareTag("Enemy"))
            {
                // show impact vfx
                impactClone = impactEffectBuffer[System.Array.IndexOf(bulletsBuffer, currentBullet.gameObject)];
                impactClone.GetComponent<ParticleSystem>().Play();
                impactClone.transform.position = hit.collider.ClosestPoint(transform.position);
                impactClone.transform.LookAt(transform);
            }
        }
    }

    /// <summary>
    /// Turns partToRotate about the vertical axis toward target, easing 10 * deltaTime of the way
    /// per frame. Pitch and roll are zeroed so the part stays level. Needs a non-null target.
    /// </summary>
    void SmoothRotate()
    {
        Vector3 dir = target.position - transform.position;
        Quaternion lookRotation = Quaternion.LookRotation(dir);
        Vector3 rotation = Quaternion.Lerp(partToRotate.rotation, lookRotation, Time.deltaTime * 10f).eulerAngles;
        partToRotate.rotation = Quaternion.Euler(0f, rotation.y, 0f);
    }

    /// <summary>
    /// Plays the charge sound at a random pitch from 0.6 to 0.8 and waits laserChargeTime. It then
    /// spawns this level's beam effect at muzzle 0 and applies damage through FireLaser. The beam
    /// is destroyed 3 seconds after laserFireTime has passed.
    /// </summary>
    IEnumerator ChargeLaser()
    {
        SoundList.instance.laserCharge.PlayDelayed(0);
        SoundList.instance.laserCharge.pitch = Random.Range(0.6f, 0.8f);

        yield return new WaitForSeconds(laserChargeTime);

        GameObject laserEffect = null;

        switch (towerLevel)
        {
            case TowerLevel.LEVEL1:
                laserEffect = Instantiate(laserObject.laserEffectLvl1, muzzlePositions[0].transform);
                break;
            case TowerLevel.LEVEL2:
                laserEffect = Instantiate(laserObject.laserEffectLvl2, muzzlePositions[0].transform);
                break;
            case TowerLevel.LEVEL3:
                laserEffect = Instantiate(laserObject.laserEffectLvl3, muzzlePositions[0].transform);
                break;
        }
        laserEffect.transform.parent = GameObject.Find("--- CORE ---").transform; // reparent so laser beam doesn't move with tower gameObject

        FireLaser();

        yield return new WaitForSeconds(laserFireTime);
        Destroy(laserEffect, delay: 3f);
    }

    /// <summary>
    /// Damages every Enemy-tagged collider along muzzle 0's forward ray up to range, so one beam
    /// can hit several enemies. The aim is taken at fire time, after the charge. Each hit spawns an
    /// impact effect that is removed after 2 seconds.
    /// </summary>
    void FireLaser()
    {
        Ray ray = new Ray(muzzlePositions[0].position, muzzlePositions[0].forward);
        RaycastHit[] hits = Physics.RaycastAll(ray, range);

        SoundList.instance.LaserShot();

        foreach (RaycastHit hit in hits)
        {
            if (hit.collider.CompareTag("Enemy"))
            {
                hit.collider.gameObject.GetComponent<EnemyHealth>().Health -= damagePerHit;
                if (hit.collider.gameObject.GetComponent<EnemyHealth>().Health <= 0)
                {
                    hit.collider.gameObject.GetComponent<EnemyHealth>().killedByTower = true;
                }

                // show impact vfx
                var laserImpactClone = Instantiate(laserObject.laserImpactEffect, hit.point, Quaternion.identity);
                Destroy(laserImpactClone, delay: 2f);
            }
        }
    }

    /// <summary>
    /// A max-level tower is left unchanged. Otherwise this tower moves to bufferHoldingPos, the
    /// upgrade prefab is spawned where it stood and becomes the selection, and this tower is
    /// destroyed. Destroy takes effect at the end of the frame, so the move keeps both towers from
    /// sharing the spot until then.
    /// </summary>
    IEnumerator UpgradeTower()
    {
        if (maxUpgradeLevel)
        {
            // can't upgrade tower
            yield break;
        }
        else
        {
            // build new one and destroy this one
            Vector3 towerCurrentPos = transform.position;
            // move this tower out of the way
            transform.position = bufferHoldingPos;
            // place the upgraded tower at the position
            SelectionManager.instance.currentSelection = Instantiate(towerUpgrade, towerCurrentPos, Quaternion.identity);
            Destroy(gameObject);
        }
        yield return null;
    }

    // Editor purpose only - Used by Unity
    void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Shows the targeting range as a wire sphere while the tower is selected in the editor.
        Gizmos.DrawWireSphere(transform.position, range);
    }

    void OnDrawGizmos()
    {
        // Draw Gizmos Debug Ray on muzzles position
        Gizmos.color = Color.red;
        // Each muzzle gets a ray from its own position, but every ray points along muzzle 0's
        // forward axis, the direction the laser uses.
        foreach (Transform muzzle  in muzzlePositions)
        {
            Ray ray = new Ray(muzzle.position, muzzlePositions[0].forward);
            Gizmos.DrawRay(ray);
        }
    }

    /// <summary>
    /// Entering a Node collider frees the node last left and marks the node under the collider
    /// occupied, found through the Grid by world position.
    /// </summary>
    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Node"))
        {
            if(oldNode != null)
            {
                oldNode.occupyState = Node.OccupyState.EMPTY;
            }
            currentNode = FindObjectOfType<Grid>().NodeFromWorldPoint(other.transform.position);
            currentNode.occupyState = Node.OccupyState.OCCUPIED;
        }
    }
    /// <summary>
    /// Leaving a Node collider marks that node empty and remembers it as oldNode.
    /// </summary>
    private void OnTriggerExit(Collider other)
    {
        if (other.CompareTag("Node"))
        {
            oldNode = FindObjectOfType<Grid>().NodeFromWorldPoint(other.transform.position);
            oldNode.occupyState = Node.OccupyState.EMPTY;
        }
    }

    /// <summary>
    /// Relies on currentNode having been set by OnTriggerEnter.
    /// </summary>
    public void RemoveSelf()
    {
        // this is called to make sure the node is empty once the tower gets selled
        currentNode.occupyState = Node.OccupyState.EMPTY;
        Destroy(gameObject);
    }
    public void TowerUpgrade()
    {
        // Public entry point that starts the UpgradeTower coroutine.
        StartCoroutine(UpgradeTower());
    }
}
