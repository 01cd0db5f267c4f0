using UnityEngine;

/// <summary>
/// Asset holding the bullet prefabs for levels 1 to 3 plus the impact and muzzle effects.
/// </summary>
[System.Serializable]
public class BulletObject : ScriptableObject
{
    public GameObject bulletProjectileLevel1;
    public GameObject bulletProjectileLevel2;
    public GameObject bulletProjectileLevel3;
    public GameObject bulletImpactEffect;
    public GameObject bulletMuzzleEffect;
}
