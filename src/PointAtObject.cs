/*
 * Each frame turns this object about z toward the target's screen position, treating its own
 * position as screen coordinates.
 */
using UnityEngine;

public class PointAtObject : MonoBehaviour
{
    public Transform target;

    void Update()
    {
        Vector3 diff = Camera.main.WorldToScreenPoint(target.position) - transform.position;
        float angle = Mathf.Atan2(diff.y, diff.x) * Mathf.Rad2Deg;
        transform.rotation = Quaternion.AngleAxis(angle, Vector3.forward);
    }
}
