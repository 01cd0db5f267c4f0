using UnityEngine;

/// <summary>
/// Projectile that flies straight at its target and destroys itself on arrival or when the target
/// is gone.
/// </summary>
public class Bullet : MonoBehaviour
{
    public float speed = 10f;
    public Transform parent;
    public Transform target;
    // Deals no damage itself; TowerBullet.DamageDelayed applies it.
    public float damage;

    void Update()
    {
        if (!target)
        {
            Destroy(gameObject);
            return;
        }

        transform.position = Vector3.MoveTowards(transform.position, target.position, speed * Time.deltaTime);
        // MoveTowards lands exactly on the target, so the equality test holds on arrival.
        if (transform.position == target.position)
        {
            Destroy(gameObject);
            return;
        }
        transform.LookAt(target);
    }
}
