/*
 * Runs a target that first shows a starting model and replays a chosen animation, optionally on a
 * repeat delay. On its first contact with "RoomObject" or "Floor" it switches to the "PomohMain"
 * child model and starts NavMesh patrol through its waypoints, which come from the inspector or
 * AddWaypointSet. A launcher hit scores through GameControl.control, flings the body with physics,
 * spawns particles, and after 2 seconds shrinks and destroys it. availableTargets is raised in
 * Start and lowered when the object is removed. An optional life limit and a look-at target can
 * apply as well.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MoveToAlt10 : MonoBehaviour
{
    /// <summary>
    /// PlayRepeat plays this state, and restarts it every AnimationRepeatDelay seconds when
    /// AnimationRepeat is set.
    /// </summary>
    public string AnimationName;
    public bool AnimationRepeat;
    public float AnimationRepeatDelay;
    /// <summary>
    /// myAnimation is read from this child. Landing replaces it with "PomohMain".
    /// </summary>
    public GameObject currentModel;
    public Transform[] points;
    private int destPoint = 0;

    private NavMeshAgent agent;
    public bool runonce;
    /// <summary>
    /// pomohActive is set on landing and pomohHit on a launcher hit. pomohDead ensures the shrink
    /// runs at most once.
    /// </summary>
    public bool pomohActive;
    public bool pomohHit;
    public bool pomohDead;

    private float elapsedTime;

    private Rigidbody rb;
    private CharacterController cc;
    private Animator myAnimation;
    public AudioClip[] soundHit;
    public AudioClip[] soundLand;
    private AudioSource aSource;

    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;

    public GameObject lookAtTarget;

    public bool lifeLimit;
    public float lifeTimer = 120f;
    public float lifeTimerSet = 120f;

    /// <summary>
    /// Applied only to the first model's Animator in Start. The Animator fetched on landing keeps
    /// its own speed.
    /// </summary>
    public float AnimationSpeed = 1f;

    // Start is called before the first frame update
    void Start()
    {
        if (lifeLimit)
        {
            StartCoroutine(LifeLimitCountdown(0.25f));
        }

        GameControl.control.availableTargets++;

        myAnimation = currentModel.GetComponent<Animator>();
        myAnimation.speed = AnimationSpeed;

        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        aSource = GetComponent<AudioSource>();

        StartCoroutine(PlayRepeat(AnimationName, AnimationRepeat, AnimationRepeatDelay));
    }
    private void Update()
    {
        // Patrol runs only with waypoints, with the agent enabled (landing turns it on and a hit
        // turns it off) and before any hit.
        if (points.Length > 0)
        {
            if (agent.isActiveAndEnabled)
            {
                if (pomohHit == false)
                {
                    // Choose the next destination point when the agent gets
                    // close to the current one.
                    if (!agent.pathPending && agent.remainingDistance < 2.0f)
                        GotoNextPoint();
                }
            }
        }
    }
    /// <summary>
    /// LookAt sets the rotation on every physics step, so while a target is assigned it overrides
    /// the facing the agent would give.
    /// </summary>
    void FixedUpdate()
    {
        if (lookAtTarget)
        {
            transform.LookAt(lookAtTarget.transform);
        }
    }

    /// <summary>
    /// Each run starts a fresh copy after the delay, so with repeat set the chain keeps going until
    /// the object is destroyed.
    /// </summary>
    IEnumerator PlayRepeat(string AnimationName, bool repeat, float time)
    {
        myAnimation.Play("Idle");
        myAnimation.Play(AnimationName);

        yield return new WaitForSeconds(time);
        if (repeat)
            StartCoroutine(PlayRepeat(AnimationName, repeat, time));
    }
    /// <summary>
    /// Same rule as elsewhere: the nearest point whose height differs by more than -5 and less than
    /// 2, or index 0 when none qualifies.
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
    /// destPoint starts at 0, and each call sends the agent to the current index before stepping to
    /// the next one, wrapping after the last.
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
    void AddWaypoints()
    {
        points = new Transform[2];

        points[0] = GameObject.Find("WPA1").transform;
        points[1] = GameObject.Find("WPA2").transform;
    }

    /// <summary>
    /// There are two phases: a one-time landing that starts the patrol, then a single launcher hit.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        // the pomoh is on the shelf.. detect it hitting the floor then remove the "shelf"
        // animation from the array and assign a new animation to it.
        if (pomohActive == false && pomohHit == false)
        {
            // The first contact with room geometry or the floor counts as landing. It happens only
            // once, since pomohActive then stays true, and never after a hit.
            if (collision.gameObject.CompareTag("RoomObject") || collision.gameObject.CompareTag("Floor"))
            {
                Debug.Log("Here is Pomoh(" + this.gameObject.name + ")");
                // The Animator is fetched again because the old one belongs to the model that was
                // just deactivated.
                currentModel.SetActive(false);
                currentModel = transform.Find("PomohMain").gameObject;
                currentModel.SetActive(true);
                myAnimation = currentModel.GetComponent<Animator>();
                myAnimation.Play("Run");

                pomohActive = true;

                // Kinematic so physics does not fight the agent, which together with the
                // controller now moves the body.
                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
                // The int Random.Range excludes its upper bound, so any clip can play. The array
                // needs at least one entry.
                aSource.PlayOneShot(soundLand[Random.Range(0, soundLand.Length)]);
                return;
            }
        }

        // A launcher hit can land even before the target has landed, because the landing branch
        // returns only for room or floor contacts.
        if (collision.gameObject.CompareTag("LauncherObject") && pomohHit == false)
        {
            pomohHit = true;

            // Returns the body to physics and freezes the animation pose at speed 0. The force is
            // applied in world space, upward and along +Z.
            rb.isKinematic = false;
            agent.enabled = false;
            cc.enabled = false;

            aSource.PlayOneShot(soundHit[Random.Range(0, soundHit.Length)]);

            myAnimation.Play("Excited");
            myAnimation.speed = 0f;
            rb.AddForce(0, 2000, 5000);

            GameControl.control.playerHits++;
            GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;

            GameControl.control.increaseScore("tomato_normal", true);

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

            // Waits 2 s, then shrinks over 1 s.
            StartCoroutine(PomohDisappear(2f, 1f));
        }
    }

    /// <summary>
    /// For example, a scale of 2 shrinks to 0.2 over totalTime. The object is then destroyed and
    /// the target count lowered.
    /// </summary>
    IEnumerator PomohDisappear(float time, float totalTime)
    {
        yield return new WaitForSeconds(time);
        if (pomohDead == false)
        {
            pomohDead = true;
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
            GameControl.control.availableTargets--;
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// Copies the direct children in hierarchy order, which becomes the patrol order. A set with no
    /// children leaves points unchanged.
    /// </summary>
    public void AddWaypointSet(GameObject waypointSet)
    {
        if (waypointSet.transform.childCount > 0)
        {
            points = new Transform[waypointSet.transform.childCount];

            for (int i = 0; i < waypointSet.transform.childCount; i++)
            {
                points[i] = waypointSet.transform.GetChild(i);
            }
        }
    }
    /// <summary>
    /// On expiry the object is destroyed without the shrink, particles or score.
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
                    GameControl.control.availableTargets--;
                    Destroy(transform.gameObject);
                }
            }

            yield return new WaitForSeconds(checkFrequency);
        }

        yield return null;
    }
}
