/*
 * Runs a target that hops straight up and down from the position it had at Start, in a repeating
 * two-hop cycle driven by setting its position directly. On first contact with room or floor it
 * switches to the "PomohMain" model and enables the NavMesh agent. finalStage stops the hopping,
 * puts the body back on the ground and lets it patrol. A launcher hit stops the hops, scores,
 * flings the body, tells messageTarget through SendMessage, then shrinks and destroys it. With
 * reachedEndDestory set, the patrol also ends the object once it wraps back to the first waypoint.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MoveToAlt12 : MonoBehaviour
{
    public string AnimationName;
    public bool AnimationRepeat;
    public float AnimationRepeatDelay;
    public GameObject currentModel;
    public Transform[] points;
    private int destPoint = 0;

    private NavMeshAgent agent;
    public bool runonce;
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

    public float AnimationSpeed = 1f;

    /// <summary>
    /// The running hop instance is kept so StopCoroutine can halt exactly it on a hit or in
    /// finalStage.
    /// </summary>
    private IEnumerator jumpCoroutine;
    public GameObject messageTarget;
    /// <summary>
    /// When true, GotoNextPoint removes the object as the patrol wraps to index 0.
    /// </summary>
    public bool reachedEndDestory;

    /// <summary>
    /// Captured in Start. It is the base of both hop targets and the spot finalStage snaps back to.
    /// </summary>
    public Vector3 groundPosition;

    /// <summary>
    /// Heights are added to groundPosition. jumpSpeed is the rise time in seconds, the hang values
    /// are the seconds before gravity returns, and jumpFrequency is the pause between cycles.
    /// </summary>
    public float jumpHeight = 20f;
    public float jumpHeight2 = 15f;
    public float jumpSpeed = 1f;
    public float jumpHang = 1f;
    public float jumpHang2 = 1f;
    public float jumpFrequency = 5f;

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

        groundPosition = transform.position;

        myAnimation.Play(AnimationName);

        // repeat is true, so hopping continues until the coroutine is stopped.
        jumpCoroutine = StandingHighJump(jumpHeight, jumpHeight2, jumpSpeed, jumpHang, jumpHang2, true, jumpFrequency);
        StartCoroutine(jumpCoroutine);
    }
    private void Update()
    {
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
    void FixedUpdate()
    {
        if (lookAtTarget)
        {
            transform.LookAt(lookAtTarget.transform);
        }
    }

    IEnumerator PlayRepeat(string AnimationName, bool repeat, float time)
    {
        myAnimation.Play("Idle");
        myAnimation.Play(AnimationName);

        yield return new WaitForSeconds(time);
        if (repeat)
            StartCoroutine(PlayRepeat(AnimationName, repeat, time));
    }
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

        // Removal happens as soon as the last point is assigned, not on arrival. With 3 points,
        // assigning points[2] wraps destPoint to 0 and the object is destroyed. With a single
        // point, it goes on the first call.
        if (reachedEndDestory == true)
        {
            if (destPoint == 0)
            {
                GameControl.control.availableTargets--;
                Destroy(this.gameObject);
            }
        }
    }
    void AddWaypoints()
    {
        points = new Transform[2];

        points[0] = GameObject.Find("WPA1").transform;
        points[1] = GameObject.Find("WPA2").transform;
    }
    /// <summary>
    /// The landing check here does not test pomohHit, so a first floor contact after a hit still
    /// swaps the model and turns the agent back on.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        // the pomoh is on the shelf.. detect it hitting the floor then remove the "shelf"
        // animation from the array and assign a new animation to it.
        if (pomohActive == false)
        {
            if (collision.gameObject.CompareTag("RoomObject") || collision.gameObject.CompareTag("Floor"))
            {
                Debug.Log("Here is Pomoh(" + this.gameObject.name + ")");
                currentModel.SetActive(false);
                currentModel = transform.Find("PomohMain").gameObject;
                currentModel.SetActive(true);
                myAnimation = currentModel.GetComponent<Animator>();

                myAnimation.Play("Run");

                pomohActive = true;

                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
                aSource.PlayOneShot(soundLand[Random.Range(0, soundLand.Length)]);
                return;
            }
        }
        if (collision.gameObject.CompareTag("LauncherObject") && pomohHit == false)
        {
            // Stops the hops first so they no longer set the position or gravity over the physics
            // response.
            StopCoroutine(jumpCoroutine);

            pomohHit = true;

            // Clears every constraint, including freezeRotation, so the body can tumble. Gravity
            // is re-enabled because a hop turns it off while rising.
            rb.constraints = RigidbodyConstraints.None;
            rb.isKinematic = false;
            agent.enabled = false;
            cc.enabled = false;

            rb.useGravity = true;

            aSource.PlayOneShot(soundHit[Random.Range(0, soundHit.Length)]);

            myAnimation.Play("Excited");
            myAnimation.speed = 0f;
            rb.AddForce(-3000, 3000, 10000);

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

            StartCoroutine(PomohDisappear(2f, 1f));

            // SendMessage by default logs an error if no component on messageTarget has a
            // messagePomohHit method.
            if (messageTarget)
            {
                messageTarget.SendMessage("messagePomohHit", true);
            }
        }
    }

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


    /// <summary>
    /// Each cycle turns gravity off, rises from the ground to the first height over jumpSpeed
    /// seconds, hangs, then falls under gravity for 1 s. It then rises again to the second height,
    /// hangs, falls, and waits timeFrequency. With the defaults that makes a cycle of roughly 1 + 1
    /// + 1 + 1 + 1 + 5 = 10 seconds.
    /// </summary>
    IEnumerator StandingHighJump(float jumpHeight, float jumpHeight2, float jumpSpeed,
        float jumpHang, float jumpHang2, bool repeat = false, float timeFrequency = 10f)
    {
        // These are turned off once on entry, and the loop keeps moving the body even if landing
        // turns them back on.
        agent.enabled = false;
        cc.enabled = false;
        rb.isKinematic = false;

        float totalTime = jumpSpeed;
        float step = 0;

        float startTime = Time.time;
        Vector3 startPosition = groundPosition;

        // The hop heights are above groundPosition. With a ground y of 2 and jumpHeight 20, the
        // target y is 22.
        Vector3 targetPosition = groundPosition + new Vector3(0f,
            jumpHeight, 0f);
        Vector3 targetPosition2 = groundPosition + new Vector3(0f,
            jumpHeight2, 0f);

        while (repeat)
        {
            startTime = Time.time;

            rb.useGravity = false;
            myAnimation.speed = 0.7f;

            while (Time.time < startTime + totalTime)
            {

                step = (Time.time - startTime) / totalTime;
                // The loop exits before step reaches 1, so the last frame can stop just short of
                // the target height.
                transform.position = Vector3.Lerp(startPosition, targetPosition, step);

                yield return null;
            }

            yield return new WaitForSeconds(jumpHang);
            rb.useGravity = true;

            yield return new WaitForSeconds(1f);

            startTime = Time.time;

            rb.useGravity = false;
            myAnimation.speed = 1f; // jumping now

            while (Time.time < startTime + totalTime)
            {

                step = (Time.time - startTime) / totalTime;
                // The rise starts from groundPosition, not from where the fall ended, so the body
                // snaps back to the ground first.
                transform.position = Vector3.Lerp(startPosition, targetPosition2, step);

                yield return null;
            }

            yield return new WaitForSeconds(jumpHang2);
            rb.useGravity = true;

            yield return new WaitForSeconds(timeFrequency);
        }
    }
    /// <summary>
    /// Hands the target from hopping to NavMesh patrol. It snaps to the ground, makes the body
    /// kinematic so the agent moves it and clears the rotation freeze.
    /// </summary>
    public void finalStage()
    {
        StopCoroutine(jumpCoroutine);

        myAnimation.Play("Run");

        transform.position = groundPosition;
        rb.isKinematic = true;
        agent.enabled = true;
        cc.enabled = true;
        rb.useGravity = true;
        rb.freezeRotation = false;
    }

}
