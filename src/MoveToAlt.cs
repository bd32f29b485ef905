/*
 * Runs a NavMesh target that stays idle until a launcher object enters its trigger or
 * activateTrigger is called. It then patrols waypoints, starting at the nearest reachable one and
 * cycling through the array. A launcher hit scores through GameControl.control, spawns particles
 * and hands the body to physics to spin. Two seconds later it shrinks away and destroys itself.
 * The object adds itself to availableTargets in Start and removes that count when it is destroyed.
 * An optional life limit, which starts counting once gameStatus rises above zero, can remove it
 * earlier.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MoveToAlt : MonoBehaviour
{
    public Transform[] points;
    /// <summary>
    /// Index of the waypoint GotoNextPoint will send the agent to next. ClosestPoint overwrites it.
    /// </summary>
    private int destPoint = 0;

    private NavMeshAgent agent;
    /// <summary>
    /// Set once by the first launcher collision. It switches Update from patrolling to the spinning
    /// hit branch.
    /// </summary>
    private bool am_i_hit;
    private Rigidbody rb;

    public Animator myanimation;
    private CharacterController cc;

    /// <summary>
    /// Update does nothing while this is false. The trigger, activateTrigger and a hit all set it.
    /// </summary>
    private bool onFloor;

    public GameObject Iaminthisobject;

    private bool startGrowth;
    private Vector3 startScale;
    private float targetScale = 1.4f;

    public AudioClip soundhit;
    private AudioSource source;

    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;

    private bool runonce;

    public bool lifeLimit;
    /// <summary>
    /// lifeTimerSet starts as a duration in seconds. LifeLimitCountdown replaces it with an
    /// absolute Time.time deadline, and lifeTimer then holds the seconds left.
    /// </summary>
    public float lifeTimer = 120f;
    public float lifeTimerSet = 120f;

    /// <summary>
    /// "DD" waits for Doors_DD to be open and "NA" skips the door check. Any other value waits for
    /// Doors_SD.
    /// </summary>
    public string doorType = "DD";


    // Start is called before the first frame update
    void Start()
    {
        if (lifeLimit)
        {
            StartCoroutine(LifeLimitCountdown(0.25f));
        }
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        myanimation = GetComponent<Animator>();
        source = GetComponent<AudioSource>();

        startScale = transform.localScale;
        agent.autoBraking = true;

        // Counted here and decremented when the hit shrink finishes or the life limit ends it.
        GameControl.control.availableTargets++;
        // Defaults are used only when the inspector array is empty. GameObject.Find returns null
        // for a missing name, so each of those scene objects must exist or .transform throws.
        if (points.Length == 0)
        {
            AddWaypoints();
        }
    }
    /// <summary>
    /// Picks the nearest waypoint whose height differs from this object's by more than -5 and less
    /// than 2. For example, at y = 1 a point at y = 4 is skipped even when it is closest, while a
    /// point at y = -2 is accepted. If no point qualifies, index 0 is used.
    /// </summary>
    void ClosestPoint()
    {
        float distance = 10000f;
        int pointID = 0;

        bool withinRange = false;

        for (int i = 0; i < points.Length; i++)
        {
            float dist = Vector3.Distance(this.transform.position, points[i].position);
            float heightDist = points[i].position.y - transform.position.y;

            if (heightDist > -5f && heightDist < 2f)
            {
                withinRange = true;
            }
            else
            {
                withinRange = false;
            }
            if (dist < distance && withinRange == true)
            {
                distance = dist;
                pointID = i;
            }
        }

        destPoint = pointID;
    }

    /// <summary>
    /// destPoint is advanced after it is used. With 10 points and destPoint 9, the agent heads to
    /// points[9] and the next call targets points[0].
    /// </summary>
    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        // Set the agent to go to additional waypoints if points are assigned
        agent.destination = points[destPoint].position;

        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPoint = (destPoint + 1) % points.Length;
    }
    void Update()
    {
        if (onFloor)
        {
            if (!am_i_hit)
            {
                // The next point is picked once the agent is within 3 units, before it arrives.
                // The pathPending check keeps it from switching while a path is still being
                // computed.
                if (!agent.pathPending && agent.remainingDistance < 3.0f)
                    GotoNextPoint();


                if (startGrowth)
                {
                    // The blend factor is Time.time * 0.01, which grows with total game time and
                    // is clamped to 1 by Lerp. Growth stops once y is within 1 unit of the target
                    // scale.
                    transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale,
                        Time.time * 0.01f);
                    if (transform.localScale.y > startScale.y * targetScale - 1f)
                    {
                        startGrowth = false;
                    }
                }
            }
            else if (am_i_hit)
            {
                // This one-time switch makes the body non-kinematic and turns off the agent and
                // controller, so they do not fight the rigidbody. It also plays the hit sound and
                // schedules the shrink.
                if (!runonce)
                {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    runonce = true;
                    source.clip = soundhit;
                    source.Play();
                    StartCoroutine(destroyme(2f));
                }
                // Spins at 300 degrees per second about the up axis every frame until the object
                // is destroyed.
                transform.Rotate(Vector3.up * Time.deltaTime * 300);
            }
        }
    }
    /// <summary>
    /// Takes the same steps as the trigger path but checks neither the tag nor a door. The body
    /// becomes kinematic so the agent alone moves it.
    /// </summary>
    public void activateTrigger()
    {
        onFloor = true;
        rb.isKinematic = true;
        agent.enabled = true;
        cc.enabled = true;
        myanimation.Play("TomRun");
        ClosestPoint();
        GotoNextPoint();
    }
    void OnTriggerEnter(Collider collision)
    {
        if (doorType == "DD")
        {
            if (collision.gameObject.tag == "LauncherObject" && Doors_DD.doorClosed == false)
            {
                onFloor = true;
                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
                myanimation.Play("TomRun");
                ClosestPoint();
                GotoNextPoint();
            }
        }
        else if (doorType == "NA")
        {
            if (collision.gameObject.tag == "LauncherObject")
            {
                onFloor = true;
                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
                myanimation.Play("TomRun");
                ClosestPoint();
                GotoNextPoint();
            }
        }
        else
        {
            if (collision.gameObject.tag == "LauncherObject" && Doors_SD.doorClosed == false)
            {
                onFloor = true;
                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
                myanimation.Play("TomRun");
                ClosestPoint();
                GotoNextPoint();
            }
        }
    }
    /// <summary>
    /// Only the first launcher hit counts, because am_i_hit blocks the rest. Setting onFloor lets
    /// the hit branch of Update run even if the target was never activated.
    /// </summary>
    void OnCollisionEnter(Collision collision)//// The Ball has hit the Head!
    {
        if (collision.gameObject.tag == "LauncherObject" && am_i_hit == false)
        {
            Debug.Log("BOOM");
            onFloor = true;
            myanimation.Play("TomRun");
            am_i_hit = true;

            //getting contact point
            ContactPoint contact = collision.contacts[0];
            //getting the rotation that we need
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            //getting the position
            Vector3 pos = contact.point;

            //spawing particle system
            GameObject explosion = Instantiate(hitParticleFX2, pos, rot);
            //destroy after 1.5sec
            Destroy(explosion, 1.5f);
            hitParticleFX1.SetActive(true);

            GameControl.control.playerHits++;
            GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;

            GameControl.control.increaseScore("tomato_hiding", true);
        }
    }

    void AddWaypoints()
    {
        // The array order here is the patrol order after the nearest point.
        points = new Transform[10];

        points[0] = GameObject.Find("WPA2").transform;
        points[1] = GameObject.Find("WPA1").transform;
        points[2] = GameObject.Find("WPB12").transform;

        points[3] = GameObject.Find("WPB1").transform;
        points[4] = GameObject.Find("WPB3").transform;
        points[5] = GameObject.Find("WPB5").transform;
        points[6] = GameObject.Find("WPB7").transform;
        points[7] = GameObject.Find("WPB8").transform;
        points[8] = GameObject.Find("WPA5").transform;
        points[9] = GameObject.Find("WPA4").transform;
    }

    /// <summary>
    /// Waits the given seconds, then starts the 0.6 second shrink.
    /// </summary>
    IEnumerator destroyme(float time)
    {
        runonce = true;

        yield return new WaitForSeconds(time);

        StartCoroutine(PomohDisappear(0.6f));
    }

    /// <summary>
    /// Shrinks the body uniformly from its current x scale to a tenth of it. For example, 1.0 falls
    /// to 0.1 over 0.6 s and is 0.55 at 0.3 s. The final scale is then set exactly, the target
    /// count drops by one and the object is destroyed.
    /// </summary>
    IEnumerator PomohDisappear(float totalTime)
    {
        startScale = transform.localScale;
        float endScale = startScale.x / 10;

        float fxEndScale = hitParticleFX1.transform.localScale.x / 10;

        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);

            // The FX starts each frame from its current scale rather than a fixed start, so it
            // nears fxEndScale sooner than the body does.
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);

            transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);
            yield return null;
        }

        transform.localScale = new Vector3(endScale, endScale, endScale);
        GameControl.control.availableTargets--;
        Destroy(this.gameObject);
    }

    /// <summary>
    /// Stage 0 waits for gameStatus &gt; 0, then turns the duration into a deadline. Starting at
    /// Time.time 30 with 120 gives 150. Checks run every checkFrequency seconds, so removal can
    /// come up to one interval after the deadline. The loop ends once lifeLimit is false.
    /// </summary>
    IEnumerator LifeLimitCountdown(float checkFrequency = 0.5f)
    {
        int stage = 0;

        while (lifeLimit)
        {
            if (GameControl.control.gameStatus > 0 && stage == 0)
            {
                stage = 1;
                lifeTimerSet = Time.time + lifeTimerSet;
            }
            if (stage == 1)
            {
                lifeTimer = lifeTimerSet - Time.time;
                if (lifeTimer <= 0f)
                {
                    lifeLimit = false;
                    // Removed here without the shrink or the score.
                    GameControl.control.availableTargets--;
                    Destroy(transform.gameObject);
                }
            }

            yield return new WaitForSeconds(checkFrequency);
        }

        yield return null;
    }
}
