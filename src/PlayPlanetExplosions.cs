/*
 * When the object starts, a coroutine alternates two particle systems every six seconds, playing
 * p1 and p2 four times each.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class PlayPlanetExplosions : MonoBehaviour
{
    public ParticleSystem p1;
    public ParticleSystem p2;
    // Use this for initialization
    void Start()
    {
        StartCoroutine(PlayParticles());
    }

    /// <summary>
    /// Eight waits of six seconds, so the last burst, from p2, begins 48 seconds after Start.
    /// </summary>
    IEnumerator PlayParticles()
    {
        yield return new WaitForSeconds(6);
        p1.Play();
        yield return new WaitForSeconds(6);
        p2.Play();
        yield return new WaitForSeconds(6);
        p1.Play();
        yield return new WaitForSeconds(6);
        p2.Play();
        yield return new WaitForSeconds(6);
        p1.Play();
        yield return new WaitForSeconds(6);
        p2.Play();
        yield return new WaitForSeconds(6);
        p1.Play();
        yield return new WaitForSeconds(6);
        p2.Play();
    }

    // Update is called once per frame
    void Update()
    {
        
    }
}
