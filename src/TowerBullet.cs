/*
 * Runs a bullet tower built on TowerBase. Start copies the inspector values into the base
 * properties. Update searches for the nearest enemy on a timer and drops it when it leaves range
 * or the vertical band. While it has a target, it turns the gimbal, spins the barrels and fires on
 * a cooldown. Each shot spawns a Bullet, and DamageDelayed applies the damage after the
 * projectile's estimated travel time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TowerBullet : Interfaces.TowerBase
{
    public Transform gimbal;
    public Transform[] muzzles;
    private int muzzleIndex;

    public Bullet projectile;

    public float targetCheckCooldown = 0f;
    public float attackCooldown = 0f;

    private Transform[] targets;
    private Transform nearestTarget;
    public float range = 14f;
    public float targetingFOVMaxY = 5f;
    public float damagePerHit = 5f;
    public float attackRate = 5f;
    public float targetCheckRate = 0.10001f;

    void Start()
    {
        Range = range;
        DamagePerHit = damagePerHit;
        AttackRate = attackRate;
        TargetCheckRate = targetCheckRate;
    }

    void Update()
    {

        targetCheckCooldown -= Time.deltaTime;
        if (targetCheckCooldown <= 0)
        {
            if (!nearestTarget)
            {
                // find (new) nearest target
                nearestTarget = GetNearestTargetInRange("Enemy");
            }
            else if (Vector3.Distance(transform.position, nearestTarget.position) > range)
            {
                // target left the range of the tower
                nearestTarget = null;
            }

            // only for removed colliders! so set enemy layer to standart for not having false detection - but behaviour turns out fun
            if (nearestTarget)
            {
                // check targets y position for settings of targeting field of view
                if (nearestTarget.position.y < transform.position.y - targetingFOVMaxY || nearestTarget.position.y > transform.position.y + targetingFOVMaxY)
                {
                    // enemy is outside range
                    nearestTarget = null;
                }
            }

            // Checks are 1 / TargetCheckRate seconds apart; with the default of 0.10001 that is
            // about 10 seconds.
            targetCheckCooldown = 1 / TargetCheckRate;
        }

        if (nearestTarget)
        {
            RotateTowardsTarget(nearestTarget);
            RotateBarrels();
        }
        else
        {
            StopBarrels();
        }

        // Every shot owed in a long frame is fired. With AttackRate 5 (0.2 s) and a 0.5 s frame
        // starting from 0, the cooldown goes -0.5, -0.3, -0.1, 0.1, giving three shots. With no
        // target the debt is cleared so shots do not pile up.
        attackCooldown -= Time.deltaTime;
        while(attackCooldown <= 0)
        {
            if (nearestTarget)
            {
                FireAtTarget(nearestTarget);
                attackCooldown +=  1 / AttackRate;
            }
            else
            {
                // no enemy target left so get rid of rest of cooldown 
                attackCooldown = 0;
                break;
            }
        }
    }

    /// <summary>
    /// Waits distance / projectile.speed seconds, with the distance measured at launch. If the
    /// target still exists, it applies DamagePerHit through EnemyHealth and flags a tower kill at
    /// zero health or below.
    /// </summary>
    IEnumerator DamageDelayed(Transform target)
    {
        yield return new WaitForSeconds(Vector3.Distance(target.transform.position, transform.position) / projectile.speed);

        if (target)
        {
            target.GetComponent<EnemyHealth>().ApplyDamage(DamagePerHit);

            if (target.GetComponent<EnemyHealth>().Health <= 0)
            {
                target.GetComponent<EnemyHealth>().killedByTower = true;
            }
        }

    }

    /// <summary>
    /// Damage comes from DamageDelayed; the spawned Bullet gets the same target and damage values.
    /// The muzzles are used in turn.
    /// </summary>
    public void FireAtTarget(Transform nearestTarget)
    {
        StartCoroutine(DamageDelayed(nearestTarget));

        var bullet = Instantiate(projectile.gameObject, transform).GetComponent<Bullet>();

        if (SoundList.instance)
        {
            SoundList.instance.BulletShot();
        }

        bullet.transform.position = muzzles[muzzleIndex].position;
        muzzleIndex = (muzzleIndex < muzzles.Length - 1) ? muzzleIndex + 1 : 0;
        bullet.parent = transform;
        bullet.target = nearestTarget;
        bullet.damage = DamagePerHit;
    }

    public void RotateTowardsTarget(Transform target)
    {
        Vector3 dir = target.position - transform.position;
        Quaternion lookRotation = Quaternion.LookRotation(dir);
        // Only the yaw of the eased rotation is kept, so the gimbal turns level.
        Vector3 rotation = Quaternion.Lerp(gimbal.rotation, lookRotation, Time.deltaTime * 10f).eulerAngles;

        gimbal.rotation = Quaternion.Euler(0f, rotation.y, 0f);
    }
    void RotateBarrels()
    {
        foreach (var muzzle in muzzles)
        {
            // Sets isFiring on the RotateBarrel found on each muzzle or its parents; StopBarrels
            // clears it.
            muzzle.GetComponentInParent<RotateBarrel>().isFiring = true;
        }
    }
    void StopBarrels()
    {
        foreach (var muzzle in muzzles)
        {
            muzzle.GetComponentInParent<RotateBarrel>().isFiring = false;
        }
    }
}
