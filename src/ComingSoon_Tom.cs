/*
 * Drives a Tom character that starts as a physics body and becomes a NavMesh walker once it lands.
 * The first Floor collision makes the Rigidbody kinematic, enables the agent and
 * CharacterController, and sets tomActive. While on the floor, Update patrols the points array in
 * order and grows the object toward targetScale. A LauncherObject hit while active is scored once,
 * returns the body to physics with a push, and starts a shrink that destroys the object.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.AI;

public class ComingSoon_Tom : MonoBehaviour {
	public Transform[] points;
	private int destPoint = 0;
	private NavMeshAgent agentTom = null;
	public Animator animTom;
	public static int stageTom;
	CharacterController cc;
	Rigidbody rb;
	public bool onFloor;
	public GameObject pe1;
	public GameObject pe2;
	public GameObject pe3;
	public bool tomActive;
	bool tomHit;
	bool tomDead;
	AudioSource aSource;
	public AudioClip tomHitFx;

	Vector3 startScale;
	bool startGrowth = true;
	/// <summary>
	/// Multiplies the scale captured in Start; growth runs once and ends when startGrowth is
	/// cleared.
	/// </summary>
	public float targetScale=1.4f;
	float growthSpeed=0.005f;
	public bool reachedEndDestory;

	void Start() {
		aSource = GetComponent<AudioSource>();
		agentTom = GetComponent<NavMeshAgent>();
		animTom = GetComponent<Animator>();
		cc = GetComponent<CharacterController>();
		rb = GetComponent<Rigidbody>();

		startScale = transform.localScale;
	}

	void Update() {
		if (onFloor) {
			// Choose the next destination point when the agent gets close to the current one.
			if (agentTom.isActiveAndEnabled && !agentTom.pathPending && agentTom.remainingDistance < 0.5f) {
				GotoNextPoint();
			}

			if (startGrowth) {
				// The Lerp factor is Time.time * growthSpeed, so it rises with play time: at 20 s
				// it is 0.1. Once y passes 95% of the target the scale snaps to it, so with
				// startScale.y 1 and targetScale 1.4 it snaps to 1.4 above 1.33.
				transform.localScale = Vector3.Lerp(transform.localScale, startScale * targetScale, Time.time * growthSpeed);
				if (transform.localScale.y > startScale.y * targetScale * 0.95) {
					startGrowth = false;
					Vector3 newScale = new Vector3(startScale.x * targetScale, startScale.y * targetScale, startScale.z * targetScale);
					transform.localScale = newScale;
				}
			}

		}
	}

	void OnCollisionEnter(Collision collision) {
		// A name or tag of Floor both count, and !onFloor makes the switch to NavMesh control
		// happen on the first landing only.
		if ((collision.gameObject.name == "Floor" || collision.gameObject.CompareTag("Floor")) && !onFloor) {
			onFloor = true;
			rb.isKinematic = true;
			agentTom.enabled = true;
			cc.enabled = true;
			animTom.Play("TomRun");
			pe1.SetActive(true);
			pe2.SetActive(true);
			tomActive = true;
		}
		else if (collision.gameObject.CompareTag("LauncherObject")) {
			// tomHit limits scoring to one hit, and hits before tomActive is set are ignored.
			if (!tomHit && tomActive == true) {
				tomHit = true;
				pe3.SetActive(true);
				GameControl.control.playerHits++;
				GameControl.control.playerHitType[(int)GameControl.GameControlkHitType.NormalTomato]++;
				GameControl.control.increaseScore("tomato_normal",true);
				aSource.PlayOneShot(tomHitFx);
				// Physics is restored and the agent and controller are disabled so the 2000-unit
				// push along +z moves the body; one second later the shrink starts.
				rb.isKinematic = false;
				agentTom.enabled = false;
				cc.enabled = false;
				rb.AddForce(0,0, 2000);
				StartCoroutine(PomohDisappear(1f, 1f));
			}
		}

	}

	public void GotoNextPoint() {
		// Returns if no points have been set up
		if (points.Length == 0) {
			return;
		}

		// Set the agent to go to the currently selected destination.
		agentTom.destination = points[destPoint].position;

		// Choose the next point in the array as the destination,
		// cycling to the start if necessary.
		destPoint = (destPoint + 1) % points.Length;

		// The wrap to index 0 happens in the call that sends Tom toward the last point: with three
		// points, the third call sets points[2] as the destination and then destroys the object.
		if(reachedEndDestory && destPoint==0) {
			Destroy(gameObject);
		}

	}

	IEnumerator PomohDisappear(float time, float totalTime) {
		yield return new WaitForSeconds(time);
		// tomDead keeps a second shrink from running if this coroutine is started again.
		if(!tomDead) {
			tomDead = true;
			Vector3 startScale = transform.localScale;
			// Shrinks uniformly from the current x scale to a tenth of it over totalTime, e.g. 1.4
			// to 0.14 over 1 s, then sets the exact end scale before destroying the object.
			var endScale = startScale.x / 10;

			var startTime = Time.time;
			while (Time.time < startTime + totalTime) {
				var scale = Mathf.Lerp(startScale.x, endScale, (Time.time - startTime) / totalTime);
				transform.localScale = new Vector3(scale, scale, scale);
				yield return null;
			}
			transform.localScale = new Vector3(endScale, endScale, endScale);
			Destroy(gameObject);
		}
	}
}
