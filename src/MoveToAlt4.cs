/*
 * Drives one target character through a drop, a waypoint walk and an exit. Start registers it with
 * GameControl. It then falls under physics until it first touches the object named Room_Floor.
 * There it swaps to the walking model and picks one of five seven-point routes, by landing x when
 * isLaunched and at random otherwise. It walks that route with a NavMeshAgent whose speed rises
 * with Level04Control's stage level. A launcher hit knocks it away, and reaching the route's end
 * calls reachedGoal, which updates the Level04 miss display and flings it off. Hit, goal and
 * out-of-bounds exits go through destroyme and PomohDisappear, while endGameAct can destroy it at
 * once.
 */
using UnityEngine;
using UnityEngine.AI;
using System.Collections;
using System.Collections.Generic;
using EZCameraShake;
using UnityEngine.UI;
using TMPro;

public class MoveToAlt4 : MonoBehaviour
{
    private GameObject currentModel;
    public Transform[] points;
    /// <summary>
    /// Index of the waypoint the agent heads for next. ClosestPoint sets it after landing and
    /// GotoNextPoint advances it.
    /// </summary>
    public int destPoint = 0;
    private NavMeshAgent agent;
    /// <summary>
    /// Set by OnCollisionEnter on a launcher hit. Update reacts to it on its next frame with the
    /// knock-back and stops the walk code.
    /// </summary>
    private bool am_i_hit;
	/// <summary>
	/// True from the floor landing on. GotoNextPoint only calls reachedGoal while this is set.
	/// </summary>
	private bool isLive;
    private bool haveReachedGoal;
    private Rigidbody rb;
    private CharacterController cc;
    private CapsuleCollider objCollider;
    private bool onFloor;
    private Animator myanimation;
    private Vector3 startScale;
    public AudioClip[] soundHit;
    public AudioClip[] soundLand;
    private AudioSource source;
    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;
    /// <summary>
    /// Set as soon as removal or end-of-game handling begins. It keeps the knock-back, the bounds
    /// removal and endGameAct from running twice.
    /// </summary>
    private bool runonce;
    /// <summary>
    /// Scale grows toward startScale * targetScale while walking. growthSpeed multiplies Time.time
    /// to give the Lerp factor.
    /// </summary>
    private bool startGrowth = true;
    public float targetScale = 4f;
    private float growthSpeed = 0.005f;
    public bool isLaunched;
    public float startingSpeed = 10;
    /// <summary>
    /// wpr1 and wpr2 bound Random.Range for the route pick when not launched. The int overload
    /// excludes wpr2, so the defaults give 0 to 4.
    /// </summary>
    public int wpr1 = 0;
    public int wpr2 = 5;
    /// <summary>
    /// goalVec and goalRot are set together with the route and used by reachedGoal. goalVec is the
    /// sideways force of the final leap and goalRot its yaw in degrees.
    /// </summary>
    float goalVec;
    float goalRot = 180;

    public float shakeMagnitude = 0.2f;
    public float shakeRoughness = 0.5f;
    public float shakeLength = 0.5f;
	/// <summary>
	/// When set, every hitCounterStep-th player hit spawns hitCounterStepFX above the character.
	/// </summary>
	public bool useHitCounter;
	public GameObject hitCounterStepFX;
	public int hitCounterStep = 10;
	
	
    // Use this for initialization
    void Start()
    {
		// Counted here and decremented in PomohDisappear, so each character counts as one
		// available target until it shrinks away.
		GameControl.control.availableTargets++;
        // The child PomohAlt is the falling model. OnCollisionEnter hides it and shows PomohMain
        // on landing.
        currentModel = transform.Find("PomohAlt").gameObject;
        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();
        objCollider = GetComponent<CapsuleCollider>();
        source = GetComponent<AudioSource>();
        startScale = transform.localScale;
        agent.speed = startingSpeed;


        // With no route assigned in the inspector, the middle route C is loaded. A floor landing
        // replaces it anyway.
        if (points.Length == 0)
        {
            AddWaypoints3();
        }
    }

