/*
 * Scatters the child rigidbodies of a broken object. Each gets a random upward-biased impulse and
 * a torque built from the same numbers. A coroutine eases each child's _DissolveAmount toward -2
 * for about four seconds. A dust effect is spawned and removed after ten seconds, and the object
 * itself is destroyed after removalDelay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GibsExplosion : MonoBehaviour
{
    public GameObject explosionEffect;
    public float explosionSize = 10f;
    public float removalDelay = 10f;

    // Start is called before the first frame update
    void Start()
    {
        var gibs = GetComponentsInChildren<Rigidbody>();

        foreach (Rigidbody r in gibs)
        {
            float tempX = Random.Range(-explosionSize, explosionSize);
            // Y is always positive: with size 10, Random.Range(2, 10) times 2 gives 4 to 20.
            float tempY = Random.Range(2f, explosionSize) * 2;
            float tempZ = Random.Range(-explosionSize, explosionSize);

            Vector3 tempDif = new Vector3(tempX, tempY, tempZ);


            r.AddForce(tempDif, ForceMode.Impulse);
            // The same random components serve as torque, so spin strength grows with the push.
            r.AddTorque(tempX, tempY, tempZ);

        }

        StartCoroutine(Dissolve());

        //Instantiate and destroy the dust particle effect
        GameObject efekt = Instantiate(explosionEffect, transform.position, transform.rotation);
        Destroy(efekt, 10f);


        //Destroy the Base
        Destroy(this.gameObject, removalDelay);
    }


    //Dissolve the gibs after the explosion
    IEnumerator Dissolve()
    {
        float temp = 0;
        float dissolveTime = 4f;

        while (temp < dissolveTime)
        {
            
            // Children are looked up again every frame, and each must carry a Renderer for the
            // next line.
            foreach (Rigidbody r in GetComponentsInChildren<Rigidbody>())
            {
                // Lerp with factor 0.5×deltaTime closes a small share of the gap each frame. At 60
                // fps that is about 0.8%, so after 4 seconds roughly 86% of the way to -2 has been
                // covered.
                r.GetComponent<Renderer>().material.SetFloat("_DissolveAmount", Mathf.Lerp(r.GetComponent<Renderer>().material.GetFloat("_DissolveAmount"), -2f, 0.5f * Time.deltaTime));
            }

            temp += Time.deltaTime;

            yield return 0;


        }
        yield return 0;
    }

}
