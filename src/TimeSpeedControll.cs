using UnityEngine;

public class TimeSpeedControll : MonoBehaviour
{
    void Start()
    {
        
    }

    void Update()
    {
        
    }

    public void SpeedUpTime(){
        // Each call moves timeScale by 0.1, and 1 is normal speed; slowing down stops at 0.1.
        // Cooldowns and waits scale with it.
        Time.timeScale += 0.1f;
    }

    public void SlowDownTime(){
        Time.timeScale = Mathf.Max(Time.timeScale - 0.1f, 0.1f);
    }

    public void ResetTime(){
        Time.timeScale = 1f;
    }

}
