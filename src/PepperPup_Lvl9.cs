using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using TMPro;
using EZCameraShake;
using UnityEngine.AI;


/// <summary>
/// Enemy pup that patrols waypoints with a NavMeshAgent. The first launcher hit angers it and may
/// throw it onto a new lane. The second hit knocks it out and scores. It expects an Animator,
/// AudioSource, NavMeshAgent, Rigidbody and CharacterController on the same object.
/// </summary>
public class PepperPup_Lvl9 : MonoBehaviour
{
    public bool lifeLimit;

    public GameObject TargetContainer;

    public GameObject ppMesh;
    Renderer rend; // actual skins on pepper pup
    public Material skinA;
    public Material skinB;
    Animator anim;
    AudioSource aSource;
    public AudioClip[] soundLand;
    public AudioClip[] soundHit;
    public AudioClip[] soundBark;
    public AudioClip[] soundCry;

    public Transform[] points;
    public int destPoint = 0;
    private NavMeshAgent agent;
    Rigidbody rb;
    CharacterController cc;

    public int targetID = 0;
    public int targetLane = 0;
    public int targetDirection = 0; // right is one, left is -1
    public float lifeTimer = 10f;
    public float lifeTimerSet = 10f;

    public float agentSpeed = 10f; 

    // PepperPup Settings
    public float skinA_blend = 0.1f; //Pepperpups start color
    public float skinB_blend = 0.85f; //Pepperpups when angry
    public float timeChange = 2f; // how long to get angry
    public int hitCounter = 0;
    public float angrySpeedMultiplier = 1.2f; //how fast pepperpups are after being hit with the sandwich
    public bool barkOnActive = true;
    public bool am_i_hit = false;
    public bool invulnerable = false; //checks whether or not pepperpups are invulnerable
    public float invulerableTime = 3f; // how long pepperpups are invulnerable after the sandwich is thrown at them

    public bool runonce = false;

    public bool haveReachedGoal = false;

    //Control Settings for Pepperpup
    public bool jumpToNewLane = true;

    //Launch Projectile
    public Transform Projectile;
    public Transform ProjectileStart;
    public Vector3 targetCoordinates;
    public float artificalGravity = 10f;
    private float launchAngle = 60f;

    // Display Sprite Image on Pepperpup
    public GameObject onHitIdeogram;

    // Impact ParticleFX for Pepperpup
    public GameObject hitParticleFX1; //This one follows her around
    public GameObject hitParticleFX2; //This one stays at the point of contact
    public GameObject trailSmokeFX;


    // Find New Lane and Jump
    public bool isActive = false; //Was he active when he was instatiated
    public bool foundNewLane = false; // Checks to see if we found a lane yet
    public bool inReservedLane = false; // Checks to see if he is in a reserved lane
    PepperPup_Lvl5 scriptA; //Used to Reserve Lane
    MoveToAlt5 scriptB; //Used to reserve 


    // Start is called before the first frame update
    void Start()
    {
        // Converts the inspector duration into an absolute deadline in Time.time seconds, so
        // lifeTimer becomes the seconds left. Example: Start at Time.time 4 with 10 gives
        // lifeTimerSet 14 and lifeTimer 10.
        lifeTimerSet = Time.time + lifeTimerSet;
        lifeTimer = lifeTimerSet - Time.time;
        rend = ppMesh.GetComponent<Renderer>();
        anim = GetComponent<Animator>();
        aSource = GetComponent<AudioSource>();

        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc = GetComponent<CharacterController>();

        Projectile = this.transform;

        // Only an empty inspector list gets the scene waypoints found by name.
        if (points.Length == 0)
        {
            AddWaypoints();
        }

        agent.speed = agentSpeed;

        // destPoint is still 0, so the first GotoNextPoint call aims at points[0] again before
        // advancing.
        agent.destination = points[0].position;
        anim.Play("Running");

        if (barkOnActive)
        {
            aSource.PlayOneShot(soundLand[Random.Range(0, soundLand.Length)]);
        }

        // Counted once per pup here, and ppOutofGame or destroyme takes it back off.
        GameControl.control.availableTargets++;
    }

