using UnityEngine;

public class InfiniteEnergy : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        
    }

    // Update is called once per frame
    void Update()
    {
        
    }


    public void SetInfinite()
    {
        // Positive infinity stays infinite under any finite subtraction.
        CurrencyManager.instance.currentEnergy = float.PositiveInfinity;
    }
}
