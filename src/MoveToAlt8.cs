/*
 * Drives one target that drops in, switches to its walking model on touching the floor, picks one
 * of several waypoint lanes and walks it on a NavMesh, speeding up with the stage level held by
 * Level08Control. OnCollisionEnter handles the landing, where the lane comes from the touchdown
 * position when the target was launched or from a random pick otherwise, and later the launcher
 * hit that scores it. Update moves, animates and grows the target each frame, or flings it once
 * after a hit. Reaching the last waypoint counts a miss, updates the miss display and kicks the
 * target off in the lane's direction. The goal, hit and out-of-bounds paths all end in destroyme
 * and PomohDisappear, which give back the availableTargets slot taken in Start.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.AI;


public class MoveToAlt8 : MonoBehaviour {

	
	/// <summary>
	/// Child model currently shown; it starts as PomohAlt and is swapped for PomohMain on landing.
	/// </summary>
	private GameObject currentModel;
	public Transform[] points;
	/// <summary>
	/// Index in points of the next waypoint to send the agent to; once it holds the last index, the
	/// next arrival ends the walk.
	/// </summary>
	public int destPoint = 0;
	private NavMeshAgent agent;
	/// <summary>
	/// Set by the first launcher hit after landing; it blocks further scoring and stops waypoint
	/// following.
	/// </summary>
	private bool am_i_hit = false;
	private bool isLive = false;
	private bool haveReachedGoal = false;
	private Rigidbody rb;
	private CharacterController cc;
	private CapsuleCollider objCollider;
	/// <summary>
	/// False until the first Room_Floor collision; until then nothing moves in Update, and
	/// collisions are only checked for the floor.
	/// </summary>
	private bool onFloor = false;
	private Animator myanimation;
	private Vector3 startScale;
	public AudioClip[] soundHit;
	public AudioClip[] soundLand;
	private AudioSource source;
	public GameObject hitParticleFX1;
	public GameObject hitParticleFX2;
	/// <summary>
	/// Becomes true once removal or end-game handling has started, so the hit fling, the
	/// out-of-bounds removal and endGameAct run at most once.
	/// </summary>
	private bool runonce = false;
	/// <summary>
	/// When true, the x position of the landing contact picks the lane; otherwise a random lane
	/// from wpr1 to wpr2 is used.
	/// </summary>
	public bool isLaunched = false;
	/// <summary>
	/// Inclusive lower bound of the random lane pick; wpr2 is the exclusive upper bound, so 0 and 5
	/// give lanes 0 to 4.
	/// </summary>
	public int wpr1 = 0;
	/// <summary>
	/// World x force added on reaching the goal; it is set together with the lane on landing.
	/// </summary>
	private float goalVec;
	private bool startGrowth = true;
	public float targetScale = 4f;
	private float growthSpeed = 0.005f;
	/// <summary>
	/// Base agent speed; Update scales it by the stage level.
	/// </summary>
	public float startingSpeed = 12f;
	public int wpr2 = 5;
	/// <summary>
	/// Yaw in degrees the target is turned to on reaching the goal; it stays 180 unless a lane sets
	/// it.
	/// </summary>
	private float goalRot = 180f;

	public bool useHitCounter;
	public GameObject hitCounterStepFX;
	public float shakeMagnitude = 0.2f;
	public float shakeRoughness = 0.5f;
	public float shakeLength = 0.5f;
	/// <summary>
	/// The hit-counter effect spawns when the total hit count is a multiple of this; it must be
	/// nonzero, because integer modulo by zero throws.
	/// </summary>
	public int hitCounterStep = 10;
	


	/// <summary>
	/// Counts this target in availableTargets and caches its components; without inspector
	/// waypoints, lane 3 is loaded so points is not empty before landing.
	/// </summary>
	void Start () {
		GameControl.control.availableTargets++;
		currentModel = transform.Find("PomohAlt").gameObject;
		agent = GetComponent<NavMeshAgent>();	

		rb = GetComponent<Rigidbody>();
		cc = GetComponent<CharacterController>();
		objCollider = GetComponent<CapsuleCollider>();

		source = GetComponent<AudioSource> ();

		startScale = transform.localScale;
		agent.speed = startingSpeed;

		if (points.Length == 0) {
			AddWaypoints3 ();	// Default if we didn't get to it first
		}

	}





	/// <summary>
	/// Sets destPoint to the nearest waypoint whose height is less than 7 below and less than 2
	/// above the target, skipping other levels; if none qualifies, index 0 is kept.
	/// </summary>
	void ClosestPoint() {

		float dist = 10000f;
		int closetPoint = 0;
		bool useWayPoint = false;
		for (int i = 0; i < points.Length; i++) {
			
			// if is closer than any other target color
			// and if is within the normal floor range
			float thisDist = Vector3.Distance(transform.position, points[i].position);
			float diffHeight = points[i].position.y - transform.position.y;
			if (diffHeight > -7f && diffHeight < 2f) {
				useWayPoint = true;
			} else {
				useWayPoint = false;
			}

			// Check if it is useable or not.
			if (thisDist < dist && useWayPoint) {
				dist = thisDist;
				closetPoint = i;
			} 
		}
		destPoint = closetPoint;
	}

	/// <summary>
	/// Sends the agent to points[destPoint] and advances the index; at the last index, the goal is
	/// reached instead. With seven points, after index 5 is sent the index becomes 6, and the
	/// arrival check then calls reachedGoal, so the seventh point is never a destination.
	/// </summary>
	void GotoNextPoint() {
		// Returns if no points have been set up
		if (points.Length == 0)
			return;

		// Check if we are at the end of the list and reach the goal if we are.
		if (destPoint == points.Length - 1) {
			if (!am_i_hit && isLive && !haveReachedGoal) {
				reachedGoal ();
			}
			return;
		}

		// Set the agent to go to the currently selected destination.
		agent.destination = points[destPoint].position;
		
		// Choose the next point in the array as the destination,
		// cycling to the start if necessary.
		destPoint = (destPoint + 1) % points.Length;
	}
	

	void Update () {



		// On time-out or quit, the first frame runs endGameAct, which sets runonce; after that the
		// move block below is skipped for these statuses.
		if (GameControl.control.gameStatus == 2 || GameControl.control.gameStatus == 3) {	// 2 is time out & 3 is press quit
			if (!runonce) {
				endGameAct ();
				return;
			}
		}
	
	
		// GENERAL MOVE CODE
		if (GameControl.control.gameStatus != 2 && GameControl.control.gameStatus != 3) {

			if (onFloor) {
				if (!am_i_hit) {		// while GOING

					// Example: startingSpeed 12, stage level 2, multiplier 0.25 and offset 1 give
					// 12 + 6 + 1 = 19, which falls in the band from 18 to under 22: Run at 1.2
					// with a 3-unit arrival radius. Anything above 40 is cut to 40.
					float goingSpeed = startingSpeed + startingSpeed * Level08Control.control.currentStageLevel * Level08Control.control.stageLevelMultiplier + Level08Control.control.pomohSpeedOffset;
					if (goingSpeed > 40f) {
						goingSpeed = 40f;
					}
					agent.speed = goingSpeed;

				

					// Radius within which the next waypoint is requested; faster bands use a
					// larger one.
					float getPointByDistance = 2f;		// Normal Speed distance to get new point
					if (agent.enabled) {
						if (agent.speed < 10f) {											// goingSpeed 10f, walk slower
							getPointByDistance = 2f;
							myanimation.speed = 1f;
							myanimation.Play ("Walk"); 
						} else if (agent.speed < 13f) {											// goingSpeed 13f, walk fast
							getPointByDistance = 2f;
							myanimation.speed = 1.25f;
							myanimation.Play ("Walk"); 	
						} else if (agent.speed < 16f) {											// goingSpeed 16f, walk very fast
							getPointByDistance = 2f;
							myanimation.speed = 1.5f;
							myanimation.Play ("Walk"); 
						} else if (agent.speed < 18f) {											// goingSpeed 18f, run slower
							getPointByDistance = 3f;
							myanimation.speed = 1f;
							myanimation.Play ("Run");
						} else if (agent.speed < 22f) {											// goingSpeed 22f, run very slow
							getPointByDistance = 3f;
							myanimation.speed = 1.2f;
							myanimation.Play ("Run");
						} else if (agent.speed < 26f) {											// goingSpeed 26f, run slow
							getPointByDistance = 4f;
							myanimation.speed = 1.4f;
							myanimation.Play ("Run"); 			
						} else if (agent.speed < 30f) {											// goingSpeed 30f, run fast
							getPointByDistance = 4f;
							myanimation.speed = 1.6f;
							myanimation.Play ("Run"); 			
						} else if (agent.speed < 34f) {											// goingSpeed 34f, run very fast
							getPointByDistance = 5f;
							myanimation.speed = 1.6f;
							myanimation.Play ("Run"); 			
						} else {																// goingSpeed > 34f, run FAST
							getPointByDistance = 5f;
							myanimation.speed = 1.6f;
							myanimation.Play ("Run"); 			
						}
						// remainingDistance is only compared once the path is computed, so a
						// freshly set destination is not taken as already reached.
						if (!agent.pathPending && agent.remainingDistance < getPointByDistance) {
							GotoNextPoint ();
						}
					}

					// Start growth
					if (startGrowth == true) {
						// The Lerp factor is Time.time times 0.005, which is time since the game
						// started: at 20 s each frame closes 10% of the gap, and from 200 s on the
						// target jumps straight to full size.
						transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * growthSpeed);
						// Snaps to the exact full size at 95% of the height, which ends the
						// growth.
						if (transform.localScale.y > startScale.y*targetScale*.95) {
							startGrowth = false;
							transform.localScale = new Vector3(startScale.x*targetScale, startScale.y*targetScale, startScale.z*targetScale);
						}
					}

				} else if (am_i_hit && !runonce) {

					// Ints exclude the max: values 5 to 10 (six of eleven) give the stronger fling
					// and 3.5 s before shrinking; 0 to 4 give the weaker fling and 2.5 s.
					int randNum = UnityEngine.Random.Range(0, 11);	// random number from 0-10
					if (randNum > 4) {
						// Physics takes over from the agent and controller so the torque and force
						// can move the body.
						rb.isKinematic = false;
						agent.enabled = false;
						cc.enabled = false;

						runonce = true;

						source.clip = soundHit[UnityEngine.Random.Range (0, soundHit.Length)];
						source.Play ();

						rb.AddTorque (transform.right * -2000);
						rb.AddForce (0, 3000, 5000);

						StartCoroutine (destroyme (3.5f));
					} else {
						rb.isKinematic = false;
						agent.enabled = false;
						cc.enabled = false;

						runonce = true;

						source.clip = soundHit[UnityEngine.Random.Range (0, soundHit.Length)];
						source.Play ();

						rb.AddTorque (transform.right * -2000);
						rb.AddForce (0, 2000, 4000);

						StartCoroutine (destroyme (2.5f));
					}
				}
			}


			// DESTROY OUTSIDE
			if (rb.position.z > 90f || rb.position.z < -80 || rb.position.y > 100f || rb.position.y < -10f || rb.position.x > 60f || rb.position.x < -60f) {
				// Outside this box an unhit target starts removal once. Hit ones, and any whose
				// removal has begun (runonce), are already on their way out.
				if (!am_i_hit && !runonce) {
					// With no wait, removal still runs through PomohDisappear, so the
					// availableTargets slot is given back.
					StartCoroutine(destroyme(0f));
				}
			}
		}
	}


	




	/// <summary>
	/// Before landing, only the object named Room_Floor matters; after landing, only launcher hits
	/// act. onFloor makes the landing branch run once.
	/// </summary>
	void OnCollisionEnter(Collision collision) {

		if(!onFloor) {
			if(collision.gameObject.name == "Room_Floor") {

				source.clip = soundLand[UnityEngine.Random.Range (0, soundLand.Length)];
				source.Play ();

				currentModel.SetActive(false);
				currentModel = transform.Find("PomohMain").gameObject;
				currentModel.SetActive(true);
				// Update's animation calls rely on the Animator taken from the newly shown model.
				myanimation = currentModel.GetComponent<Animator>();

				onFloor = true;

				// A kinematic body with agent and controller enabled: from here the NavMeshAgent
				// moves the target.
				rb.isKinematic = true;
				agent.enabled = true;
				cc.enabled = true;

				isLive = true;

				if (isLaunched) {

					// Lanes by the x of the first contact point: below -15 is lane 1, -15 to under
					// -5 lane 2, -5 to 5 lane 3, over 5 to 15 lane 4, above 15 lane 5. Example:
					// landing at x = 8 picks lane 4 with yaw 210 and x force -300.
					if (collision.contacts [0].point.x < -15) {
						AddWaypoints1 ();
						goalRot = 120;
						goalVec = 800;

					} else if (collision.contacts [0].point.x >= -15 && collision.contacts [0].point.x < -5) {
						AddWaypoints2 ();
						goalRot = 150;
						goalVec = 300;

					} else if (collision.contacts [0].point.x >= -5 && collision.contacts [0].point.x <= 5) {
						AddWaypoints3 ();
						goalRot = 180;
						goalVec = 0;

					} else if (collision.contacts [0].point.x > 5 && collision.contacts [0].point.x <= 15) {
						AddWaypoints4 ();
						goalRot = 210;
						goalVec = -300;

					} else if (collision.contacts [0].point.x > 15) {
						AddWaypoints5 ();
						goalRot = 240;
						goalVec = -800;	

					}
				} else {
					// The int range excludes wpr2. A result of 5 matches no case and keeps the
					// current points; lane 6 needs wpr2 of at least 7, and lane 7 at least 8.
					// These picks use smaller x forces (±200, ±500) than the launched ones.
					switch (UnityEngine.Random.Range (wpr1, wpr2)) {
					case 0:
						AddWaypoints1 ();
						goalRot = 120;
						goalVec = 500;
						break;
					case 1:
						AddWaypoints2 ();
						goalRot = 150;
						goalVec = 200;
						break;
					case 2:
						AddWaypoints3 ();
						goalRot = 180;
						goalVec = 0;
						break;
					case 3:
						AddWaypoints4 ();
						goalRot = 210;
						goalVec = -200;
						break;
					case 4:
						AddWaypoints5 ();
						goalRot = 240;
						goalVec = -500;	
						break;
					case 6:
						AddWaypoints6 ();
						goalRot = 120;
						goalVec = 500;
						break;	
					case 7:
						AddWaypoints7 ();
						goalRot = 240;
						goalVec = -500;	
						break;	
					}
				}

				// ClosestPoint can pick the last index, and then GotoNextPoint calls reachedGoal
				// at once.
				ClosestPoint ();		// Go to the closest Waypoint from where I landed
				GotoNextPoint ();
			}
		} else {

			// am_i_hit lets each target score only once.
			if(collision.gameObject.CompareTag("LauncherObject") && !am_i_hit) {
				myanimation.Play("Excited");
				am_i_hit = true;

				GameControl.control.playerHits++;
				GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;
				GameControl.control.increaseScore("tomato_normal", true);

				// Show Hit Counter
				if (useHitCounter) {
					// Example with hitCounterStep 10: the effect appears on the 10th, 20th and
					// 30th hit, 10 units above the target.
					if (GameControl.control.playerHits % hitCounterStep == 0) {
						// instantiate hit counter
						Vector3 fxPos = transform.position + new Vector3(0, 10, 0);
						Quaternion fxRot = Quaternion.identity;
						Instantiate(hitCounterStepFX, fxPos, fxRot);
					}
				} // end hit counter



				ContactPoint contact = collision.contacts[0];
				// Turns the effect so its up axis follows the contact normal; it is destroyed
				// after 1.5 s.
				Quaternion rot = Quaternion.FromToRotation(Vector3.up, contact.normal);
				Vector3 pos = contact.point;
				GameObject fx2 = Instantiate(hitParticleFX2, pos, rot);
				Destroy(fx2, 1.5f);

				hitParticleFX1.SetActive (true);
			}

			// new - Pomoh hit Tom !!!!
			if (collision.gameObject.CompareTag ("Tom") && !am_i_hit) {
			} // end tag tom
		}
	}



	




	
	/// <summary>
	/// Lanes 1 to 5 each hold seven points named by lane letter A to E with 1, 2, 2a and 3 to 6;
	/// the walk ends on arriving at the sixth. Each name must match an active scene object, or
	/// .transform on the null Find result throws.
	/// </summary>
	void AddWaypoints1 () {
		points = new Transform[7];
		points[0] = GameObject.Find ("WPA1").transform;
		points[1] = GameObject.Find ("WPA2").transform;
		points[2] = GameObject.Find ("WPA2a").transform;
		points[3] = GameObject.Find ("WPA3").transform;
		points[4] = GameObject.Find ("WPA4").transform;
		points[5] = GameObject.Find ("WPA5").transform;
		points[6] = GameObject.Find ("WPA6").transform;
	}

	void AddWaypoints2 () {
		points = new Transform[7];
		points[0] = GameObject.Find ("WPB1").transform;
		points[1] = GameObject.Find ("WPB2").transform;
		points[2] = GameObject.Find ("WPB2a").transform;
		points[3] = GameObject.Find ("WPB3").transform;
		points[4] = GameObject.Find ("WPB4").transform;
		points[5] = GameObject.Find ("WPB5").transform;
		points[6] = GameObject.Find ("WPB6").transform;
	}

	void AddWaypoints3 () {
		points = new Transform[7];
		points[0] = GameObject.Find ("WPC1").transform;
		points[1] = GameObject.Find ("WPC2").transform;
		points[2] = GameObject.Find ("WPC2a").transform;
		points[3] = GameObject.Find ("WPC3").transform;
		points[4] = GameObject.Find ("WPC4").transform;
		points[5] = GameObject.Find ("WPC5").transform;
		points[6] = GameObject.Find ("WPC6").transform;
	}

	void AddWaypoints4 () {
		points = new Transform[7];
		points[0] = GameObject.Find ("WPD1").transform;
		points[1] = GameObject.Find ("WPD2").transform;
		points[2] = GameObject.Find ("WPD2a").transform;
		points[3] = GameObject.Find ("WPD3").transform;
		points[4] = GameObject.Find ("WPD4").transform;
		points[5] = GameObject.Find ("WPD5").transform;
		points[6] = GameObject.Find ("WPD6").transform;
	}

	void AddWaypoints5 () {
		points = new Transform[7];
		points[0] = GameObject.Find ("WPE1").transform;
		points[1] = GameObject.Find ("WPE2").transform;
		points[2] = GameObject.Find ("WPE2a").transform;
		points[3] = GameObject.Find ("WPE3").transform;
		points[4] = GameObject.Find ("WPE4").transform;
		points[5] = GameObject.Find ("WPE5").transform;
		points[6] = GameObject.Find ("WPE6").transform;
	}

	/// <summary>
	/// Lane 6 has eight points, so arrival at WPF7 ends the walk.
	/// </summary>
	void AddWaypoints6 () {
		points = new Transform[8];
		points[0] = GameObject.Find ("WPF1").transform;
		points[1] = GameObject.Find ("WPF2").transform;
		points[2] = GameObject.Find ("WPF3").transform;
		points[3] = GameObject.Find ("WPF4").transform;
		points[4] = GameObject.Find ("WPF5").transform;
		points[5] = GameObject.Find ("WPF6").transform;
		points[6] = GameObject.Find ("WPF7").transform;
		points[7] = GameObject.Find ("WPF8").transform;
	}

	/// <summary>
	/// Seven points; WPG6 is the last one walked to.
	/// </summary>
	void AddWaypoints7 () {
		points = new Transform[7];
		points[0] = GameObject.Find ("WPG1").transform;
		points[1] = GameObject.Find ("WPG2").transform;
		points[2] = GameObject.Find ("WPG3").transform;
		points[3] = GameObject.Find ("WPG4").transform;
		points[4] = GameObject.Find ("WPG5").transform;
		points[5] = GameObject.Find ("WPG6").transform;
		points[6] = GameObject.Find ("WPG7").transform;
	}


	// Activates the animation for reachingGoal, sets all true/false,
	// counts the missed target and shakes the camera.
	public void reachedGoal() {

		// Set first so GotoNextPoint cannot call this a second time.
		haveReachedGoal = true;

		// Add more - How many TARGET reach the goal line
		if (Level08Control.control.targetReachedUntilOver > Level08Control.control.targetReachedTheGoal) {
			Level08Control.control.targetReachedTheGoal += 1;
		}
		Level08Control.control.textTargetMissed_TMP.text = (Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal) + "";
		// Fewer than 3 remaining turns the text red; otherwise fewer than a third of the limit
		// turns it yellow. Example with a limit of 12: 3 left is under 4, so yellow; 2 left is
		// red.
		if ((Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal) < 3) {
			Level08Control.control.textTargetMissed_TMP.color = Color.red;
		} else if ((Level08Control.control.targetReachedUntilOver - Level08Control.control.targetReachedTheGoal) < (Level08Control.control.targetReachedUntilOver/3)) {
			Level08Control.control.textTargetMissed_TMP.color = Color.yellow;
		}

		// Shake Camera
		startShake();

		// Play Animation
		myanimation.Play ("Jump");


		// Miss counts 1 to 5 switch on health icons 0 to 4; later misses switch on no icon.
		if (Level08Control.control.targetReachedTheGoal < 6) {		// 1 to 5
			Level08Control.control.healthPomoh [Level08Control.control.targetReachedTheGoal - 1].enabled = true;
		}


		// Add gravity
		rb.isKinematic = false;
		agent.enabled = false;
		cc.enabled = false;
		objCollider.enabled = false;

		// Kick hard to nowhere and ground
		float maxUpForce = 600 + 1000 * Level08Control.control.currentStageLevel * 0.1f;
		if (maxUpForce > 1500) {
			maxUpForce = 1500;
		}

		// x is the lane's goalVec plus an integer from -50 to 49, y is a float from 400 to
		// maxUpForce, and z is drawn between -300 and -100. Example: launched lane 1 gives x from
		// 750 to 849.
		Vector3 vec = new Vector3 (
			goalVec + Random.Range (-50, 50),
			Random.Range (400f, maxUpForce),
			Random.Range (-100, -300));

		// Alter Direction
		transform.rotation = Quaternion.Euler(0f, goalRot, 0f);

		// AddForce takes a world-space vector, so the turn above changes only the facing, not the
		// direction of this push.
		rb.AddForce(vec);

		// Destroy it
		StartCoroutine (destroyme (0.75f));
	}
	



	/// <summary>
	/// Shakes the camera through the EZCameraShake singleton, using shakeLength for both fade-in
	/// and fade-out; reachedGoal calls it on each miss.
	/// </summary>
	public void startShake() {

		EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);
	}



	// HELPER FUNCTIONS ----------
	IEnumerator destroyme(float time) {
		// Set before the wait so the hit branch, the out-of-bounds removal and endGameAct stay
		// blocked; total removal takes time plus 0.6 s.
		runonce = true;
		yield return new WaitForSeconds(time);
		StartCoroutine (PomohDisappear (0.6f));
	}



	/// <summary>
	/// A non-kinematic body, such as one flung after a hit or after the goal, is destroyed at once.
	/// A target still walking is frozen with the Excited animation slowed to 0.8.
	/// </summary>
	private void endGameAct() {
		runonce = true;
		if (rb.isKinematic != true) {
			Destroy (gameObject);
		} else {
			rb.isKinematic = true;
			agent.enabled = false;
			cc.enabled = false;
			myanimation.speed = 0.8f;
			myanimation.Play("Excited");
		}
	}


	// covert into SLAM effect ---------------------------------------------
	IEnumerator PomohDisappear(float totalTime) {

		// Shrinks uniformly from the current x scale to a tenth over totalTime; halfway through
		// 0.6 s the scale is halfway. The effect lerps from its current scale each frame, so it
		// eases toward a tenth of its first scale.
		startScale = transform.localScale;
		float endScale = (startScale.x / 10f);

		float fxEndScale = (hitParticleFX1.transform.localScale.x / 10f);

		float startTime = Time.time;
		while (Time.time < startTime + totalTime) {
			float scale = Mathf.Lerp (startScale.x, endScale, (Time.time - startTime) / totalTime);
			float fxScale = Mathf.Lerp (hitParticleFX1.transform.localScale.x, fxEndScale, (Time.time - startTime) / totalTime);
			transform.localScale = new Vector3 (scale, scale, scale);
			hitParticleFX1.transform.localScale = new Vector3 (fxScale, fxScale, fxScale);
			yield return null;
		}
		transform.localScale = new Vector3 (endScale, endScale, endScale);	// covert into SLAM effect
		// Gives back the availableTargets slot taken in Start.
		GameControl.control.availableTargets--;
		Destroy (gameObject);
	}






}
