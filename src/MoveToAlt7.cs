/*
 * Drives one target character that drops in, switches to its walking model on touching the floor,
 * then follows a list of scene waypoints on a NavMesh until it reaches the last one or is struck
 * by a launcher object. Start counts it in GameControl's availableTargets, and the count is given
 * back when it shrinks away in PomohDisappear or leaves the play box through instaDeath.
 * OnCollisionEnter handles the landing, which picks the waypoint set and first destination, and
 * the later launcher hit, which scores it. Update moves, animates and grows it each frame, or
 * flings it once after a hit. Reaching the goal and being hit both go through destroyme, which
 * sets runonce before the delayed shrink and destroy.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.AI;


public class MoveToAlt7 : MonoBehaviour {

	
	/// <summary>
	/// Child model currently shown; it starts as the child named PomohAlt and is swapped for
	/// PomohMain on landing.
	/// </summary>
	private GameObject currentModel;
	public Transform[] points;
	/// <summary>
	/// Index in points of the next waypoint to send the agent to; once it holds the last index, the
	/// next arrival ends the walk in GotoNextPoint.
	/// </summary>
	public int destPoint = 0;
	private NavMeshAgent agent;
	/// <summary>
	/// Set by the first launcher hit after landing; it blocks further scoring and stops waypoint
	/// following.
	/// </summary>
	private bool am_i_hit = false;
	/// <summary>
	/// True from landing on; GotoNextPoint only calls reachedGoal for a live target.
	/// </summary>
	private bool isLive = false;
	private bool haveReachedGoal = false;
	private Rigidbody rb;
	private CharacterController cc;
	private CapsuleCollider objCollider;
	/// <summary>
	/// False until the first collision with Room_Floor; until then Update neither moves nor flings
	/// the target, and collisions are only checked for the floor.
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
	/// Becomes true once removal or end-game handling has started, so the hit fling and endGameAct
	/// cannot run a second time.
	/// </summary>
	private bool runonce = false;
	public bool isLaunched = false;
	/// <summary>
	/// Chooses the waypoint set on landing: 0, 1 or 2; any other value keeps whatever points
	/// already holds.
	/// </summary>
	public int wpr1 = 0;
	private bool startGrowth = true;
	public float targetScale = 4f;
	/// <summary>
	/// Multiplied by Time.time to give the Lerp factor in the growth step.
	/// </summary>
	private float growthSpeed = 0.005f;
	public float startingSpeed = 10f;
	public int wpr2 = 5;


	public bool useHitCounter;
	public GameObject hitCounterStepFX;
	public float shakeMagnitude = 0.2f;
	public float shakeRoughness = 0.5f;
	public float shakeLength = 0.5f;
	/// <summary>
	/// The hit-counter effect spawns when the total player hit count is a multiple of this; it must
	/// be nonzero, because integer modulo by zero throws.
	/// </summary>
	public int hitCounterStep = 10;
	


	/// <summary>
	/// Counts this target in availableTargets and caches its components; if the inspector gave no
	/// waypoints, set 1 is loaded so points is not empty before landing.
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
			AddWaypoints1 ();	// Default if we didn't get to it first
		}
	}





	/// <summary>
	/// Sets destPoint to the nearest waypoint whose height is less than 7 below and less than 2
	/// above the target, so points on another level are skipped; if none qualifies, index 0 is
	/// kept. Example: a point 3 units above is ignored even when it is the nearest.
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
	/// Sends the agent to points[destPoint] and advances the index; when destPoint already is the
	/// last index, no destination is set and the goal is reached instead. Because of that early
	/// return, the advanced index is at most the last one. Example with five points: after index 3
	/// is sent, destPoint becomes 4, and the call on arrival triggers reachedGoal.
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



		// On time-out or quit, the first frame runs endGameAct, which sets runonce; later frames
		// fall through, but the move block below is skipped for these statuses.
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

					// With the speed fixed at 50, the bands below always end in the last one: Run
					// at 1.6 and an 8-unit arrival radius.
					float goingSpeed = 50f;
					agent.speed = goingSpeed;

				

					// Radius within which the next waypoint is requested; higher speed bands use a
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
							getPointByDistance = 3f;
							myanimation.speed = 1.5f;
							myanimation.Play ("Walk"); 
						} else if (agent.speed < 18f) {											// goingSpeed 18f, run slower
							getPointByDistance = 4f;
							myanimation.speed = 1f;
							myanimation.Play ("Run");
						} else if (agent.speed < 22f) {											// goingSpeed 22f, run very slow
							getPointByDistance = 5f;
							myanimation.speed = 1.2f;
							myanimation.Play ("Run");
						} else if (agent.speed < 26f) {											// goingSpeed 26f, run slow
							getPointByDistance = 6f;
							myanimation.speed = 1.4f;
							myanimation.Play ("Run"); 			
						} else if (agent.speed < 30f) {											// goingSpeed 30f, run fast
							getPointByDistance = 6f;
							myanimation.speed = 1.6f;
							myanimation.Play ("Run"); 			
						} else if (agent.speed < 34f) {											// goingSpeed 34f, run very fast
							getPointByDistance = 8f;
							myanimation.speed = 1.6f;
							myanimation.Play ("Run"); 			
						} else {																// goingSpeed > 34f, run FAST
							getPointByDistance = 8f;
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
						// The Lerp factor is Time.time times 0.005, so it depends on time since
						// the game started, not since spawn. At 20 s each frame closes 10% of the
						// gap to the full size; from 200 s on, Lerp clamps the factor to 1 and the
						// target jumps to full size.
						transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * growthSpeed);
						// Snaps to the exact full size once 95% of the height is reached, which
						// ends the growth.
						if (transform.localScale.y > startScale.y*targetScale*.95) {
							startGrowth = false;
							transform.localScale = new Vector3(startScale.x*targetScale, startScale.y*targetScale, startScale.z*targetScale);
						}
					}

				} else if (am_i_hit && !runonce) {

					// Random.Range with ints excludes the max. Values 5 to 10 (six of eleven) give
					// the stronger fling and 3.5 s before shrinking; 0 to 4 give the weaker fling
					// and 2.5 s.
					int randNum = UnityEngine.Random.Range(0, 11);	// random number from 0-10
					if (randNum > 4) {
						// Physics takes over from the agent and controller so the torque and force
						// below can move the body.
						rb.isKinematic = false;
						agent.enabled = false;
						cc.enabled = false;

						// runonce keeps this fling to a single frame.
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
			if (rb.position.z > 100f || rb.position.z < -100 || rb.position.y > 100f || rb.position.y < -10f || rb.position.x > 200f || rb.position.x < -200f) {
				// Outside the box (x within ±200, y from -10 to 100, z within ±100), an unhit
				// target is removed at once; a hit one is left to its shrink coroutine.
				if (!am_i_hit) {
					print ("TOM Out of Bounds");
					instaDeath ();
				}
			}
		}
	}


	




	/// <summary>
	/// Before landing, only a collision with the object named Room_Floor matters; after landing,
	/// only launcher hits act. The landing branch runs once because it sets onFloor.
	/// </summary>
	void OnCollisionEnter(Collision collision) {

		if(!onFloor) {
			if(collision.gameObject.name == "Room_Floor") {

				source.clip = soundLand[UnityEngine.Random.Range (0, soundLand.Length)];
				source.Play ();

				// Swaps models and takes the Animator from the new one; Update's animation calls
				// rely on myanimation being set here.
				currentModel.SetActive(false);
				currentModel = transform.Find("PomohMain").gameObject;
				currentModel.SetActive(true);
				myanimation = currentModel.GetComponent<Animator>();

				onFloor = true;

				// A kinematic body with agent and controller enabled: from here the NavMeshAgent
				// moves the target.
				rb.isKinematic = true;
				agent.enabled = true;
				cc.enabled = true;

				isLive = true;

				switch (wpr1) {
				case 0: AddWaypoints1 ();
					break;
				case 1: AddWaypoints2 ();
					break;
				case 2: AddWaypoints3 ();
					break;
				}

				// ClosestPoint can pick the last index, and then GotoNextPoint calls reachedGoal
				// straight away.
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
				// Turns the effect so its up axis follows the contact normal; the effect is
				// destroyed after 1.5 s.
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
	/// Each set repeats its last waypoint. Because reaching the last index ends the walk, the
	/// duplicate lets the agent be sent to the real final point (index 3 here) before the goal
	/// fires. Each name must match an active scene object, or .transform on the null Find result
	/// throws.
	/// </summary>
	void AddWaypoints1 () {
		points = new Transform[5];
		points[0] = GameObject.Find ("WPA1").transform;
		points[1] = GameObject.Find ("WPA2").transform;
		points[2] = GameObject.Find ("WPA3").transform;
		points[3] = GameObject.Find ("WPA4").transform;
		points[4] = GameObject.Find ("WPA4").transform;
	}

	/// <summary>
	/// The same four points, walked from WPA4 back to WPA1.
	/// </summary>
	void AddWaypoints2 () {
		points = new Transform[5];
		points[0] = GameObject.Find ("WPA4").transform;
		points[1] = GameObject.Find ("WPA3").transform;
		points[2] = GameObject.Find ("WPA2").transform;
		points[3] = GameObject.Find ("WPA1").transform;
		points[4] = GameObject.Find ("WPA1").transform;
	}

	/// <summary>
	/// Starts at WPA3, so this path is one point shorter.
	/// </summary>
	void AddWaypoints3 () {
		points = new Transform[4];
		points[0] = GameObject.Find ("WPA3").transform;
		points[1] = GameObject.Find ("WPA2").transform;
		points[2] = GameObject.Find ("WPA1").transform;
		points[3] = GameObject.Find ("WPA1").transform;
	}


	// Activates the animation for reachingGoal, sets all true/false.
	public void reachedGoal() {

		// Set first so GotoNextPoint cannot call this again.
		haveReachedGoal = true;

		// Play Animation
		myanimation.Play ("Jump");

		// Add blocker that stops Pomoh from being Hit
		rb.isKinematic = false;
		agent.enabled = false;
		cc.enabled = false;
		objCollider.enabled = false;

		// Destroy it
		StartCoroutine (destroyme (0.75f));
	}
	



	/// <summary>
	/// Shakes the camera through the EZCameraShake singleton, using shakeLength as both the fade-in
	/// and the fade-out time.
	/// </summary>
	public void startShake() {

		EZCameraShake.CameraShaker.Instance.ShakeOnce(shakeMagnitude, shakeRoughness, shakeLength, shakeLength);
	}



	// HELPER FUNCTIONS ----------
	IEnumerator destroyme(float time) {
		// Set before the wait so the hit branch and endGameAct stay blocked during the delay;
		// total removal takes time plus 0.6 s.
		runonce = true;
		yield return new WaitForSeconds(time);
		StartCoroutine (PomohDisappear (0.6f));
	}



	/// <summary>
	/// A non-kinematic body, such as one flung after a hit or after reaching the goal, is destroyed
	/// at once. A target still walking is frozen in place with the Excited animation slowed to 0.8.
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


	/// <summary>
	/// Removes the target without the shrink, still giving back its availableTargets slot.
	/// </summary>
	void instaDeath() {
		GameControl.control.availableTargets--;
		Destroy (gameObject);
	}


	// covert into SLAM effect ---------------------------------------------
	IEnumerator PomohDisappear(float totalTime) {

		// Shrinks uniformly from the current x scale to a tenth of it over totalTime; halfway
		// through 0.6 s the scale is halfway. The effect object lerps from its current scale each
		// frame, so it eases toward a tenth of its first scale rather than moving linearly.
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
