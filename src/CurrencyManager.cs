/*
 * Holds the player's energy as a float. Awake publishes the instance, Start copies the starting
 * playerEnergy into currentEnergy, and Update rewrites the label every frame, so changes from
 * AddEnergy or SubtractEnergy show on the next frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class CurrencyManager : MonoBehaviour
{
    public static CurrencyManager instance;
    public float playerEnergy;
    public float currentEnergy;

    public Text textComponentEnergy;

    private void Awake()
    {
        instance = this;
    }
    // Start is called before the first frame update
    void Start()
    {
        currentEnergy = playerEnergy;
        textComponentEnergy.text = currentEnergy.ToString();
    }
    public void SubtractEnergy(float energyToSubtract)
    {
        currentEnergy -= energyToSubtract;
    }

    public void AddEnergy(float energyToAdd)
    {
        currentEnergy += energyToAdd;
    }

    // Update is called once per frame
    void Update()
    {
        SetEnergy();
    }

    void SetEnergy()
    {
        textComponentEnergy.text = currentEnergy.ToString();
    }
}
