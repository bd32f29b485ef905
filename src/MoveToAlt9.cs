/*
 * Drives a tomato that arrives as a cannonball, lands, switches to a running model and then loops
 * a waypoint route on a NavMeshAgent until a launcher hit knocks it away. Start adds the target to
 * GameControl.availableTargets, and destroyme and PomohDisappear take it back off; imdead keeps
 * that removal to a single run. While airborne the Rigidbody moves it. A landing on the floor, the
 * bench or a high room object makes the body kinematic and gives steering to the agent. An
 * airborne tomato that stays up 20 seconds or leaves the bounds box is removed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AI;

public class MoveToAlt9 : MonoBehaviour
{



    public GameObject prefabModel1;
    /// <summary>
    /// The active child model: Tom1 while flying, Tom2 after landing. Each swap also reassigns
    /// myanimation to that model's Animator.
    /// </summary>
    private GameObject currentModel;

	/// <summary>
	/// Launch time, used to time out a tomato that never lands.
	/// </summary>
	private float startTime;
	private float elapsedTime;

	public Transform[] points;
    private int destPoint = 0;
    private NavMeshAgent agent;
    private bool am_i_hit= false;
    private Rigidbody rb;
    private CharacterController cc;
    private bool onFloor = false;
    private Animator myanimation;
    private Vector3 startScale;
	/// <summary>
	/// Starts true, so growth begins as soon as the tomato lands.
	/// </summary>
	private bool startGrowth = true;
	public float targetScale = 1.3f;
	/// <summary>
	/// Multiplied by Time.time to form the growth lerp factor.
	/// </summary>
	private float growthSpeed = 0.005f;
	//Drop4.4 addition (we do for each ball should be fine)
	public AudioClip[] soundHit;
    public AudioClip[] soundLand;
    private AudioSource source;


    public GameObject hitParticleFX1;
    public GameObject hitParticleFX2;

	//DROP4.4: added shaking variable for screen shake when a tomato hits an obejct
	public float shakeMagnitude = 0.2f;
	public float shakeRoughness = 0.5f;
	public float shakeLength = 0.5f;

    /// <summary>
    /// World-space box checked against the Rigidbody position every frame.
    /// </summary>
    public Vector3 minBounds = new Vector3(-60f, -10f,-60f);
    public Vector3 maxBounds = new Vector3(55f,100f,45f);



    private bool runonce = false;
    /// <summary>
    /// Guards destroyme so the shrink and counter decrement happen once, even when the timeout, the
    /// bounds check and a hit all request removal.
    /// </summary>
    private bool imdead = false;


    void Start()
    {


		//set availableTargets +1;
		GameControl.control.availableTargets = GameControl.control.availableTargets + 1;



		startTime = Time.time;
		// Looks up the flying model by name under this transform.
		currentModel = transform.Find("Tom1").gameObject;
		myanimation = currentModel.GetComponent<Animator>();

        myanimation.Play("Cannonball");

		agent = GetComponent<NavMeshAgent>();
		rb = GetComponent<Rigidbody>();
		cc=GetComponent<CharacterController>();
		source = GetComponent<AudioSource>();
		startScale = transform.localScale;

        // The agent is not enabled here; a landing collision turns it on.
        if (points.Length == 0)
        {
            AddWaypoints();
        }
	}



	void ClosestPoint()
    {

		float closestDist = 10000;
		int closestPoint = 0;
		bool useMe = false;

		for (int i = 0; i <= (points.Length - 1); ++i)
        {
			float dist = Vector3.Distance(transform.position,
										points[i].position);
			float diffHeight = (points[i].position.y - transform.position.y);
			// Only waypoints from 5 units below to 2 above the tomato qualify; if none do, index 0
			// is used.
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

    /// <summary>
    /// The index wraps, so the route loops without end: with 11 points, index 10 is followed by 0.
    /// </summary>
    void GotoNextPoint()
    {
        // Returns if no points have been set up
       if (points.Length == 0)
            return;

		{
			// Set the agent to go to the currently selected destination.
			agent.destination = points[destPoint].position;

			// Choose the next point in the array as the destination,
			// cycling to the start if necessary.
			destPoint = (destPoint + 1) % points.Length;
		}
    }


	// Update is called once per frame
	void Update()
    {

		if (onFloor)
        {
            //if still on air i need rigibody to adjust the ballistic crap

            if (!am_i_hit)
            {


                // Moves on to the next point within 3 units, and only while the agent is active.
                if (agent.isActiveAndEnabled && !agent.pathPending && agent.remainingDistance < 3f)
                {
                    GotoNextPoint();
                }

                //DROP4.4 : scaling tomatoes
                if (startGrowth)
                {

                    // Lerp factor Time.time * 0.005, for example 0.1 at 20 s, so each frame then
                    // closes a tenth of the remaining gap.
                    transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * growthSpeed);
                    // Once y passes 95% of the target (1.235 for a start of 1 and a target of
                    // 1.3), the scale snaps to the exact target and growth stops.
                    if (transform.localScale.y > (startScale.y * targetScale * 0.95))
                    {
                        startGrowth = false;

                        transform.localScale = new Vector3(startScale.x * targetScale, startScale.y * targetScale, startScale.z * targetScale);

                    }
                }

            }

            else if (am_i_hit && !runonce)
            {
                // The integer Range excludes 11, giving 0 to 10; values 5 to 10 (6 of 11) get the
                // stronger push.
                int RandomNumber = UnityEngine.Random.Range(0, 11);
                if (RandomNumber>4)
                {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    runonce = true;

                    source.clip = soundHit[UnityEngine.Random.Range(0, soundHit.Length)];
                    source.Play();
                    // Force along the world axes, applied in the frame the body becomes
                    // non-kinematic.
                    rb.AddForce(4000f, 3000f, 3000f);

                    // runonce, set above, keeps this branch from running again. destroyme waits
                    // 2.5 s.
                    StartCoroutine(destroyme(2.5f));
                }
                else
                {
                    rb.isKinematic = false;
                    agent.enabled = false;
                    cc.enabled = false;
                    runonce = true;

                    source.clip = soundHit[UnityEngine.Random.Range(0, soundHit.Length)];
                    source.Play();
                    rb.AddForce(3000f, 2000f, 2000f);

                    StartCoroutine(destroyme(2.5f));
                }
            }
        }
        else
        {
			// Only counts while airborne; a landed tomato never times out.
			elapsedTime = Time.time - startTime;


			// After 20 s without landing, the tomato is marked grounded and removed straight away.
			if (elapsedTime>20f)
            {

                onFloor = true;
                StartCoroutine(destroyme(0f));

            }



        }

		// Any axis outside the box counts as out of bounds; only an airborne tomato is removed, a
		// grounded one is just logged.
		if (rb.position.z > maxBounds.z || rb.position.z < minBounds.z || rb.position.y > maxBounds.y || rb.position.y < minBounds.y || rb.position.x > maxBounds.x || rb.position.x < minBounds.x)
		{
            Debug.Log("TOM Out of Bounds");
            if (!onFloor)
            {
                StartCoroutine(destroyme(0f));

            }


		}






    }

	private void OnCollisionEnter(Collision collision)
    {





        // Landings are handled only while airborne; launcher hits are handled only after landing,
        // through the else-if below.
        if (!onFloor)
        {
			if (collision.gameObject.name == "Room_Floor" || collision.gameObject.name == "LongBench")
			{
				source.clip = soundLand[UnityEngine.Random.Range(0, soundLand.Length)];
				source.Play();

				// Hides the flying model and shows the running one.
				currentModel.SetActive(false);
				currentModel = transform.Find("Tom2").gameObject;
				currentModel.SetActive(true);
				myanimation = currentModel.GetComponent<Animator>();


				onFloor = true;
				rb.isKinematic = true;
				agent.enabled = true;
				cc.enabled = true;

                //check if reach the gobarden spot :

                if (collision.contacts[0].point.z > -9f)
                {
					if (collision.contacts[0].point.z < 6f)
					{
                        wpset2();
					}
				}
                
                
                
                
                
                myanimation.Play("Run");
				ClosestPoint();
				GotoNextPoint();
            }

			else if (collision.gameObject.CompareTag("RoomObject"))
			{
                // A RoomObject contact counts as a landing only above y=6; lower contacts leave
                // the tomato airborne.
                if(collision.contacts[0].point.y > 6)
                {
					source.clip = soundLand[UnityEngine.Random.Range(0, soundLand.Length)];
					source.Play();

					currentModel.SetActive(false);
					currentModel = transform.Find("Tom2").gameObject;
					currentModel.SetActive(true);
					myanimation = currentModel.GetComponent<Animator>();


					onFloor = true;
					rb.isKinematic = true;
					agent.enabled = true;
					cc.enabled = true;

					myanimation.Play("Run");
					ClosestPoint();
					GotoNextPoint();
                }
            }

			else if (collision.gameObject.CompareTag("RoomObject"))
			{
                if(collision.contacts[0].point.y == 30)
                {
					source.clip = soundLand[UnityEngine.Random.Range(0, soundLand.Length)];
					source.Play();


					onFloor = true;
					rb.isKinematic = true;
					agent.enabled = true;
					cc.enabled = true;
                    transform.rotation = Quaternion.Euler(0f, 180, 0f);
				}
				// ceiling and the stone 

            }









        }

        else if (collision.gameObject.CompareTag("LauncherObject") && !am_i_hit)
        {
            startShake();

			//DROP4.4
			myanimation.Play("Excited");
			// Set right away so later launcher contacts are ignored.
			am_i_hit = true;

            //DROP4.4 : Take shots, missed and player health and combo 

            GameControl.control.playerHits = GameControl.control.playerHits + 1;
            GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato] = GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato] + 1;

            GameControl.control.increaseScore("tomato_normal", true);

            //Drop4.4 extra effect
            ContactPoint contact = collision.contacts[0];
            Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
            Vector3 pos = contact.point;
            var hitParticleFX2b = Instantiate(hitParticleFX2, pos, rot);
            Destroy(hitParticleFX2b, 1.5f);



            hitParticleFX1.SetActive(true);



        }
    }



    void AddWaypoints()
    {

        // Eleven WPB points in walking order, including WPB7a and WPB8a.
        points = new Transform[11];

        points[0] = GameObject.Find("WPB1").transform;
        points[1] = GameObject.Find("WPB2").transform;
        points[2] = GameObject.Find("WPB3").transform;
        points[3] = GameObject.Find("WPB4").transform;
        points[4] = GameObject.Find("WPB5").transform;
        points[5] = GameObject.Find("WPB6").transform;
        points[6] = GameObject.Find("WPB7").transform;
        points[7] = GameObject.Find("WPB7a").transform;
        points[8] = GameObject.Find("WPB8").transform;
        points[9] = GameObject.Find("WPB8a").transform;
        points[10] = GameObject.Find("WPB9").transform;


	}



	private void wpset2()
	{
		// Replaces the whole route; filled from the last slot down, but the array still runs WPA1
		// to WPA6.
		points = new Transform[6];
        points[5] = GameObject.Find("WPA6").transform;
        points[4] = GameObject.Find("WPA5").transform;
        points[3] = GameObject.Find("WPA4").transform;
        points[2] = GameObject.Find("WPA3").transform;
        points[1] = GameObject.Find("WPA2").transform;
        points[0] = GameObject.Find("WPA1").transform;
	}



	IEnumerator destroyme(float time)
    {

        // Later calls yield one frame and end without effect.
        if (!imdead)
        {
			runonce = true;
			imdead = true;
			yield return new WaitForSeconds(time);
			StartCoroutine(PomohDisappear(0.6f));

		} else
        {
            yield return null;
        }




    }


	public void startShake()
	{

		EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);


	}



	IEnumerator PomohDisappear(float totalTime)
	{
		startScale = transform.localScale;

		// Shrinks uniformly to a tenth of the current x scale over totalTime, together with the
		// hit effect.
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
		// Pairs with the increment in Start; imdead ensures it runs once.
		GameControl.control.availableTargets = GameControl.control.availableTargets - 1;


		Destroy(this.gameObject);

	}

}
