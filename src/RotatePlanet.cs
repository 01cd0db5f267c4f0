/*
 * Turns a planet model to face the chosen level and shows that level's indicator. Each
 * RotateToLevel method sets isActive, picks one of seven fixed Euler targets and activates only
 * its own indicator; Update then eases the planet toward that target every frame. A slow spin
 * about the local up axis runs every frame regardless, and HideAllIndicators clears the indicators
 * without touching rotation.
 */
using UnityEngine;

public class RotatePlanet : MonoBehaviour
{
    /// <summary>
    /// Each RotateToLevel method leaves exactly its own one of these active.
    /// </summary>
    public GameObject levelIndicator1;
    public GameObject levelIndicator2;
    public GameObject levelIndicator3;
    public GameObject levelIndicator4;
    public GameObject levelIndicator5;
    public GameObject levelIndicator6;
    public GameObject levelIndicator7;

    //Need to manually determine the rotation of each planet
    Vector3 angleOne = new Vector3(-21.023f, 0, -15.224f);
    /// <summary>
    /// Seven targets, in degrees, paired one to one with the level indicators above, in the same
    /// order.
    /// </summary>
    Vector3 angleTwo = new Vector3(-22.309f, -68.908f, -13.207f);
    Vector3 angleThree = new Vector3(45.038f, -51.311f, 17.404f);
    Vector3 angleFour = new Vector3(64.761f, 153.053f, 209.386f);
    Vector3 angleFive = new Vector3(-14.046f, 74.803f, 165.821f);
    Vector3 angleSix = new Vector3(-29.616f, -2.211f, -90.21f);
    Vector3 angleSeven = new Vector3(33.02f, 42.238f, -82.488f);

    /// <summary>
    /// Set by the RotateToLevel methods; read each frame by Update while isActive is true.
    /// </summary>
    Vector3 targetAngle;
    Vector3 currentAngle;
    bool isActive;

    // Start is called before the first frame update
    void Start()
    {
        

    }

    // Update is called once per frame
    void Update()
    {
        //If active, let the planet rotate
        if (isActive)
        {
            // Starts from the live rotation, which includes the constant spin applied at the end
            // of the previous frame.
            currentAngle = transform.eulerAngles;
            // Each axis moves by the fraction deltaTime of its remaining gap, the shorter way
            // around; with deltaTime 0.02, going from 350 to 10 degrees moves 0.4 degrees forward,
            // not backwards across 340.
            currentAngle = new Vector3(Mathf.LerpAngle(currentAngle.x, targetAngle.x, Time.deltaTime),
                                        Mathf.LerpAngle(currentAngle.y, targetAngle.y, Time.deltaTime),
                                        Mathf.LerpAngle(currentAngle.z, targetAngle.z, Time.deltaTime));
            transform.eulerAngles = currentAngle;

            // Easing stops only when all three components equal the target exactly.
            if (currentAngle == targetAngle)
            {
                isActive = false;
            }

        }

        // Spins 2 degrees per second about the local up axis whether or not easing is active.
        transform.Rotate(Vector3.up * Time.deltaTime * 2.0f);
    }

    //1
    public void RotateToLevelOne()
    {
        // Every RotateToLevel method follows this pattern with its own angle and indicator;
        // calling one while easing simply redirects it.
        isActive = true;
        targetAngle = angleOne;

        levelIndicator1.SetActive(true);
        levelIndicator2.SetActive(false);
        levelIndicator3.SetActive(false);
        levelIndicator4.SetActive(false);
        levelIndicator5.SetActive(false);
        levelIndicator6.SetActive(false);
        levelIndicator7.SetActive(false);
    }
    //2
    public void RotateToLevelTwo()
    {
        isActive = true;
        targetAngle = angleTwo;

        levelIndicator1.SetActive(false);
        levelIndicator2.SetActive(true);
        levelIndicator3.SetActive(false);
        levelIndicator4.SetActive(false);
        levelIndicator5.SetActive(false);
        levelIndicator6.SetActive(false);
        levelIndicator7.SetActive(false);
    }
    //3
    public void RotateToLevelThree()
    {
        isActive = true;
        targetAngle = angleThree;

        levelIndicator1.SetActive(false);
        levelIndicator2.SetActive(false);
        levelIndicator3.SetActive(true);
        levelIndicator4.SetActive(false);
        levelIndicator5.SetActive(false);
        levelIndicator6.SetActive(false);
        levelIndicator7.SetActive(false);
    }
    //4
    public void RotateToLevelFour()
    {
        isActive = true;
        targetAngle = angleFour;

        levelIndicator1.SetActive(false);
        levelIndicator2.SetActive(false);
        levelIndicator3.SetActive(false);
        levelIndicator4.SetActive(true);
        levelIndicator5.SetActive(false);
        levelIndicator6.SetActive(false);
        levelIndicator7.SetActive(false);
    }
    //5
    public void RotateToLevelFive()
    {
        isActive = true;
        targetAngle = angleFive;

        levelIndicator1.SetActive(false);
        levelIndicator2.SetActive(false);
        levelIndicator3.SetActive(false);
        levelIndicator4.SetActive(false);
        levelIndicator5.SetActive(true);
        levelIndicator6.SetActive(false);
        levelIndicator7.SetActive(false);
    }
    //6
    public void RotateToLevelSix()
    {
        isActive = true;
        targetAngle = angleSix;

        levelIndicator1.SetActive(false);
        levelIndicator2.SetActive(false);
        levelIndicator3.SetActive(false);
        levelIndicator4.SetActive(false);
        levelIndicator5.SetActive(false);
        levelIndicator6.SetActive(true);
        levelIndicator7.SetActive(false);
    }
    //7
    public void RotateToLevelSeven()
    {
        isActive = true;
        targetAngle = angleSeven;

        levelIndicator1.SetActive(false);
        levelIndicator2.SetActive(false);
        levelIndicator3.SetActive(false);
        levelIndicator4.SetActive(false);
        levelIndicator5.SetActive(false);
        levelIndicator6.SetActive(false);
        levelIndicator7.SetActive(true);
    }

    //Hide all level selections
    public void HideAllIndicators()
    {
        // Rotation and isActive are left as they are.
        levelIndicator1.SetActive(false);
        levelIndicator2.SetActive(false);
        levelIndicator3.SetActive(false);
        levelIndicator4.SetActive(false);
        levelIndicator5.SetActive(false);
        levelIndicator6.SetActive(false);
        levelIndicator7.SetActive(false);
    }

}
