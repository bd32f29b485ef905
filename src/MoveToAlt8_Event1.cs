/*
 * Drives one tomato target that either flies on a ballistic arc to a set point or starts on the
 * ground, then walks a waypoint route on a NavMeshAgent until it is hit or reaches the end. Start
 * adds the target to GameControl's availableTargets, and each way out takes it back off before the
 * object is destroyed: the hit path does this in PomohDisappear and the goal path in reachedGoal.
 * Physics and steering switch together: the Rigidbody is kinematic while the agent and
 * CharacterController move it, and the reverse after a hit. Update does nothing until onFloor is
 * set by a landing or a hit, so during a flight only SimulateProjectile moves the tomato.
 */
using System.Collections;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.UI;

public class MoveToAlt8_Event1 : MonoBehaviour
{

    /// <summary>
    /// When 1, Start launches the tomato on an arc first; any other value puts it straight onto its
    /// route.
    /// </summary>
    public int eventType = 0;




	/// <summary>
	/// Multiplier on startScale that the growth step in Update lerps towards.
	/// </summary>
	private float targetScale = 1.4f;


	public Transform[] points;
    /// <summary>
    /// Index into points of the next waypoint to send the agent to; ClosestPoint sets it and
    /// GotoNextPoint advances it.
    /// </summary>
    private int destPoint = 0;
    private NavMeshAgent agent;
    private bool am_i_hit= false;
    private Rigidbody rb;
    public Animator myanimation;
    private CharacterController cc;
    /// <summary>
    /// False while flying; set by activateTrigger on landing or by a hit in OnCollisionEnter.
    /// </summary>
    private bool onFloor = false;
    private bool startGrowth = false;
    private Vector3 startScale;
	//Drop4.4 addition (we do for each ball should be fine)
	public AudioClip soundhit;
    private AudioSource source;

	
    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;

    public Transform Projectile;
    public Transform ProjectileStart;
    /// <summary>
    /// World point the flight aims at; its straight-line distance from ProjectileStart sets the
    /// launch speed.
    /// </summary>
    public Vector3 targetCoordinates;

    public float artificalGravity = 10f;
    public float launchAngle = 60f;

	//DROP4.4: added shaking variable for screen shake when a tomato hits an obejct
    public float shakeMagnitude = 0.2f;
    public float shakeRoughness = 0.5f;
    public float shakeLength = 0.5f;


    private bool haveReachedGoal = false;

    /// <summary>
    /// Makes the hit setup in Update run in only one frame; destroyme also sets it.
    /// </summary>
    private bool runonce = false;


    void Start()
    {



        agent = GetComponent<NavMeshAgent>();
        rb = GetComponent<Rigidbody>();
        cc=GetComponent<CharacterController>();
		//DROP4.4: small ball pop and jump animation
		myanimation = GetComponent<Animator>();
		//DROP4.4 addition (we do for each ball should be fine)
		source = GetComponent<AudioSource>();

		//DROP4.4 mini hit pomoh
		startScale = transform.localScale;

		// set autobraking on
		agent.autoBraking = true;

        //set availableTargets +1;
        GameControl.control.availableTargets = GameControl.control.availableTargets + 1;


        // With no waypoints assigned, the route is filled from scene objects found by name.
        if (points.Length == 0)
        {
            AddWaypoints();
        }

        if (eventType == 1)
        {
            //DROP4.4 Play a different run anim
            myanimation.Play("TomRun");
            // activateTrigger runs from the coroutine once the flight time is used up.
            StartCoroutine(SimulateProjectile());
        }
        else
        {
            activateTrigger();
        }



	}



    void ClosestPoint()
    {

		// Acts as an upper bound: a waypoint farther than 10000 units is never chosen.
		float closestDist = 10000;
		int closestPoint = 0;
		bool useMe = false;

		for (int i = 0; i <= (points.Length - 1); ++i)
        {
			float dist = Vector3.Distance(transform.position,
										points[i].position);
			float diffHeight = (points[i].position.y - transform.position.y);
			// Only waypoints between 5 units below and 2 above the tomato qualify; if none do,
			// destPoint stays 0. Example: tomato at y=3, a waypoint at y=0 (diff -3) is used and
			// one at y=6 (diff 3) is skipped.
			if (diffHeight > -5 && diffHeight < 2) { useMe = true; }
			else { useMe = false; }

			if (dist < closestDist && useMe)
            {
                closestDist = dist;
                closestPoint = i;
            }
        }

        destPoint = closestPoint;

	}



