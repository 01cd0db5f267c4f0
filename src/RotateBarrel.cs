using UnityEngine;

/// <summary>
/// Spins the barrel about its local forward axis while TowerBullet has it firing.
/// </summary>
public class RotateBarrel : MonoBehaviour
{
    public bool isFiring;
    public float rotationSpeed = 720f;    // degrees per second

    void Update()
    {
        if (isFiring)
        {
            transform.Rotate(Vector3.forward * rotationSpeed * Time.deltaTime);
        }
    }
}
