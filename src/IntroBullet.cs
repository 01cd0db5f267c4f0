using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroBullet : MonoBehaviour
{
    // Start is called before the first frame update
    void Start()
    {
        StartCoroutine(SelfDestruct());
    }


    /// <summary>
    /// Each intro bullet is removed one second after spawning, so clones don't pile up.
    /// </summary>
    IEnumerator SelfDestruct()
    {
        yield return new WaitForSeconds(1);

        Destroy(this.gameObject);
    }


    // Update is called once per frame
    void Update()
    {
        
    }
}
