/*
 * Handles a thrown projectile that plays a pitch-varied launch sound on spawn. It removes itself
 * after maxLife seconds, or maxLifeAfterDeath seconds after its first collision. On impact it adds
 * drag, caps its speed at 50 and hides all children. deactivatePayload then retags it away from
 * "LauncherObject" and shrinks its capsule collider, so scripts that compare that tag stop
 * reacting to it.
 */
using System.Collections;
using UnityEngine;

public class Weapon_Fork : MonoBehaviour {

	private Rigidbody thisRB;
	private float deltaTime;
	private float startTime;
	private float elapsedTime;
	public float maxLife = 4.0f;
	private bool killFlag;
	public float maxLifeAfterDeath = 3.0f;
	
	public AudioClip soundFx;
	public float minPitch = 1.5f;
	public float maxPitch = 2;

	private void Start () {
		startTime = Time.time;
		thisRB = this.GetComponent<Rigidbody>();
		
		SoundControl.control.playAdjustedPlayOneShot(soundFx, 2, 1, Random.Range(minPitch, maxPitch));
	}
		
	private void Update () {
		if(!killFlag) {
			this.deltaTime += (Time.deltaTime - this.deltaTime) * 0.1f;
			this.elapsedTime = Time.time - this.startTime;
		
			// With maxLife 4, an age of 4.2 s gives 4.2 % 60 = 4.2 > 4, which triggers immediate
			// destruction.
			if(this.elapsedTime % 60.0f > maxLife) {
				StartCoroutine(destroyme(0f));
				killFlag = true;
			}
		}
	}
	
	void OnCollisionEnter(Collision collision) {
		thisRB.drag = 1;
		thisRB.useGravity = true;
		// The speed is limited without changing its direction, e.g. a velocity of magnitude 80
		// becomes 50.
		thisRB.velocity = Vector3.ClampMagnitude(thisRB.velocity, 50f);
		
		// Children are hidden on every collision, not only the first.
		foreach(Transform child in transform) {
			child.gameObject.SetActive(false);
		}

		// killFlag makes the first impact the only one that deactivates the payload and schedules
		// destruction.
		if (!killFlag) {
			StartCoroutine(deactivatePayload(0));
			StartCoroutine(destroyme(maxLifeAfterDeath));
			killFlag = true;
		}
	}

	IEnumerator destroyme(float time) {
		yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
	
	IEnumerator deactivatePayload(float time) {
		yield return new WaitForSeconds(time);
		
		this.tag = "LauncherObjectInactive";
		thisRB.mass = 0.1f;
		thisRB.GetComponent<CapsuleCollider>().radius = 0.01f;
		thisRB.GetComponent<CapsuleCollider>().height = 0.05f;
	}	
}