    /// <summary>
    /// Sets destPoint to the nearest waypoint whose height lies strictly between 7 below and 2
    /// above the character and which is closer than 10000. If none qualify, destPoint stays 0.
    /// Example: a waypoint 5 units higher is skipped however near it is.
    /// </summary>
    void ClosestPoint()
    {
        //find closest waypoint
        float closestDist = 10000;
        int closestPoint = 0;
        bool isAvailable = false;
        for (int p = 0; p < points.Length; p++)
        {
            float d = Vector3.Distance(transform.position, points[p].position);
            float h = points[p].position.y - transform.position.y;
            if (h > -7f && h < 2f)
            {
                isAvailable = true;
            }
            else
            {
                isAvailable = false;
            }
            if (d < closestDist && isAvailable)
            {
                closestDist = d;
                closestPoint = p;
            }
        }
        destPoint = closestPoint;
    }
    /// <summary>
    /// Sends the agent to points[destPoint] and advances the index. When the index is already the
    /// last one, it calls reachedGoal instead. With seven points, after heading to index 5
    /// destPoint is 6, so the next arrival ends the walk rather than moving to index 6.
    /// </summary>
    void GotoNextPoint()
    {
        // Returns if no points have been set up
        if (points.Length == 0)
            return;

        if (destPoint == points.Length - 1)
        {
            // The flags keep a hit, unlanded or already-scored character from counting as a miss.
            if (!am_i_hit && isLive && !haveReachedGoal)
            {
                reachedGoal();
            }			
            return;
        }
        else
        {
            agent.destination = points[destPoint].position;
        }

        // The modulo never wraps here, because the last index returns above.
        destPoint = (destPoint + 1) % points.Length;
    }