    void GotoNextPoint()
    {
        // Returns if no points have been set up
       if (points.Length == 0)
            return;

        // When destPoint is already the last index, the agent is not sent there: arriving at the
        // previous destination ends the run. With two points and closest index 0, the agent walks
        // to point 0, destPoint becomes 1, and the next arrival calls reachedGoal.
        if (destPoint == points.Length - 1)

        {
			if (!am_i_hit && !haveReachedGoal) //don't bother if the gameobject is destroyed
			{
                reachedGoal();
			}


		}
        else
        {

			// Set the agent to go to the currently selected destination.
			agent.destination = points[destPoint].position;

			// Choose the next point in the array as the destination,
			// cycling to the start if necessary.
			destPoint = (destPoint + 1) % points.Length;
		}
    }



    void Update()
    {

        if (onFloor)
        {
            //if still on air i need rigibody to adjust the ballistic crap

            if (!am_i_hit)
            {


                // Within 2 units of the current destination, once the path is computed, the next
                // waypoint is chosen.
                if (!agent.pathPending && agent.remainingDistance < 2f)
                {
                    GotoNextPoint();
                }

                //DROP4.4 : scaling tomatoes
                if (startGrowth)
                {

                    // The lerp factor grows with total game time. The check below ends growth once
                    // y passes startScale.y * targetScale minus 1, for example 0.4 for a unit
                    // start scale.
                    transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * 0.01f);
                    if (transform.localScale.y > (startScale.y * targetScale - 1))
                    {
                        startGrowth = false;
                    }
                }

            }

            else if (am_i_hit)
            {
                if (!runonce)
                {
                 
                    // Hands the body to physics and turns off steering so the tomato can fall
                    // after the hit.
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    runonce = true;

                    source.clip = soundhit;
                    source.Play();

                    // After 2 seconds the shrink-and-remove sequence starts.
                    StartCoroutine(destroyme(2.0f));
                }

                // Spins at 300 degrees per second around the vertical axis every frame until the
                // object is destroyed.
                transform.Rotate(Vector3.up * Time.deltaTime * 300f);

            }

        }



    }



	// used for projectile targets
	public void activateTrigger()
    {
        // From here the kinematic body follows the enabled agent.
        onFloor = true;
		rb.isKinematic = true;
		agent.enabled = true;
		cc.enabled = true;
		myanimation.Play("TomRun");

		// Picks the nearest waypoint within the height window, then sends the agent on at once.
		ClosestPoint();
		GotoNextPoint();
	}


	// for normal targets
	private void OnCollisionEnter(Collision collision)
    {



        if (collision.gameObject.tag == "LauncherObject" && !am_i_hit)
        {


            Debug.Log("BOOM");
            // Setting onFloor lets Update run the hit branch even if the tomato was still flying.
            onFloor = true;

            //DROP4.4
            myanimation.Play("TomRun");
			am_i_hit = true;

            //Drop4.4 extra effect
            ContactPoint contact = collision.contacts[0];
            // Turns the effect so its up axis matches the surface normal at the first contact.
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;
            var hitParticleFX2b = Instantiate(hitParticleFX2, pos, rot);
            Destroy(hitParticleFX2b, 1.5f);



            hitParticleFX1.SetActive(true);
            //DROP4.4 : Take shots, missed and player health and combo 

            GameControl.control.playerHits = GameControl.control.playerHits + 1;
            // Counts the hit under the NormalTomato slot, indexed by the enum's integer value.
            GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato] = GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato] + 1;

            // The score key differs from the one the other tomato scripts use.
            GameControl.control.increaseScore("tomato_hiding", true);



        }
    }


	void AddWaypoints()
	{


        points = new Transform[2];

        points[0] = GameObject.Find("WPA1").transform;
        points[1] = GameObject.Find("WPA7").transform;


    }


    IEnumerator destroyme(float time)
    {
        runonce = true;
        yield return new WaitForSeconds(time);
        StartCoroutine(PomohDisappear(0.6f));
    }

    IEnumerator PomohDisappear(float totalTime)
    {
        startScale = transform.localScale;

        // Shrinks uniformly to a tenth of the current x scale over totalTime.
        float endScale = startScale.x / 10;
        float fxEndScale = hitParticleFX1.transform.localScale.x / 10;
        float startTime = Time.time;

        while (Time.time < startTime + totalTime)
        {
            float scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
            // The effect lerps from its current scale each frame, so it nears fxEndScale faster
            // than a straight line.
            float fxScale = Mathf.Lerp(hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);

            transform.localScale = new Vector3(scale, scale, scale);
            hitParticleFX1.transform.localScale = new Vector3(fxScale, fxScale, fxScale);

            yield return null;
        }

        transform.localScale = new Vector3(endScale, endScale, endScale);
        // Matches the increment in Start.
        GameControl.control.availableTargets = GameControl.control.availableTargets - 1;

        Destroy(this.gameObject);

    }


    IEnumerator SimulateProjectile()
    {

		yield return new WaitForSeconds(0.1f);

		Projectile.position = ProjectileStart.position + new Vector3(0, 0, 0);

        //Determine if there is enough Velocity to reach goal, before Travel

        float target_Distance = Vector3.Distance(Projectile.position, targetCoordinates);

        // The range formula d = v² sin(2θ)/g solved for v². Example: d=20, θ=60, g=10 gives sin
        // 120≈0.866, v²≈230.9, v≈15.2, Vx≈7.6, Vy≈13.2 and a flight of about 2.63 s.
        float velocitySquared = target_Distance / (Mathf.Sin(2 * launchAngle * Mathf.Deg2Rad) / artificalGravity);


        //Determine Horizontal and Vertical Velocity Component

        float Vx = Mathf.Sqrt(velocitySquared) * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
        float Vy = Mathf.Sqrt(velocitySquared) * Mathf.Sin(launchAngle * Mathf.Deg2Rad);

        //Calculate total Flights Duration

        float flightDuration = target_Distance / Vx;

        //Command Projectile to face target and go throught the launch angle

        Projectile.rotation = Quaternion.LookRotation(targetCoordinates - Projectile.position);

        float elapse_time = 0;

        while (elapse_time < flightDuration)
        {
            // A hit ends the flight: the body falls under physics and never takes the route.
            if (am_i_hit) yield break;
            // Translate uses the projectile's own axes after LookRotation, so z points at the
            // target and y rises at Vy minus gravity times elapsed time.
            Projectile.Translate(0, (Vy - (artificalGravity * elapse_time)) * Time.deltaTime, (Vx * Time.deltaTime));
            elapse_time += Time.deltaTime;
            yield return null;
        }

        // Sets the tomato's yaw to 180 before it starts walking.
        transform.eulerAngles = new Vector3(0f, 180, 0f);
        activateTrigger();
        yield return null;
    }


    public void reachedGoal()
    {
        haveReachedGoal = true;

        // The count stops rising once it reaches targetReachedUntilOver.
        if (Level08Control.control.targetReachedUntilOver > Level08Control.control.targetReachedTheGoal)
        {
			Level08Control.control.targetReachedTheGoal = Level08Control.control.targetReachedTheGoal + 1;
		}
		// Shows how many more arrivals remain before the limit.
		Level08Control.control.textTargetMissed_TMP.text = (Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal) + string.Empty;

		// Red when fewer than 3 remain, otherwise yellow when fewer than a third remain. With a
		// limit of 12, 5 left keeps the color, 3 left turns yellow (3 < 4) and 2 left turns red.
		if ((Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal) < 3)
        {
            Level08Control.control.textTargetMissed_TMP.color = Color.red;

		}
        else if ((Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal) < (Level08Control.control.targetReachedUntilOver / 3))
		{
			Level08Control.control.textTargetMissed_TMP.color = Color.yellow;

		}

		startShake();
		// The icon index is the new count minus one, so the first arrival enables healthPomoh[0].
		Level08Control.control.healthPomoh[Level08Control.control.targetReachedTheGoal - 1].enabled = true;

		//Drop4.4 : extra effect

		rb.isKinematic = false;
		agent.enabled = false;
		cc.enabled = false;


        // This path skips PomohDisappear, so the target is removed from the count here.
        GameControl.control.availableTargets = GameControl.control.availableTargets - 1;

		Destroy(this.gameObject);
	}


	public void startShake()
	{

        // shakeLength is passed for both of the last two timing arguments.
        EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);


    }
}
