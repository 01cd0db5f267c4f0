using UnityEngine;

public class PauseWhileOpen : MonoBehaviour
{
    bool wasTriggeredOnce;
    // Use this for initialization
    void Start()
    {
        wasTriggeredOnce = false;
    }

    // Update is called once per frame
    void Update()
    {
        // Start runs once per object, so time is frozen only on the first update. Later
        // re-enabling does not freeze it again.
        if (this.isActiveAndEnabled && wasTriggeredOnce == false)
        {
            Time.timeScale = 0.0f;
            wasTriggeredOnce = true;
        }
    }
}
