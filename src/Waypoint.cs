/*
 * Forms a chain of trigger points that steer enemies: when an Enemy-tagged collider enters, its
 * navTarget moves on to nextWaypoint. A waypoint without a successor points at itself, so it ends
 * the chain. Other colliders only log a warning.
 */
using UnityEngine;

public class Waypoint : MonoBehaviour {

    public Transform nextWaypoint;

    private void Start()
    {
        if (nextWaypoint == null)
        {
            nextWaypoint = transform;
            Debug.LogWarning(gameObject.name + " has no nextWaypoint defined, setting to self...");
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            // Only an enemy already following a target is redirected; one whose navTarget is null
            // keeps none.
            if (other.GetComponent<EnemyMovement>().navTarget != null)
            {
                other.GetComponent<EnemyMovement>().navTarget = nextWaypoint;
            }
        }
        else
        {
            Debug.LogWarning(gameObject.name + " got triggered by " + other.name + ".\nIf this is not intentional, " + "check object tags and waypoint placement!");
        }
    }

    private void OnDrawGizmos()
    {
        Gizmos.color = Color.blue;
        if (nextWaypoint != null)
        {
            Gizmos.DrawLine(transform.position, nextWaypoint.position);
        }
        Gizmos.DrawWireSphere(transform.position, 1f);
    }
}
