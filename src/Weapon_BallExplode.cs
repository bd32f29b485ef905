/*
 * Exploding shot with two roles chosen by mainPart. On its first collision, the main part spawns a
 * splitPartObject at the contact point plus each splitPart offset, destroys itself and applies
 * explosion force to nearby rigidbodies tagged LauncherObject. On its first collision with
 * anything not tagged LauncherObject, a split part spawns a scaled impact effect and removes
 * itself after maxLifePartDeath. Each role has its own flight lifetime, checked in Update.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Weapon_BallExplode : MonoBehaviour
{
    private Rigidbody thisRB;

    float deltaTime; //For FPS
    float startTime;
    float elapsedTime;
    bool killFlag;

    public AudioClip soundFx;
    public GameObject impactFX;

    public float maxLife = 5;
    public float maxLifeAfterDeath = 4;
    public float maxLifePart = 3;
    public float maxLifePartDeath = 2;
    public float minPitch = 1f;
    public float maxPitch = 1.2f;

    //Explode vars
    public bool mainPart = true;

    public float exPower = 1f;
    public float exRadius = 1f;
    public float exUpforce = 1f;
    public Vector3 exOffset = new Vector3(0f, 0f, -0.5f);
    public Vector3[] splitPart;

    GameObject[] splitParts;
    public GameObject splitPartObject;

    bool collided;

    void Start()
    {
        startTime = Time.time;
        thisRB = GetComponent<Rigidbody>();

        // Only the main part plays the launch sound, so spawned split parts stay silent.
        if (mainPart) SoundControl.control.playAdjustedPlayOneShot(soundFx, 2, 1f, Random.Range(minPitch, maxPitch));
    }

    void Update()
    {
        if (!killFlag)
        {
            deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
            elapsedTime = Time.time - startTime;

            if (mainPart)
            {
                if (elapsedTime % 60 > maxLife) {
                    StartCoroutine(destroyme(0f));
                    killFlag = true;
                }
            }
            else
            {
                // Split parts use the shorter maxLifePart limit (3 s by default) instead of
                // maxLife.
                if (elapsedTime % 60 > maxLifePart) {
                    StartCoroutine(destroyme(0f));
                    killFlag = true;
                }
            }
                
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        thisRB.useGravity = true;

        // collided ensures the split happens once, even if another collision arrives before the
        // deferred Destroy takes effect.
        if (mainPart && !collided)
        {
            collided = true;
            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;

            //Spawn Parts
            splitParts = new GameObject[splitPart.Length];
            for( int i=0; i<splitPart.Length; i++)
            {
                // Offsets are added in world space to the contact point; each part is turned so
                // that its up axis follows the surface normal and shares the main part's parent.
                Vector3 splitPos = pos + splitPart[i];
                splitParts[i] = Instantiate(splitPartObject, splitPos, rot);
                splitParts[i].transform.parent = this.transform.parent;
            }

            //Destroy main
            killFlag = true;
            StartCoroutine(destroyme(0));

            //Explode Force
            Vector3 explodePos = pos + exOffset;
            // The blast center is shifted by exOffset (default 0.5 back along world z), and only
            // LauncherObject rigidbodies inside exRadius are pushed, with force falling off toward
            // the edge and exUpforce lifting them.
            Collider[] colliders = Physics.OverlapSphere(explodePos, exRadius);
            foreach(Collider nearbyObject in colliders)
            {
                if ( nearbyObject.CompareTag("LauncherObject") ) 
                {
                    Rigidbody rb = nearbyObject.GetComponent<Rigidbody>();
                    rb.AddExplosionForce(exPower, explodePos, exRadius, exUpforce); 
                }
            }
        }
        else if (!collided && !collision.gameObject.CompareTag("LauncherObject"))
        {
            collided = true;
            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;

            GameObject fx = Instantiate(impactFX, pos, rot);
            fx.transform.parent = this.transform.parent;
            // The effect shares the part's parent, is enlarged by 20% and is removed after one
            // second.
            fx.transform.localScale *= 1.2f;
        
            Destroy(fx, 1f);

            killFlag = true;
            StartCoroutine(destroyme(maxLifePartDeath));
        }
    }

    IEnumerator destroyme(float time)
    {
        yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
}
