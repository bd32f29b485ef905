/*
 * A lane target drops into the level, walks toward its first waypoint and disappears when its life
 * timer expires, when it arrives, or when a launcher object hits it. Start sets an absolute life
 * deadline and the agent speed, choosing the run or walk animation from that speed. The first
 * Floor or RoomObject contact switches it from physics to the NavMesh agent, and later launcher
 * contacts record a hit. Update checks the deadline and arrival, or applies a knockback after a
 * hit. destroyme leads to PomohDisappear, which shrinks the target and releases its slot in
 * Level02Control's counters and its lane.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;
using TMPro;

public class MoveToAlt3 : MonoBehaviour {
    public bool lifeTimerFlag;
    public GameObject pomohObj;
    private Animator pomohAnim;

    public int targetID;
    public int targetLane;
    public int targetDirection;
    /// <summary>
    /// lifeTimerSet is turned into an absolute deadline in Start, and lifeTimer holds the seconds
    /// left until it.
    /// </summary>
    public float lifeTimer = 10.0f, lifeTimerSet = 10.0f;
    public float agentSpeed;

    public bool pomohActive = false;

    public Transform[] points;
    private int destPoint = 0;
    private NavMeshAgent agent;
    public bool am_i_hit = false;
    private Rigidbody rb;
    private CharacterController cc;

    public AudioClip[] soundHit;
    private AudioSource source;

    public GameObject hitParticleFX1;

    public GameObject hitParticleFX2;

    private bool runonce = false;

    void Start() {
        // With Time.time at 30 and the default of 10, the deadline becomes 40 and lifeTimer starts
        // at 10.
        lifeTimerSet = Time.time + lifeTimerSet;
        lifeTimer = lifeTimerSet - Time.time;
        pomohAnim = pomohObj.GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        source = GetComponent<AudioSource>();

        if (points.Length == 0) {
            // The string concatenation gives "AddWaypoints1", which is called by name through
            // Invoke.
            Invoke("AddWaypoints" + 1, 0f);
        }

        agent.speed = agentSpeed;
        // Speeds of 11 or more play the run animation, and slower speeds play the walk animation.
        if (agent.speed >= 11f) {
            pomohAnim.Play("Run");
        } else {
            pomohAnim.Play("Walk");
        }
    }

    void GotoNextPoint() {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        // Set the agent to go to the currently selected destination.
        agent.destination = points[destPoint].position;
        // Choose the next point in the array as the destination,
        // cycling to the start if necessary.
        destPoint = (destPoint + 1) % points.Length;

        // Each new destination moves the life deadline to 20 seconds from now.
        lifeTimerSet = Time.time + 20.0f;

    }

    void Update() {
        // destroyme sets runonce within the same frame, so once removal starts Update does nothing
        // more.
        if (!runonce) {
            if (!am_i_hit && pomohActive) {
                lifeTimer = lifeTimerSet - Time.time;
                // If lifeTimerFlag is false the timeout never fires, and only arrival or a hit
                // removes the target.
                if (lifeTimer <= 0.0f && lifeTimerFlag) {
                    StartCoroutine(destroyme(0f));
                } else if (!agent.pathPending && agent.remainingDistance < 3.0f) {
                    Debug.Log("here");
                    StartCoroutine(destroyme(0.5f));
                }
            } else if (am_i_hit) {
                // Counted once per target, because destroyme below sets runonce before this frame
                // ends.
                Level02Control.control.targetHit += 1;
                int result = Random.Range(0, 11);
                // Range(0, 11) yields 0 to 10, so 6 of the 11 outcomes take the stronger push.
                if (result > 4) {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    source.clip = soundHit[Random.Range(0, soundHit.Length)];
                    source.Play();
                    rb.AddForce(0, 3000, 5000);
                    StartCoroutine(destroyme(1.5f));
                } else {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    source.clip = soundHit[Random.Range(0, soundHit.Length)];
                    source.Play();
                    rb.AddForce(0, 2000, 4000);
                    StartCoroutine(destroyme(1.5f));
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision) {
        if (!pomohActive) {
            // The first Floor or RoomObject contact activates the target and sends the agent to
            // points[0].
            if (collision.gameObject.CompareTag("Floor") || collision.gameObject.CompareTag("RoomObject")) {
                pomohActive = true;
                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
                agent.destination = points[0].position;
            }
        } else if (collision.gameObject.CompareTag("LauncherObject") && !this.am_i_hit) {
            pomohAnim.Play("Excited");
            this.am_i_hit = true;
            GameControl.control.playerHits += 1;
            GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato] += 1;

            GameControl.control.increaseScore("tomato_normal", true);

            ContactPoint contact = collision.contacts[0];
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 position = contact.point;
            GameObject splat = Instantiate(hitParticleFX2, position, rotation);
            Destroy(splat, 1.5f);
            hitParticleFX1.SetActive(true);
        }
    }

    void AddWaypoints1() {
        //This establishes the paths to the lanes from the starting points in the function below
        this.points = new Transform[2];
        points[0] = GameObject.Find("WP4A").transform;
        points[1] = GameObject.Find("WP4B").transform;
    }

    /// <summary>
    /// There is no guard here; callers rely on runonce to avoid starting a second shrink.
    /// </summary>
    IEnumerator destroyme(float time) {
        runonce = true;
        yield return new WaitForSeconds(time);
        StartCoroutine(PomohDisappear(0.6f));
    }

    IEnumerator PomohDisappear(float totalTime) {
        var startScale = this.transform.localScale;
        var endScale = startScale.x / 10f;
        var fxEndScale = hitParticleFX1.transform.localScale.x / 10f;


        float startTime = Time.time;
        while (Time.time < startTime + totalTime) {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            this.transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);
            yield return null;
        }

        transform.localScale = new Vector3(endScale, endScale, endScale);

        // Frees one active slot and one remaining target, and releases the lane this target
        // occupied.
        Level02Control.control.activeTargets -= 1;
        Level02Control.control.totalTargetsRemaining -= 1;
        Level02Control.control.navLanes[this.targetLane].laneInUse -= 1;

        Destroy(this.gameObject);
    }
}
