/*
 * Repeats an intro volley. Five seconds after Start, Update starts PlayParticles whenever none is
 * pending. Each volley waits 0.1 s, plays this object's particles and the flash, then launches a
 * clone of the shot rigidbody.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IntroPlayParticles : MonoBehaviour
{
    private ParticleSystem particles;
    public Rigidbody shot;
    public ParticleSystem flash;

    public bool isShooting = false;

    private bool isActive;

    // Start is called before the first frame update
    void Start()
    {
        isActive = false;

        isShooting = false;

        particles = GetComponent<ParticleSystem>();

        StartCoroutine(WaitSomeSeconds());

    }

    // Update is called once per frame
    void Update()
    {
        if(isShooting && !isActive)
        {
            // StartCoroutine runs PlayParticles up to its first yield at once, so isActive is
            // already true and no second volley starts.
            StartCoroutine(PlayParticles());

        }
    }


    IEnumerator WaitSomeSeconds()
    {
        yield return new WaitForSeconds(5);
        isShooting = true;
    }

    IEnumerator PlayParticles()
    {
        isActive = true;
        yield return new WaitForSeconds(0.1f);
        particles.Play();
        flash.Play();

        ShootParticle();

        // Clearing this lets the next Update start another volley, so shots repeat about every 0.1
        // s.
        isActive = false;

    }

    void ShootParticle()
    {
        Rigidbody clone;
        clone = Instantiate(shot, transform.position, transform.rotation);
        // Local forward is turned into world space, giving 10 units per second along the muzzle.
        clone.velocity = transform.TransformDirection(Vector3.forward * 10);
    }
}
