/*
 * Provides basic tower behaviour: it finds objects with a given tag within Range of the tower,
 * picks the nearest, and damages targets through their EnemyHealth. The four properties start at
 * zero, so a subclass must set them before these methods are used, as TowerBullet does in Start.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Interfaces
{
    public class TowerBase : MonoBehaviour, ITowerBase
    {
        #region Interface Properties

        public float Range { get; set; }
        public float DamagePerHit { get; set; }
        public float AttackRate { get; set; }
        public float TargetCheckRate { get; set; }

        #endregion

        /// <summary>
        /// Scans every object with the tag and keeps those at most Range away; returns an empty
        /// array when none qualify.
        /// </summary>
        public Transform[] GetTargetsInRange(string targetTag)
        {
            List<Transform> targets = new List<Transform>();

            foreach (var target in GameObject.FindGameObjectsWithTag(targetTag))
            {
                if (IsTargetInRange(transform, target.transform, Range))
                {
                    targets.Add(target.transform);
                }
            }

            return targets.ToArray();
        }

        public void AttackTargets(Transform[] targets)
        {
            foreach (var target in targets)
            {
                target.GetComponent<EnemyHealth>().ApplyDamage(DamagePerHit);
            }
        }

        /// <summary>
        /// Returns null when nothing is in range; on equal distances the first one found wins
        /// because the comparison is strict.
        /// </summary>
        public Transform GetNearestTargetInRange(string targetTag)
        {
            Transform[] targets = GetTargetsInRange(targetTag);
            Transform nearestTarget = null;
            float nearestTargetDistance = Mathf.Infinity;

            for (int i = 0; i < targets.Length; i++)
            {
                float distance = Vector3.Distance(transform.position, targets[i].position);

                if (distance < nearestTargetDistance)
                {
                    nearestTargetDistance = distance;
                    nearestTarget = targets[i];
                }
            }

            return nearestTarget;
        }

        public void AttackNearestTarget(Transform nearestTarget)
        {
            nearestTarget.GetComponent<EnemyHealth>().ApplyDamage(DamagePerHit);
        }

        /// <summary>
        /// The bound is inclusive: with range 14, a target exactly 14 units away counts.
        /// </summary>
        public bool IsTargetInRange(Transform orig, Transform target, float range)
        {
            return Vector3.Distance(orig.position, target.position) <= range;
        }
    }
}
