/*
 * Controls a character that falls in midair, lands, runs on the NavMesh to a waypoint, then climbs
 * onto a table. Its first collision of any kind counts as the landing: the midair model Tom1 is
 * swapped for the running model Tom2, physics gives way to the agent, and the character grows to
 * targetScale. A later collision with a launcher object marks it hit; Update then hands it back to
 * physics, launches it and starts destroyme. Leaving the bounds also starts destroyme.
 * PomohDisappear shrinks it away, and availableTargets is raised in Start and lowered only there,
 * before the object is destroyed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class PomohLvl11 : MonoBehaviour
{
    public GameObject prefabModel1;
    GameObject currentModel;     

    public Transform[] points;
    /// <summary>
    /// Index of the next waypoint to assign; GotoNextPoint advances it modulo points.Length.
    /// </summary>
    int destPoint = 0;
    NavMeshAgent agent;
    public bool am_i_hit = false;

    Rigidbody rb;
    CharacterController cc;
    CapsuleCollider cCollider;
    bool onFloor = false;
    Animator myanimation;

    /// <summary>
    /// Growth runs while on the floor and unhit, until the scale is within 5% of targetScale.
    /// </summary>
    bool startGrowth = true;
    public float targetScale = 1.3f;
    Vector3 startScale;
    float growthSpeed = 0.005f;

    public AudioClip[] soundHit;
    public AudioClip[] soundLand;
    AudioSource source;

    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;

    /// <summary>
    /// runonce guards the hit launch and the out-of-bounds exit; runonce2 guards the climb; imdead
    /// guards the disappear sequence.
    /// </summary>
    bool runonce = false;
    bool imdead = false;
    bool runonce2 = false;

    /// <summary>
    /// 1 while ClimbTable has Update move the body toward the tabletop.
    /// </summary>
    int startClimb = 0;
    Vector3 pomohStartPosition;
    Vector3 pomohTargetPosition;

    // Use this for initialization
    void Start ()
    {
        // Counted here and uncounted in PomohDisappear, so each instance adds and removes one
        // target.
        GameControl.control.availableTargets++;
        currentModel = transform.Find("Tom1").gameObject;
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        source = GetComponent<AudioSource>();
        cCollider = GetComponent<CapsuleCollider>();
        startScale = this.transform.localScale;
    }

    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        // Set the agent to go to the currently selected destination.
        agent.destination = points[destPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPoint = (destPoint + 1) % points.Length;
    }

    // Update is called once per frame
    void Update ()
    {
        if (startClimb == 1)
        {
            // At 0.4 units per second over the 1.5 s climb window, the body moves at most 0.6
            // units.
            float step = 0.4f * Time.deltaTime;
            pomohTargetPosition = new Vector3(1.1f, 0.7f, -0.3f);
            transform.position = Vector3.MoveTowards(transform.position, pomohTargetPosition, step);
        }

        if (onFloor == true) 
        {
            if (am_i_hit == false)
            {
                // pathPending is checked first because remainingDistance is not valid until the
                // agent's path is computed.
                if (!runonce2 && !agent.pathPending && agent.remainingDistance < 0.1f)                
                {
                    runonce2 = true;
                    StartCoroutine(ClimbTable());
                }

                if (startGrowth == true)
                {
                    // The Lerp factor is absolute scene time times 0.005, so the later the
                    // landing, the faster the growth; the snap below ends the approach.
                    this.transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * growthSpeed);

                    if (this.transform.localScale.y > startScale.y * targetScale * 0.95)
                    {
                        startGrowth = false;
                        this.transform.localScale = new Vector3(startScale.x * targetScale, startScale.y * targetScale, startScale.z * targetScale);
                    }
                }
            }
            else if (am_i_hit == true && runonce == false)
            {
                // Agent and controller are switched off and the rigidbody made dynamic so that the
                // force below moves the body.
                rb.isKinematic = false;
                agent.enabled = false;
                cc.enabled = false;
                runonce = true;
                source.clip = soundHit[Random.Range(0, soundHit.Length)];
                source.Play();
                rb.AddForce(0, 1500, 1500);
                hitParticleFX1.SetActive(true);

                StartCoroutine(destroyme(3));
            }
        }       

        // Bounds are x within ±60, y from −10 to 100 and z from −80 to 50; setting runonce also
        // blocks a later hit launch.
        if (rb.position.z > 50 || rb.position.z < -80 || rb.position.y > 100 || rb.position.y < -10 || rb.position.x > 60 || rb.position.x < -60)
        {
            if (!runonce)
            {
                runonce = true;
                StartCoroutine(destroyme(0));
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        //Switching from Midair to Floor Models
        if (onFloor == false)
        {
            // Any first collision counts as the landing, whatever the other object is.
            source.clip = soundLand[Random.Range(0, soundLand.Length)];
            source.Play();

            currentModel.SetActive(false);
            currentModel = transform.Find("Tom2").gameObject;
            currentModel.SetActive(true);
            myanimation = currentModel.GetComponent<Animator>();

            //x1. Mark as on floor, enable movement to next destination
            onFloor = true;
            rb.isKinematic = true;
            agent.enabled = true;
            cc.enabled = true;
            myanimation.Play("Run");

            //x2. Current destination is the first waypoint, going to next set of waypoints
            GotoNextPoint();
        }
        else if (collision.gameObject.CompareTag("LauncherObject") && am_i_hit == false)
        {
            // This only plays the animation, scores and spawns particles; the physical launch
            // happens in Update on a later frame.
            myanimation.Play("Excited");
            am_i_hit = true;

            GameControl.control.playerHits++;
            GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;
            GameControl.control.increaseScore("tomato_normal", true);

            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;

            GameObject hitParticleFX2b = Instantiate(hitParticleFX2, pos, rot);
            Destroy(hitParticleFX2b, 1.5f);

            hitParticleFX1.SetActive(true);
        }
    }

    IEnumerator destroyme(float time)
    {
        // imdead makes the disappear and the target decrement happen once, even when both the hit
        // and the out-of-bounds paths start this coroutine.
        if (!imdead)
        {
            runonce = true;
            imdead = true;
            yield return new WaitForSeconds(time);
            StartCoroutine(PomohDisappear(0.6f));
        }
        else
        {
            yield return null;
        }
    }

    /// <summary>
    /// Timeline from arrival: 0.4 s, then physics, agent, controller and capsule are switched off
    /// and the climb animation starts; 0.3 s later Update begins moving the body; 1.5 s later it
    /// snaps to its final pose on the table.
    /// </summary>
    IEnumerator ClimbTable()
    {
        myanimation = currentModel.GetComponent<Animator>();
        yield return new WaitForSeconds(0.4f);

        //Stop the agent and start climbing
        rb.isKinematic = true;
        agent.enabled = false;
        cc.enabled = false;
        cCollider.enabled = false;
        transform.eulerAngles = new Vector3(0, 270f, 0);
        myanimation.speed = 1.2f;
        myanimation.Play("Climb");

        yield return new WaitForSeconds(0.3f);
        startClimb = 1;

        yield return new WaitForSeconds(1.5f);
        startClimb = 0;

        //End
        transform.position = new Vector3(0.7f, 0.55f, -0.3f);
        transform.eulerAngles = new Vector3(0, 180f, 0);
        myanimation.speed = 1f;
        myanimation.Play("Excited");
    }

    IEnumerator PomohDisappear(float totalTime)
    {
        Vector3 startScale = transform.localScale;
        // Over totalTime (0.6 s from destroyme), the body shrinks to a tenth of its scale.
        float endScale = startScale.x / 10;

        float hitParticleFX1Scale = hitParticleFX1.transform.localScale.x / 10;

        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            float hitParticleScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, hitParticleFX1Scale, (Time.time - startTime) / totalTime);
            transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(hitParticleScale, hitParticleScale, hitParticleScale);
            yield return null;
        }
        transform.localScale = new Vector3(endScale, endScale, endScale);
        GameControl.control.availableTargets--;
        Destroy(gameObject);
    }

    public void PomohHit(bool opt = true)
    {
        if (opt)
        {
            // Both branches leave am_i_hit equal to opt; setting it true from outside triggers the
            // launch in Update once the character is on the floor.
            am_i_hit = opt;
        }
        else
        {
            am_i_hit = false;
        }        
    }    
}