    /// <summary>
    /// On game status 2 or 3 this hands over to endGameAct once. Otherwise, after landing, it
    /// either walks (speed, animation, waypoint switching, growth) or performs the one-time
    /// knock-back. Every frame outside game over also runs the play-area check.
    /// </summary>
    void Update()
    {
        if (GameControl.control.gameStatus == 2 || GameControl.control.gameStatus == 3)
        {
            if (!runonce)
                endGameAct();
        }
        else
        {
            if (onFloor)
            {
                if (!am_i_hit)
                {
                    // Speed is startingSpeed * (1 + level * multiplier) + offset, capped at 40.
                    // Example: 10, level 2, multiplier 0.1, offset 0 gives 12. That falls in the
                    // under-13 band below: Walk at 1.25 playback speed.
                    float tempSpeed = startingSpeed + startingSpeed * Level04Control.control.currentStageLevel * Level04Control.control.stageLevelMultiplier + Level04Control.control.pomohSpeedOffset;
                    if (tempSpeed > 40)
                    {
                        tempSpeed = 40;
                    }
                    agent.speed = tempSpeed;
                    float stoppingDistance = 2;
                    // Choose the next destination point when the agent gets
                    // close to the current one.
                    if (agent.enabled)
                    {					
                        // Bands choose the clip and playback speed from agent speed and widen the
                        // arrival radius from 2 to 5 as speed rises. Faster agents therefore
                        // switch waypoint sooner. From 34 up the values equal the 30-to-34 band.
                        if (agent.speed < 10)
                        {
                            stoppingDistance = 2;
                            myanimation.speed = 1;
                            myanimation.Play("Walk");
                        }
                        else if (agent.speed < 13)
                        {
                            stoppingDistance = 2;
                            myanimation.speed = 1.25f;
                            myanimation.Play("Walk");
                        }
                        else if (agent.speed < 16)
                        {
                            stoppingDistance = 2;
                            myanimation.speed = 1.5f;
                            myanimation.Play("Walk");
                        }
                        else if (agent.speed < 18)
                        {
                            stoppingDistance = 3;
                            myanimation.speed = 1.0f;
                            myanimation.Play("Run");
                        }
                        else if (agent.speed < 22)
                        {
                            stoppingDistance = 3;
                            myanimation.speed = 1.2f;
                            myanimation.Play("Run");
                        }
                        else if (agent.speed < 26)
                        {
                            stoppingDistance = 4;
                            myanimation.speed = 1.4f;
                            myanimation.Play("Run");
                        }
                        else if (agent.speed < 30)
                        {
                            stoppingDistance = 4;
                            myanimation.speed = 1.6f;
                            myanimation.Play("Run");
                        }
                        else if (agent.speed < 34)
                        {
                            stoppingDistance = 5;
                            myanimation.speed = 1.6f;
                            myanimation.Play("Run");
                        }
                        else
                        {
                            stoppingDistance = 5;
                            myanimation.speed = 1.6f;
                            myanimation.Play("Run");
                        }

                        // pathPending is checked first because remainingDistance is not meaningful
                        // while a new path is still being computed.
                        if (!agent.pathPending && agent.remainingDistance < stoppingDistance)
                        {
                            GotoNextPoint();
                        }
                    }
                    

                    if (startGrowth)
                    {
                        // The Lerp factor is Time.time * 0.005, so the step per frame depends on
                        // time since the game started, not since landing. Once height passes 95%
                        // of the target, the scale snaps to the exact target and growth stops.
                        transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * growthSpeed);
                        if (transform.localScale.y > (startScale.y * targetScale) * 0.95)
                        {
                            startGrowth = false;
                            transform.localScale = new Vector3(startScale.x * targetScale, startScale.y * targetScale, startScale.z * targetScale);
                        }
                    }
                }
                else if (am_i_hit && runonce == false)
                {
                    // Random.Range(0, 11) yields 0 to 10. Values 5 to 10 (6 of 11) take the
                    // stronger launch and a 3.5 s wait; 0 to 4 take the weaker one and 2.5 s.
                    int randHitter = UnityEngine.Random.Range(0, 11);
                    if (randHitter > 4)
                    {
                        // Physics takes over from navigation: a non-kinematic body with agent and
                        // controller off, so the torque and force below move it.
                        rb.isKinematic = false;
                        agent.enabled = false;
                        cc.enabled = false;
                        // Setting runonce makes this branch run once, even though am_i_hit stays
                        // true.
                        runonce = true;
                        source.clip = soundHit[UnityEngine.Random.Range(0, soundHit.Length)];
                        source.Play();
                        rb.AddTorque(transform.right * -2000);
                        rb.AddForce(0, 3000, 5000);
                        StartCoroutine(destroyme(3.5f));
                    }
                    else
                    {
                        rb.isKinematic = false;
                        agent.enabled = false;
                        cc.enabled = false;
                        runonce = true;
                        source.clip = soundHit[UnityEngine.Random.Range(0, soundHit.Length)];
                        source.Play();
                        rb.AddTorque(transform.right * -2000);
                        rb.AddForce(0, 2000, 4000);
                        StartCoroutine(destroyme(2.5f));
                    }
                }
            }

            // Play area box: x within ±60, y within -10 to 100, z within -80 to 90. Hit characters,
            // and any whose removal has begun (runonce), are skipped: theirs is already scheduled.
            if ((rb.position.z > 90) ||
                 (rb.position.z < -80) ||
                 (rb.position.y > 100) ||
                 (rb.position.y < -10) ||
                 (rb.position.x > 60) ||
                 (rb.position.x < -60))
            {
                if (!am_i_hit && !runonce)
                {
                    StartCoroutine(destroyme(0));
                }
            }
        }
    }

    /// <summary>
    /// Before landing, only contact with the object named Room_Floor counts and every other contact
    /// is ignored. After landing, only launcher hits act.
    /// </summary>
    void OnCollisionEnter(Collision collision)
    {
        if (!onFloor)
        {
            if (collision.gameObject.name == "Room_Floor")
            {
                source.clip = soundLand[UnityEngine.Random.Range(0, soundLand.Length)];
                source.Play();
                // Swaps in PomohMain and takes its Animator. myanimation is null until here, and
                // Update's walk code only runs once onFloor is set.
                currentModel.SetActive(false);
                currentModel = transform.Find("PomohMain").gameObject;
                currentModel.SetActive(true);
                myanimation = currentModel.GetComponent<Animator>();
                onFloor = true;
                // A kinematic body plus enabled agent and controller hands movement to navigation.
                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
				isLive = true;
                //check for where target lands
                if (isLaunched)
                {
                    // Route by contact x: below -15 is A, -15 to under -5 is B, -5 to 5 is C,
                    // above 5 to 15 is D, above 15 is E. Example: x = 8 gives route D, yaw 210 and
                    // sideways force -300.
                    if (collision.contacts[0].point.x < -15)
                    {
                        AddWaypoints1();
                        goalRot = 120;
                        goalVec = 800;
                    }
                    else
                    {
                        if ((collision.contacts[0].point.x >= -15) && (collision.contacts[0].point.x < -5))
                        {
                            AddWaypoints2();
                            goalRot = 150;
                            goalVec = 300;
                        }
                        else if ((collision.contacts[0].point.x >= -5) && (collision.contacts[0].point.x <= 5))
                        {
                            AddWaypoints3();
                            goalRot = 180;
                            goalVec = 0;
                        }
                        else if ((collision.contacts[0].point.x > 5) && (collision.contacts[0].point.x <= 15))
                        {
                            AddWaypoints4();
                            goalRot = 210;
                            goalVec = -300;
                        }
                        else if (collision.contacts[0].point.x > 15)
                        {
                            AddWaypoints5();
                            goalRot = 240;
                            goalVec = -800;
                        }
                    }
                }
                else
                {
                    // A value outside 0 to 4 matches no case and leaves points unchanged.
                    switch (Random.Range(wpr1, wpr2))
                    {
                        case 0:
                            AddWaypoints1();
                            goalRot = 120;
                            goalVec = 500;
                            break;
                        case 1:
                            AddWaypoints2();
                            goalRot = 150;
                            goalVec = 200;
                            break;
                        case 2:
                            AddWaypoints3();
                            goalRot = 180;
                            goalVec = 0;
                            break;
                        case 3:
                            AddWaypoints4();
                            goalRot = 210;
                            goalVec = -200;
                            break;
                        case 4:
                            AddWaypoints5();
                            goalRot = 240;
                            goalVec = -500;
                            break;
                    }
                }
                // Order matters: ClosestPoint picks the start index on the new route, then
                // GotoNextPoint sends the agent there.
                ClosestPoint();
                GotoNextPoint();
            }
        }
        else
        {
            // Only the first launcher hit counts, because am_i_hit blocks repeats.
            if (collision.gameObject.CompareTag("LauncherObject") && !am_i_hit)
            {
                myanimation.Play("Excited");
                am_i_hit = true;
				GameControl.control.playerHits++;
				GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;
				GameControl.control.increaseScore("tomato_normal", true);
				
				// playerHits is the global count, so this fires on every hitCounterStep-th hit
				// across all targets. With step 10, hits 10, 20 and 30 spawn the effect 10 units
				// above this character.
				if (useHitCounter && (GameControl.control.playerHits % hitCounterStep) == 0)
				{
					Vector3 pos = transform.position + new Vector3(0f, 10f, 0f);
					Quaternion rot = Quaternion.identity;
					Instantiate(hitCounterStepFX, pos, rot);
				}

                // The splash is aligned to the first contact normal and removed after 1.5 s.
                // hitParticleFX1 stays on and shrinks with the body in PomohDisappear.
                ContactPoint contact = collision.contacts[0];
                Quaternion rotation = Quaternion.FromToRotation(Vector3.up, contact.normal);
                Vector3 position = contact.point;
                GameObject hitClone = Instantiate(hitParticleFX2, position, rotation);
                Destroy(hitClone, 1.5f);
                hitParticleFX1.SetActive(true);
            }

            if (collision.gameObject.CompareTag("Tom") && !am_i_hit)
            {
            }
        }
    }

    /// <summary>
    /// Each AddWaypointsN builds a seven-point route from scene objects looked up by name, with the
    /// letter A to E choosing the route. GameObject.Find only returns active objects, and a missing
    /// one makes .transform throw.
    /// </summary>
    void AddWaypoints1()
    {
        points = new Transform[7];
        points[0] = GameObject.Find("WPA1").transform;
        points[1] = GameObject.Find("WPA2").transform;
        points[2] = GameObject.Find("WPA2a").transform;
        points[3] = GameObject.Find("WPA3").transform;
        points[4] = GameObject.Find("WPA4").transform;
        points[5] = GameObject.Find("WPA5").transform;
        points[6] = GameObject.Find("WPA6").transform;
    }
    void AddWaypoints2()
    {
        points = new Transform[7];
        points[0] = GameObject.Find("WPB1").transform;
        points[1] = GameObject.Find("WPB2").transform;
        points[2] = GameObject.Find("WPB2a").transform;
        points[3] = GameObject.Find("WPB3").transform;
        points[4] = GameObject.Find("WPB4").transform;
        points[5] = GameObject.Find("WPB5").transform;
        points[6] = GameObject.Find("WPB6").transform;
    }
    void AddWaypoints3()
    {
        points = new Transform[7];
        points[0] = GameObject.Find("WPC1").transform;
        points[1] = GameObject.Find("WPC2").transform;
        points[2] = GameObject.Find("WPC2a").transform;
        points[3] = GameObject.Find("WPC3").transform;
        points[4] = GameObject.Find("WPC4").transform;
        points[5] = GameObject.Find("WPC5").transform;
        points[6] = GameObject.Find("WPC6").transform;
    }
    void AddWaypoints4()
    {
        points = new Transform[7];
        points[0] = GameObject.Find("WPD1").transform;
        points[1] = GameObject.Find("WPD2").transform;
        points[2] = GameObject.Find("WPD2a").transform;
        points[3] = GameObject.Find("WPD3").transform;
        points[4] = GameObject.Find("WPD4").transform;
        points[5] = GameObject.Find("WPD5").transform;
        points[6] = GameObject.Find("WPD6").transform;
    }
    void AddWaypoints5()
    {
        points = new Transform[7];
        points[0] = GameObject.Find("WPE1").transform;
        points[1] = GameObject.Find("WPE2").transform;
        points[2] = GameObject.Find("WPE2a").transform;
        points[3] = GameObject.Find("WPE3").transform;
        points[4] = GameObject.Find("WPE4").transform;
        points[5] = GameObject.Find("WPE5").transform;
        points[6] = GameObject.Find("WPE6").transform;
    }
	
    /// <summary>
    /// Counts a miss, capped at targetReachedUntilOver, and shows how many are left. Example with
    /// an allowance of 12: 9 reached leaves 3, yellow since 3 &lt; 12/3 = 4; 10 reached leaves 2,
    /// red since 2 &lt; 3.
    /// </summary>
    public void reachedGoal()
    {
        haveReachedGoal = true;
        if (Level04Control.control.targetReachedUntilOver > Level04Control.control.targetReachedTheGoal)
        {
            Level04Control.control.targetReachedTheGoal++;
        }
        Level04Control.control.textTargetMissed_TMP.text = Level04Control.control.targetReachedUntilOver - Level04Control.control.targetReachedTheGoal + "";
        if (Level04Control.control.targetReachedUntilOver - Level04Control.control.targetReachedTheGoal < 3)
        {
            Level04Control.control.textTargetMissed_TMP.color = Color.red;
        }
        else if (Level04Control.control.targetReachedUntilOver - Level04Control.control.targetReachedTheGoal < Level04Control.control.targetReachedUntilOver / 3)
        {
            Level04Control.control.textTargetMissed_TMP.color = Color.yellow;
        }

        startShake();
        myanimation.Play("Jump");
        // Only the first five misses light a healthPomoh entry, at indices 0 to 4.
        if (Level04Control.control.targetReachedTheGoal < 6)
        {
            Level04Control.control.healthPomoh[Level04Control.control.targetReachedTheGoal-1].enabled = true;
        }
        // Hands motion back to physics and also turns the capsule collider off.
        rb.isKinematic = false;
        agent.enabled = false;
        cc.enabled = false;
        objCollider.enabled = false;
        // The upward force ceiling is 600 plus 100 per stage level, capped at 1500 from level 9.
        // Example: level 3 gives 900, so the upward force is drawn between 400 and 900.
        float maxUpForce = 600f + 1000 * Level04Control.control.currentStageLevel * 0.1f;
        if (maxUpForce > 1500)
        {
            maxUpForce = 1500;
        }
        Vector3 forceDir = new Vector3(goalVec + UnityEngine.Random.Range(-50, 50), UnityEngine.Random.Range(400, maxUpForce), Random.Range(-300, -400));
        // The body faces goalRot before the push. The sideways push is goalVec with up to 50 of
        // jitter either way.
        transform.rotation = Quaternion.Euler(0, goalRot, 0);
        rb.AddForce(forceDir);
        StartCoroutine(destroyme(1f));
    }

    public void startShake()
    {
        CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);
    }
    /// <summary>
    /// runonce is set before the first yield, so it holds from the frame the coroutine starts.
    /// After the delay the shrink-out begins.
    /// </summary>
    private IEnumerator destroyme(float time)
    {
        runonce = true;
        yield return new WaitForSeconds(time);
        StartCoroutine(PomohDisappear(0.6f));
    }

    /// <summary>
    /// A body still under physics (falling, hit or leaping) is destroyed at once. A walking one is
    /// frozen and plays Excited at 0.8 speed.
    /// </summary>
    void endGameAct()
    {
        runonce = true;
        if (rb.isKinematic == false)
        {
            Destroy(gameObject);
        }
        else
        {
            rb.isKinematic = true;
            agent.enabled = false;
            cc.enabled = false;
            myanimation.speed = 0.8f;
            myanimation.Play("Excited");
        }
    }

    /// <summary>
    /// Shrinks the body linearly from its current scale to a tenth over totalTime. The effect's
    /// Lerp restarts from its own current scale each frame, so it shrinks faster than linearly. It
    /// then snaps to the end scale, releases the availableTargets count taken in Start and destroys
    /// the object. Only growth read startScale before it is overwritten here.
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
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);

            yield return null;
        }
        transform.localScale = new Vector3(endScale, endScale, endScale);
        GameControl.control.availableTargets--;
        Destroy(gameObject);
    }
}
