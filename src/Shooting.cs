/*
 * Single-target turret. About twice a second it picks the nearest Enemy-tagged object within
 * range, and it turns partToRotate to face that target and fires pooled bullets from its muzzles
 * in turn. Bullets, impact effects and muzzle effects are created once in Start, parked below the
 * tower, then reused by index. Each shot starts a MoveBullet coroutine that homes the bullet onto
 * the shared target field and applies damage on arrival.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Shooting : MonoBehaviour
{

    [Header("Lock on attributes")]
    public float range = 15f;
    public float rotationSpeed = 10f;
    public string enemyTag = "Enemy";
    private Transform target;
    public Transform partToRotate;

    [Header("Shooting attributes")]
    public float damage = 10f;
    public float fireRate = 0.5f;
    private float fireCooldown = 0f;
    public float bulletSpeed = 10f;

    public Transform[] muzzlePositions;
    private int currentMuzzleIndex = 0;

    [Header("Bullet attributes")]
    public BulletObject bulletObject;
    private GameObject[] bulletsBuffer;
    private GameObject[] impactEffectBuffer;
    private GameObject[] muzzleEffectBuffer;
    private int bulletsBufferIndex = 0;
    public int bulletsBufferMax = 6;

    private Vector3 bufferHoldingPos;

    // Start is called before the first frame update
    void Start()
    {
        // Idle pooled objects wait at world point (0, -5, 0).
        bufferHoldingPos = new Vector3(0, -5, 0);
        bulletsBuffer = new GameObject[bulletsBufferMax];
        // Impact effects match the bullet pool one to one, so a bullet's index also picks its
        // impact effect.
        impactEffectBuffer = new GameObject[bulletsBufferMax];
        muzzleEffectBuffer = new GameObject[muzzlePositions.Length];

        for (int i = 0; i < bulletsBufferMax; i++){
            // Every pooled bullet uses the bulletProjectileLevel3 prefab.
            bulletsBuffer[i] = Instantiate(bulletObject.bulletProjectileLevel3, bufferHoldingPos, Quaternion.identity, transform);
        }

        for (int i = 0; i < bulletsBufferMax; i++)
        {
            impactEffectBuffer[i] = Instantiate(bulletObject.bulletImpactEffect, bufferHoldingPos, Quaternion.identity, transform);
        }

        for (int i = 0; i < muzzlePositions.Length; i++)
        {
            muzzleEffectBuffer[i] = Instantiate(bulletObject.bulletMuzzleEffect, bufferHoldingPos, Quaternion.identity, transform);
        }

        // Targeting runs on a repeating timer rather than every frame, so a new or lost target can
        // be noticed up to about half a second late.
        InvokeRepeating("UpdateTarget", 0f, 0.5f + 0.000001f);      //only 2x per second

    }

    void UpdateTarget()
    {
        GameObject[] enemies = GameObject.FindGameObjectsWithTag(enemyTag);
        float shortestDistance = Mathf.Infinity;
        GameObject nearestEnemy = null;
        foreach (GameObject enemy in enemies)
        {
            float distanceToEnemy = Vector3.Distance(transform.position, enemy.transform.position);
            // The nearest of all tagged enemies wins. Range is checked only for that one, which is
            // enough because every other enemy is farther away.
            if (distanceToEnemy < shortestDistance)
            {
                shortestDistance = distanceToEnemy;
                nearestEnemy = enemy;
            }
        }

        if(nearestEnemy != null && shortestDistance <= range)
        {
            target = nearestEnemy.transform;
        } else
        {
            target = null;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Without a target, every pooled bullet is pulled back to the holding point each frame.
        if(target == null){

          foreach (GameObject element in bulletsBuffer)
            {
                element.transform.position = bufferHoldingPos;
            }

            return;
        }

        Vector3 dir = target.position - transform.position;
        Quaternion lookRotation = Quaternion.LookRotation(dir);
        Vector3 rotation = Quaternion.Lerp(partToRotate.rotation, lookRotation, Time.deltaTime * rotationSpeed).eulerAngles;
        // Only the yaw of the eased rotation is kept, so the turret turns flat and never tilts.
        partToRotate.rotation = Quaternion.Euler(0f, rotation.y, 0f);

        Shoot();
    }

    void Shoot(){

        // The cooldown counts down only while there is a target, since Update returns earlier
        // otherwise.
        fireCooldown -= Time.deltaTime;

        if (fireCooldown <= 0){

            // Shots are 1/fireRate seconds apart, so the default 0.5 gives one shot every 2
            // seconds.
            fireCooldown = 1f / fireRate;

            //bullet
            bulletsBuffer[bulletsBufferIndex].transform.position = muzzlePositions[currentMuzzleIndex].position;
            
            //muzzle
            muzzleEffectBuffer[currentMuzzleIndex].transform.position = muzzlePositions[currentMuzzleIndex].position;
            muzzleEffectBuffer[currentMuzzleIndex].transform.rotation = muzzlePositions[currentMuzzleIndex].rotation;
            muzzleEffectBuffer[currentMuzzleIndex].GetComponent<ParticleSystem>().Play();
            StartCoroutine("MoveBullet", bulletsBuffer[bulletsBufferIndex].transform);
            
            //buffer counter
            if (bulletsBufferIndex < bulletsBufferMax - 1){
                bulletsBufferIndex += 1;
            } else {
                bulletsBufferIndex = 0;
            }
            
            //muzzle buffer counter
            if (currentMuzzleIndex < muzzlePositions.Length - 1)
            {
                currentMuzzleIndex += 1;
            } else
            {
                currentMuzzleIndex = 0;
            }

        }
    }

    /// <summary>
    /// Each frame the bullet covers bulletSpeed * deltaTime of the remaining distance, e.g. 10 *
    /// 0.016 = 16%, so it slows as it closes. It hits within 0.1 units; a lost target ends the
    /// flight.
    /// </summary>
    IEnumerator MoveBullet(Transform currentBullet)
    {
        // With no target the coroutine waits one frame, and the loop then ends it.
        if(target == null){
            yield return null;
        }

        // The loop reads the shared target field every frame, so if UpdateTarget switches targets
        // mid-flight the bullet follows the new one.
        while (target == null || Vector3.Distance(currentBullet.position, target.position) > 0.1f){
            if(target == null){
                yield break;
            }
            
            currentBullet.position = Vector3.Lerp(currentBullet.position, target.position, bulletSpeed * Time.deltaTime);
            currentBullet.LookAt(target);
            yield return null;
        }
            
        target.GetComponent<EnemyHealth>().Health -= damage;

        // The impact effect is found by the bullet's position in bulletsBuffer, which relies on
        // the two pools being parallel.
        GameObject currentImpactEffect = impactEffectBuffer[System.Array.IndexOf(bulletsBuffer, currentBullet.gameObject)];
        currentImpactEffect.GetComponent<ParticleSystem>().Play();
        currentImpactEffect.transform.position = target.position;
        currentImpactEffect.transform.LookAt(transform);
    }

    //draw sphere in the editor
    private void OnDrawGizmosSelected()
    {
        Gizmos.color = Color.red;
        // Shows the targeting radius when the tower is selected in the editor.
        Gizmos.DrawWireSphere(transform.position, range);
    }

}
