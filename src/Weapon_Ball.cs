/*
 * Behaviour for a launched ball: it plays a randomly pitched sound on start, removes itself after
 * maxLife seconds in flight, and on its first collision schedules removal after maxLifeAfterDeath.
 * Every collision turns gravity on. A collision more than shrinkGrace after the previous one
 * shrinks the ball and adds drag, and hits faster than impactMagThreshold spawn a short-lived
 * effect, limited by nullImpact.
 */
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public class Weapon_Ball : MonoBehaviour
{
    private Rigidbody thisRB;

    float deltaTime; //For FPS
    float startTime;
    float elapsedTime;
    bool killFlag;

    Renderer rend;


    public string[] colorShades;

    public AudioClip soundFx;
    public GameObject impactFX;

    //Limit Impact FX
    float lastImpact;


    public float maxLife = 5;
    public float maxLifeAfterDeath = 5;
    public float minPitch = 1f;
    public float maxPitch = 1.2f;

    public float impactMagThreshold = 100f; //min force required to spawn impact fx;
    private float nullImpact = 0.01f; //limit impact fx to 100/s
 
    float timeLastCollision;
    public float shrinkAmount = 0.1f; 
    public float shrinkGrace = 0.2f; //prevent trail escape from shrinking

    void Start()
    {
        startTime = Time.time;
        timeLastCollision = Time.time;
        thisRB = GetComponent<Rigidbody>();

        SoundControl.control.playAdjustedPlayOneShot(soundFx, 2, 1f, Random.Range(minPitch, maxPitch));
    }

    void Update()
    {
        if (!killFlag)
        {
            // Exponential smoothing of frame time that moves 10% toward each new frame's delta.
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            elapsedTime = Time.time - startTime;
            // With maxLife 5 this fires once more than 5 s have passed; killFlag stops it from
            // firing again.
            if (elapsedTime % 60 > maxLife) {
                StartCoroutine(destroyme(0f));
                killFlag = true;
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        thisRB.useGravity = true;

        // Example: with shrinkAmount 0.1, the scale and mass are each multiplied by 0.9 and drag
        // rises by 0.1. The time is updated on every collision, so repeated contacts less than 0.2
        // s apart never shrink the ball.
        if (Time.time - timeLastCollision > shrinkGrace)
        {
            transform.localScale *= 1 - shrinkAmount;
            thisRB.mass *= 0.9f;
            thisRB.drag += 0.1f;
        }
        timeLastCollision = Time.time;

        if (collision.relativeVelocity.magnitude > impactMagThreshold && Time.time > lastImpact)
        {
            // Pushing lastImpact 0.01 s ahead allows at most one effect per 0.01 s; each effect is
            // destroyed after 1 s.
            lastImpact = Time.time + nullImpact;

            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;
            GameObject fx = Instantiate(impactFX, pos, rot);
            Destroy(fx, 1f);
        }

        // Only the first collision schedules removal, and setting killFlag also stops the flight
        // timer in Update.
        if (!killFlag)
        {
            StartCoroutine(destroyme(maxLifeAfterDeath));
            killFlag = true;
        }
    }

    IEnumerator destroyme(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Parses six hex digits (RRGGBB) into an opaque Color32; a string shorter than six characters
    /// makes Substring throw.
    /// </summary>
    Color HexToColor(string hex)
    {
        byte r = byte.Parse(hex.Substring(0,2), NumberStyles.HexNumber);
        byte g = byte.Parse(hex.Substring(2,2), NumberStyles.HexNumber);
        byte b = byte.Parse(hex.Substring(4,2), NumberStyles.HexNumber);
        return new Color32(r,g,b,255);
    }
}
