/*
 * Tracks home base health and shows it in the text tagged PlayerHealthText. Each enemy entering
 * the trigger costs one point and has its own health set to zero. The BaseHealth setter handles
 * every outcome: a single warning sound at 5 or below. At 0 or below it plays the loss sound,
 * spawns an explosion, destroys the base, calls EndLevel.GameLost and sets the WaveSystem state to
 * LOOSING.
 */
using UnityEngine;
using UnityEngine.UI;

public class HomebaseHealth : MonoBehaviour
{
    private Text healthText;
    private bool warningPlayed = false;

    /// <summary>
    /// Inspector start value; writing this field directly skips the setter's text update and
    /// checks.
    /// </summary>
    public float baseHealth = 10;
    [Header("Do not touch!")] public GameObject deathEffect;

    public float BaseHealth
    {
        get { return baseHealth; }
        set
        {
            baseHealth = value;
            // Runs on every set, so healthText must already be found in Start before any damage
            // arrives.
            healthText.text = BaseHealth.ToString();

            // warningPlayed is never cleared, so the warning sounds once per base.
            if (BaseHealth <= 5 && !warningPlayed)
            {
                SoundList.instance.BaseIsAboutToFall();
                warningPlayed = true;
            }

            if (BaseHealth <= 0)
            {
                SoundList.instance.BaseWasDestroyed();
                DestroyBase();
                EndLevel.instance.GameLost();
                FindObjectOfType<WaveSystem>(true).state = WaveSystem.SpawnState.LOOSING;
            }
        }
    }


    // Start is called before the first frame update
    void Start()
    {
        healthText = GameObject.FindGameObjectWithTag("PlayerHealthText").GetComponent<Text>();
        healthText.text = BaseHealth.ToString();
    }


    /**If something enters the base, remove from health**/
    void OnTriggerEnter(Collider collider)
    {
        if (collider.CompareTag("Enemy"))
        {
            // Goes through the setter, e.g. 6 to 5 updates the text and plays the warning.
            BaseHealth--;
            // Requires every collider tagged Enemy to carry an EnemyHealth component.
            collider.GetComponent<EnemyHealth>().Health = 0;
            
        }
    }

    



    /** Function to destroy Base **/
    void DestroyBase()
    {
       
        GameObject explosion = Instantiate(deathEffect, transform.position, transform.rotation);
        Destroy(explosion, 2f);
        Debug.Log("GAME OVER!!!");
        Destroy(this.gameObject);
       
    }
}