    // Update is called once per frame
    void Update()
    {
        // Patrol and lifetime checks stop once the pup is knocked out or queued for destruction.
        if ((!am_i_hit) && (!runonce))
        {
            if (points.Length > 0)
            {
                // Recomputed from lifeTimerSet every frame, so lifeTimerSet is the deadline that
                // ends the pup.
                lifeTimer = lifeTimerSet - Time.time;

                // With lifeLimit off the pup never expires by time.
                if ((lifeTimer <= 0) && (lifeLimit == true))
                {
                    StartCoroutine(destroyme(0));
                }
                else
                {
                    // Choose the next destination point when the agent gets
                    // close to the current one.
                    if ((agent.isActiveAndEnabled) && (!agent.pathPending) && (agent.remainingDistance < 1f))
                        GotoNextPoint();
                }
            }
        }

    }
    /// <summary>
    /// Advances around the loop with wrap-around. Example: with 6 points, destPoint 5 becomes 0.
    /// </summary>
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

        lifeTimerSet = Time.time + 5;
    }

    private void OnCollisionEnter(Collision collision)
    {

        // The first contact with floor or room geometry hands movement from physics to the agent
        // and character controller. isActive keeps this to one time.
        if ((collision.gameObject.CompareTag("Floor")) || (collision.gameObject.CompareTag("RoomObject")))
        {
            if (isActive == false)
            {
                isActive = true;

                rb.isKinematic = true;
                agent.enabled = true;
                cc.enabled = true;
            }

        }

        // Hits are ignored while knocked out or during the angry sequence. hitCounter 0 means a
        // first hit, and anything higher knocks out.
        if (collision.gameObject.CompareTag("LauncherObject") && (!am_i_hit) && (!invulnerable))
        {
            if (hitCounter < 1)
            {
                lifeTimerSet = Time.time + 10;//Extends the lifetime of this pepperpup when hit
                hitCounter++;
                var contact = collision.contacts[0];
                // Aligns the effect's up axis with the surface normal at the first contact point.
                var rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
                var pos = contact.point;

                var particle = Instantiate(hitParticleFX2, pos, rot);
                Destroy(particle, 1.5f);

                aSource.clip = soundHit[Random.Range(0, soundHit.Length)];
                aSource.Play();

                onHitIdeogram.SetActive(true);
                StartCoroutine(ppGetsAngry(timeChange, skinA, skinB));
            }
            else
            {
                lifeTimerSet = Time.time + 10; //Extends the lifetime of this pepperpup when hit
                hitCounter++;
                // Also stops Update and any further hit handling.
                am_i_hit = true;

                aSource.clip = soundCry[Random.Range(0, soundCry.Length)];
                aSource.Play();

                var contact2 = collision.contacts[0];
                var rot2 = Quaternion.FromToRotation(Vector3.up, contact2.normal);
                var pos2 = contact2.point;

                var particle2 = Instantiate(hitParticleFX2, pos2, rot2);
                Destroy(particle2, 1.5f);

                hitParticleFX1.SetActive(true);
                trailSmokeFX.SetActive(false);
                StartCoroutine(ppOutofGame(1.5f, skinA, skinB));

            }

        }
    }

    /// <summary>
    /// Invulnerable for the whole sequence, cleared only at its end. With jumpToNewLane the agent
    /// is off while SimulateProjectile moves the pup.
    /// </summary>
    IEnumerator ppGetsAngry(float totalTime, Material startSkin, Material endSkin)
    {
        //Makes pepperpups invulnerable
        invulnerable = true;

        //Change Color
        StartCoroutine(PepperPupColorChange(0.0f, 1.0f, startSkin, endSkin, totalTime));

        GameControl.control.playerHitType[1]++;
        GameControl.control.increaseScore("pepper_normal", true);

        // Kept so the slow-down branch can restore speed before the angry multiplier.
        float originalSpeed = agent.speed;

        if (jumpToNewLane)
        {
            // Must run before SimulateProjectile, which reads targetCoordinates and
            // ProjectileStart. The agent is stopped before it is disabled, and the agent and
            // controller stay off so they don't fight the manual translation.
            switchLanes();
            agent.isStopped = true;
            agent.enabled = false;
            cc.enabled = false;

            // Waits until the flight has finished.
            yield return StartCoroutine(SimulateProjectile());
        }
        else
        {
            //Make him stop for a second before continuing on
            agent.speed = 1;
        }

        agent.radius = 0.01f; //this helps so he does not get stuck in others as he goes back into the void
        anim.Play("Bark");

        StartCoroutine(ppBark(0.5f));
        onHitIdeogram.GetComponent<SpriteIdeogram>().runFade(0.5f);

        yield return new WaitForSeconds(1);

        if (jumpToNewLane)
        {
            agent.enabled = true;
            cc.enabled = true;
            // The agent is enabled first, because isStopped needs an active agent.
            agent.isStopped = false;
        }
        else
        {
            yield return new WaitForSeconds(0.25f);
            agent.speed = originalSpeed;
        }

        // After settling down:
        anim.Play("Running");
        trailSmokeFX.SetActive(true);

        // Applied after each angry sequence. Example: speed 10 with 1.2 becomes 12.
        agent.speed = agent.speed * angrySpeedMultiplier;
        agent.acceleration = agent.acceleration * angrySpeedMultiplier;
        agent.angularSpeed = agent.angularSpeed * angrySpeedMultiplier;

        invulnerable = false;

    }
    /// <summary>
    /// Blends the renderer's own material instance (rend.material makes a copy), so other pups
    /// using skinA are not recoloured. With totalTime 0 the loop is skipped and only the final
    /// blend is set.
    /// </summary>
    IEnumerator PepperPupColorChange(float startVar, float endVar, Material startSkin, Material endSkin, float totalTime)
    {
        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float pupLerpValue = Mathf.Lerp(startVar, endVar, (Time.time - startTime) / totalTime);
            rend.material.Lerp(startSkin, endSkin, pupLerpValue);
            yield return null;
        }
        rend.material.Lerp(startSkin, endSkin, skinB_blend); //just to make sure it's done
    }
    /// <summary>
    /// Picks a fresh waypoint set and a destination two points back, clamped to 1..Length-1.
    /// Example with 6 points: destPoint 4 gives 2, and 0 gives -2, clamped to 1.
    /// </summary>
    public void switchLanes()
    {
        // Random.Range with ints excludes the max, so this draws 0..4. Every value but 1 takes the
        // default case.
        AddWaypoints(0, 5);
        destPoint = destPoint - 2;

        ProjectileStart = this.transform;

        if (destPoint >= points.Length)
        {
            destPoint = points.Length - 1;
        }

        if (destPoint < 1)
        {
            destPoint = 1;
        }

        targetCoordinates = points[destPoint].position; ;
    }
    IEnumerator reenableObstacleAvoidance(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        agent.radius = 0.05f;
        agent.obstacleAvoidanceType = UnityEngine.AI.ObstacleAvoidanceType.MedQualityObstacleAvoidance;
    }

    /// <summary>
    /// Uses clip and Play, so it replaces whatever this source was playing. Pitch is reset in case
    /// it was changed.
    /// </summary>
    IEnumerator ppBark(float delayTime)
    {
        yield return new WaitForSeconds(delayTime);
        aSource.pitch = 1;
        aSource.clip = soundBark[Random.Range(0, soundBark.Length)];
        aSource.Play();
    }

    IEnumerator ppCalmsDown(float totalTime, Material skinOrignal, Material skinTarget)
    {
        anim.Play("Calming");
        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float pupLerpValue = Mathf.Lerp(skinB_blend, skinA_blend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(skinOrignal, skinTarget, pupLerpValue);
            yield return null;
        }
        rend.material.Lerp(skinOrignal, skinTarget, skinA_blend); //just to make sure it's done
    }

    /// <summary>
    /// Hands the pup back to physics for the knockback flip. AddForce uses world axes: 2000 up and
    /// 3000 along z. The pup starts shrinking after 2 s, shrinks over 0.5 s and is then destroyed.
    /// </summary>
    IEnumerator ppOutofGame(float totalTime, Material skinOrignal, Material skinTarget)
    {
        //Do cool jump effect - Make him flip backwards so viewer can see his back fur
        agent.isStopped = true;
        rb.isKinematic = false;
        agent.enabled = false;
        cc.enabled = false;
        rb.AddForce(0, 2000, 3000);
        GameControl.control.playerHits++;
        GameControl.control.playerHitType[2]++;
        GameControl.control.increaseScore("pepper_angry", true);

        // Balances the increment in Start, unless destroyme already did.
        if (!runonce) GameControl.control.availableTargets--;

        StartCoroutine(PupDisappear(2.0f, 0.5f));

        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float pupLerpValue = Mathf.Lerp(skinB_blend, skinA_blend, (Time.time - startTime) / totalTime);
            rend.material.Lerp(skinOrignal, skinTarget, pupLerpValue);
            yield return null;
        }
        rend.material.Lerp(skinOrignal, skinTarget, skinA_blend); //just to make sure it's done

    }

    /// <summary>
    /// Random.Range(int, int) never returns rangeMax. GameObject.Find only sees active objects, and
    /// a missing name throws on .transform.
    /// </summary>
    void AddWaypoints(int rangeMin = 0, int rangeMax = 3)
    {

        int levelRandom = UnityEngine.Random.Range(rangeMin, rangeMax);
        points = new Transform[6];



        switch (levelRandom)
        {
            case 1:
                points[0] = GameObject.Find("WPA5").transform;
                points[1] = GameObject.Find("WPA6").transform;

                points[2] = GameObject.Find("WPA1").transform;
                points[3] = GameObject.Find("WPA2").transform;

                points[4] = GameObject.Find("WPA3").transform;
                points[5] = GameObject.Find("WPA4").transform;

                break;

            case 0:
            default:
                points[0] = GameObject.Find("WPA5").transform;
                points[1] = GameObject.Find("WPA6").transform;

                points[2] = GameObject.Find("WPA1").transform;
                points[3] = GameObject.Find("WPA2").transform;

                points[4] = GameObject.Find("WPA3").transform;
                points[5] = GameObject.Find("WPA4").transform;

                break;
        }



    }

    /// <summary>
    /// runonce is set after 0.1 s to halt Update, so the total delay before destruction is 0.1 s
    /// plus time.
    /// </summary>
    IEnumerator destroyme(float time)
    {
        yield return new WaitForSeconds(0.1f);

        // Counts out a pup that leaves without its knock-out (ppOutofGame counts that), once.
        if (!runonce && !am_i_hit) GameControl.control.availableTargets--;
        runonce = true;

        yield return new WaitForSeconds(time);

        Destroy(this.gameObject);

    }

    /// <summary>
    /// After waiting time, shrinks the pup uniformly to a tenth of its x scale over totalTime.
    /// Example: scale 1 ends at 0.1. The particle lerp restarts from its current scale each frame,
    /// so it shrinks faster than linearly.
    /// </summary>
    IEnumerator PupDisappear(float time, float totalTime)
    {
        yield return new WaitForSeconds(time);
        Vector3 startScale = this.transform.localScale;
        float endScale = startScale.x / 10;
        float fxEndScale = hitParticleFX1.transform.localScale.x / 10;

        float startTime = Time.time;
        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
            this.transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);
            yield return null;
        }
        this.transform.localScale = new Vector3(endScale, endScale, endScale); // just to make sure it's done

        StartCoroutine(destroyme(0));
    }
    /// <summary>
    /// Flies the pup along a ballistic arc to targetCoordinates. From range R = v²·sin(2θ)/g,
    /// velocitySquared holds v². Example: distance 10, angle 60 and gravity 10 give v² ≈ 115.5,
    /// v ≈ 10.75, Vx ≈ 5.37, Vy ≈ 9.31 and a flight of about 1.86 s.
    /// </summary>
    IEnumerator SimulateProjectile()
    {
        yield return new WaitForSeconds(0.1f);

        // Projectile and ProjectileStart both refer to this transform, so this keeps the current
        // position.
        Projectile.position = ProjectileStart.position + new Vector3(0, 0, 0);
        // Calculate distance to target
        float target_Distance = Vector3.Distance(Projectile.position, targetCoordinates);
        // Calculate the velocity needed to throw the object to the target at specified angle.
        float velocitySquared = target_Distance / (Mathf.Sin(2 * launchAngle * Mathf.Deg2Rad) / artificalGravity);
        // Extract the X  Y componenent of the velocity
        float Vx = Mathf.Sqrt(velocitySquared) * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
        float Vy = Mathf.Sqrt(velocitySquared) * Mathf.Sin(launchAngle * Mathf.Deg2Rad);
        // Calculate flight time.
        float flightDuration = target_Distance / Vx;
        // Rotate projectile to face the target.
        Projectile.rotation = Quaternion.LookRotation(targetCoordinates - Projectile.position);

        float elapse_time = 0;

        while (elapse_time < flightDuration)
        {
            // Translate works in local space, so z is the facing set above and y is the vertical
            // speed reduced by gravity over time.
            Projectile.Translate(0, (Vy - (artificalGravity * elapse_time)) * Time.deltaTime, Vx * Time.deltaTime);

            elapse_time += Time.deltaTime;

            yield return null;
        }

        // Turns to face world -z after landing.
        transform.eulerAngles = new Vector3(0, 180F, 0);

        yield return null;


    }
    /// <summary>
    /// Counts a goal reached, capped at targetReachedUntilOver, and shows the remaining count. The
    /// text turns red below 3 left, otherwise yellow below a third. Example with 15: 2 left is red
    /// and 4 left is yellow.
    /// </summary>
    public void reachedGoal()
    {
        haveReachedGoal = true;

        if (Level08Control.control.targetReachedUntilOver > Level08Control.control.targetReachedTheGoal)
        {
            Level08Control.control.targetReachedTheGoal++;
        }
        Level08Control.control.textTargetMissed_TMP.text = Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal + string.Empty;

        if (Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal < 3)
        {
            Level08Control.control.textTargetMissed_TMP.color = Color.red;
        }
        else if (Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal < Level08Control.control.targetReachedUntilOver / 3)
        {
            Level08Control.control.textTargetMissed_TMP.color = Color.yellow;
        }

        startShake();

        // Uses the count after the increment, so the first goal enables element 0.
        Level08Control.control.healthPomoh[Level08Control.control.targetReachedTheGoal - 1].enabled = true; // Turns the punch in Pomoh's Face On

        rb.isKinematic = false;
        agent.enabled = false;
        cc.enabled = false;

        // Grows by 100 per stage level and is capped at 1500, which stage 9 reaches. Example:
        // stage 3 gives 900.
        float maxUpForce = 600 + 1000 * Level08Control.control.currentStageLevel * 0.1f;

        if (maxUpForce > 1500)
        {
            maxUpForce = 1500;
        }

        // The int overload gives an x offset of -50..49. The y range uses the float overload
        // because its max is a float.
        Vector3 LaunchForce = new Vector3(Random.Range(-50, 50), Random.Range(400, maxUpForce), Random.Range(-100, -300));
        transform.rotation = Quaternion.Euler(0, 180f, 0);

        rb.AddForce(LaunchForce);

        // Destroyed 0.6 s from now (0.1 plus 0.5).
        StartCoroutine(destroyme(0.5f));
    }

    public void startShake()
    {
        // Magnitude 1, roughness 1, and fade in and fade out of 0.5 s each.
        CameraShaker.Instance.ShakeOnce(1f, 1f, .5f, .5f);
    }

}
