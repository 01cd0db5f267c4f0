/*
 * Hides the options and confirmation objects each time this object is enabled.
 */
using UnityEngine;

public class ResetPauseMenu : MonoBehaviour
{

    public GameObject options;
    public GameObject confirmation;

    void OnEnable()
    {
        options.SetActive(false);
        confirmation.SetActive(false);
    }
}
