/*
 * Runs a timed target on a Level05 lane. Start gives it a 15-second life and sends its
 * NavMeshAgent to points[2]. Each frame it is removed when the life runs out or when it comes
 * within 3 units of its destination, which Update keeps resetting to the last waypoint. A launcher
 * hit makes the next Update count a Level05 hit and launch it. Removal frees its lane slot after
 * 0.1 s, then shrinks it and lowers the level's active and remaining counts.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;

public class MoveToAlt5 : MonoBehaviour
{
    public GameObject pomohObj;
    private Animator pomohAnim;
    public int targetID;
    public int targetLane;
    public int targetDirection;
    public float agentSpeed;
    /// <summary>
    /// lifeTimer holds the seconds left, and lifeTimerSet the Time.time deadline it counts down to.
    /// </summary>
    public float lifeTimer = 10f;
    public float lifeTimerSet = 10f;
    public int destPoint = 2;
    public Transform[] points;
    private NavMeshAgent agent;
    private bool am_i_hit;
	
    private Rigidbody rb;
    private CharacterController cc;
    public AudioClip[] soundHit;
    private AudioSource source;
    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;
    private bool runonce;

    void Start()
    {
        // Deadline is 15 s after spawn. lifeTimer is recomputed from it every frame.
        lifeTimerSet = Time.time + 15;
        lifeTimer = lifeTimerSet - Time.time;
        pomohAnim = pomohObj.GetComponent<Animator>();
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        source = GetComponent<AudioSource>();

        if (points.Length == 0)
        {
            AddWaypoints();
        }
        agent.speed = agentSpeed;
        // Index 2 is the last point of the default three-point route. Speed 11 or more plays Run,
        // otherwise Walk.
        agent.destination = points[2].position;
        if (agent.speed >= 11)
        {
            pomohAnim.Play("Run");
        }
        else
        {
            pomohAnim.Play("Walk");
        }
    }

    /// <summary>
    /// Each advance also moves the deadline to 20 s from now.
    /// </summary>
    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        agent.destination = points[destPoint].position;
        destPoint = (destPoint + 1) % points.Length;
        lifeTimerSet = Time.time + 20;
    }

    void Update()
    {
        // runonce stops all of this once destroyme has started. The hit branch therefore runs in
        // one frame and targetHit rises once per character.
        if (!runonce)
        {
            if (!am_i_hit)
            {
                lifeTimer = lifeTimerSet - Time.time;
                if (lifeTimer <= 0)
                {
                    StartCoroutine(destroyme(0));
                }
                else if (!agent.pathPending && agent.remainingDistance < 3)
                {
                    StartCoroutine(destroyme(0));
                }
                else {
                    agent.destination = points[points.Length - 1].position;
                }

              
            }
            else if (am_i_hit)
            {
                Level05Control.control.targetHit++;
                // Values 5 to 10 (6 of 11) get the stronger push. Both outcomes wait 1.5 s.
                int randHitter = UnityEngine.Random.Range(0, 11);
                if (randHitter > 4)
                {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    source.clip = soundHit[UnityEngine.Random.Range(0, soundHit.Length)];
                    source.Play();
                    rb.AddForce(0, 3000, 5000);
                    StartCoroutine(destroyme(1.5f));
                }
                else
                {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    source.clip = soundHit[UnityEngine.Random.Range(0, soundHit.Length)];
                    source.Play();
                    rb.AddForce(0, 2000, 4000);
                    StartCoroutine(destroyme(1.5f));
                }
            }
        }
    }

    void OnCollisionEnter(Collision collision)
    {
        // Only the first launcher hit counts. The knock-back itself happens in the next Update.
        if (collision.gameObject.CompareTag("LauncherObject") && !am_i_hit)
        {
            pomohAnim.Play("Excited");
            am_i_hit = true;
			GameControl.control.playerHits++;
			GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;
			GameControl.control.increaseScore("tomato_normal", true);

            ContactPoint contact = collision.contacts[0];
            Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 position = contact.point;
            GameObject hitClone = Instantiate(hitParticleFX2, position, rotation);
            Destroy(hitClone, 1.5f);
            hitParticleFX1.SetActive(true);
        }
    }

    /// <summary>
    /// Default route from three scene objects found by name; each must exist and be active.
    /// </summary>
    void AddWaypoints()
    {
        points = new Transform[3];
        points[0] = GameObject.Find("WP1B").transform;
        points[1] = GameObject.Find("WP1D").transform;
        points[2] = GameObject.Find("WP1F").transform;
    }

    /// <summary>
    /// runonce is set before the first yield. The targetLane slot in navLanes is released 0.1 s in,
    /// and the shrink starts after a further time seconds.
    /// </summary>
    private IEnumerator destroyme(float time)
    {
        runonce = true;
        yield return new WaitForSeconds(0.1f);
        Level05Control.control.navLanes[targetLane].laneInUse--;
        yield return new WaitForSeconds(time);
        StartCoroutine(PomohDisappear(0.6f));
    }

    /// <summary>
    /// Same shrink as in MoveToAlt4, but it ends by decrementing Level05's activeTargets and
    /// totalTargetsRemaining before destroying the object.
    /// </summary>
    IEnumerator PomohDisappear(float totalTime)
    {
        Vector3 startScale = transform.localScale;
        float endScale = startScale.x / 10;
        float fxEndScale = hitParticleFX1.transform.localScale.x / 10;
        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);

            yield return null;
        }
        transform.localScale = new Vector3(endScale, endScale, endScale);
        Level05Control.control.activeTargets--;
        Level05Control.control.totalTargetsRemaining--;
        Destroy(gameObject);
    }
}
