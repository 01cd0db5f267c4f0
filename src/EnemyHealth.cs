/*
 * Tracks an enemy's health and shows a slider bar and floating text once it drops below its
 * starting value. When health reaches zero, it spawns an explosion, may award energy and destroys
 * the enemy. Damage goes through ApplyDamage into the Health setter, while Update checks for death
 * each frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class EnemyHealth : MonoBehaviour {
    [SerializeField]
    private float health;
    private float maxHealth;
    public float energyOnDeath = 10f;
    public GameObject explosionEffect;
    public GameObject floatingTextPrefab;
    public bool killedByTower;
    
    
    private GameObject healthBar;

    public float Health
    {
        get
        {
            return health;
        }
        set
        {
            health = value;
            if(health < maxHealth)
            {
                healthBar.SetActive(true);
                healthBar.GetComponent<Slider>().value = health/maxHealth;
                if (floatingTextPrefab && health > 0)
                {
                    // Shows the remaining health cut to an int rather than the damage dealt: 20
                    // health hit for 7.5 shows 12. No text appears on the killing blow.
                    SpawnFloatingDamage((int)health);
                }
            }

        }
    }
    // this is for tower damage
    public void ApplyDamage(float amount)
    {
        Health -= amount;
    }

    private void SpawnFloatingDamage(float currentHealth)
    {
        GameObject floatObject = Instantiate(floatingTextPrefab, transform.position, Quaternion.identity, transform);
        floatObject.GetComponent<TextMesh>().text = currentHealth.ToString();
    }

    # region Unity Methods
    // Use this for initialization
    void Start () {
        // The Inspector value counts as full health, so the slider runs from 1 down as
        // health/maxHealth.
        maxHealth = health;
        healthBar = GetComponentInChildren<Slider>().gameObject;
        healthBar.SetActive(false);
    }

    // Update is called once per frame
    void Update () {
        // Death is polled here rather than in the setter, so it is handled on the frame after the
        // damage lands.
        if (health <= 0f)
        {
            Instantiate(explosionEffect, transform.position, Quaternion.identity);

            // Give instantly energy to player when killed by tower.

            if (killedByTower)
            {
                CurrencyManager.instance.AddEnergy(energyOnDeath);
            }

            //sound effect for enemy explosion
            if (!SoundList.instance)
            {
                Debug.LogError("No Sounds exist");
            }
            else
            {
                SoundList.instance.EnemyExplosion();
            }
            
            Destroy(gameObject);
        }
    }
    #endregion

}
