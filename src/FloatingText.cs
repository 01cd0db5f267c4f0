using UnityEngine;

public class FloatingText : MonoBehaviour
{
    public float destroyTime;
    public Vector3 offset;
    public Vector3 randomizedIntensity;

    // Start is called before the first frame update
    void Start()
    {
        // Destroys itself after destroyTime seconds. The spawn position is shifted by offset plus
        // a random jitter on each axis.
        Destroy(this.gameObject, destroyTime);
        transform.localPosition += offset;
        transform.localPosition += new Vector3(Random.Range(-randomizedIntensity.x, randomizedIntensity.x), Random.Range(-randomizedIntensity.y, randomizedIntensity.y), Random.Range(-randomizedIntensity.z, randomizedIntensity.z));
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
