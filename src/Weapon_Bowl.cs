/*
 * Flies the object along a scripted ballistic arc toward target coordinates read from the parent's
 * MyLauncher, then hands it over to the physics engine. Start caches the child transform and the
 * rigidbody, then starts SimulateProjectile. That coroutine waits 0.1 s, derives the launch speed
 * from a fixed 45 degree angle and artificalGravity, and moves the object each frame while
 * spinning the child. A collision sets collisionFlag, which ends the flight loop, turns gravity on
 * and schedules destruction. Update destroys the object once its age passes maxLife, and killFlag
 * lets only one of these paths start a destroy coroutine.
 */
using System.Collections;
using UnityEngine;

public class Weapon_Bowl : MonoBehaviour {
	private Rigidbody thisRB;
	private float deltaTime;
	private float startTime;
	private float elapsedTime;
	public float artificalGravity = 30.0f;
	private float launchAngle = 45.0f;
	public float maxLife = 5.0f;
	private bool killFlag;
	public float maxLifeAfterDeath = 5.0f;

	public Vector3 bowlLaunch = new Vector3(10.0f, 2500f, 3000f);

	private Transform Projectile;
	private Transform ProjectileStart;
	private Transform childObject;
	private Vector3 targetCoordinates;
		
	public AudioClip soundFx;
	public float minPitch = 1f;
	public float maxPitch = 1.2f;
	
	private IEnumerator bowlInstance;
	private bool collisionFlag;
	
	private void Start() {
		// Start needs a parent that carries MyLauncher, because the target is copied from it once,
		// here.
		MyLauncher myLauncher = transform.parent.GetComponent<MyLauncher>();		

		childObject = this.gameObject.transform.GetChild(0);

		startTime = Time.time;
		thisRB = GetComponent<Rigidbody>();
		
		Projectile = this.gameObject.transform;
		// Both fields hold the same transform, so the start position used in SimulateProjectile is
		// simply the current position, not a saved launch point.
		ProjectileStart = this.gameObject.transform;
		targetCoordinates = myLauncher.targetCoordinates;

		bowlInstance = this.SimulateProjectile();
		StartCoroutine(bowlInstance);
		
	}
	
	private void Update() {
		if(!killFlag) {
			this.deltaTime += (Time.deltaTime - this.deltaTime) * 0.1f;
			this.elapsedTime = Time.time - this.startTime;
			
			// With maxLife 5, an age of 5.1 s gives 5.1 % 60 = 5.1 > 5, so the object is destroyed
			// at once.
			if(this.elapsedTime % 60.0f > maxLife) {
				StartCoroutine(destroyme(0f));
				killFlag = true;
			}
		}
	}
	
	private void OnCollisionEnter(Collision collision) {
		collisionFlag = true;
		// Any contact switches the object from scripted movement to full physics simulation.
		thisRB.useGravity = true;
		thisRB.isKinematic = false;
		
		if (!killFlag) {
			StartCoroutine(destroyme(maxLifeAfterDeath));
			killFlag = true;
		}
	}
	
	private IEnumerator destroyme(float time) {
		yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
	
	private IEnumerator SimulateProjectile() {
		yield return new WaitForSeconds(0.1f);
		Projectile.position = ProjectileStart.position + new Vector3(0, 0, 0);
		
		float target_Distance = Vector3.Distance(Projectile.position, targetCoordinates);
			
		// The range formula R = v² sin(2θ) / g is solved for v². At 45° sin(90°) = 1, so v² =
		// distance × gravity. For example, distance 20 and gravity 30 give v² = 600 and v ≈ 24.5,
		// so Vx = Vy ≈ 17.3.
		float velocitySquared = target_Distance / (Mathf.Sin(2 * launchAngle * Mathf.Deg2Rad) / artificalGravity);
			
		float Vx = Mathf.Sqrt(velocitySquared) * Mathf.Cos(launchAngle * Mathf.Deg2Rad);
		float Vy = Mathf.Sqrt(velocitySquared) * Mathf.Sin(launchAngle * Mathf.Deg2Rad);
			
		// The horizontal speed is constant, so the flight time is distance / Vx, e.g. 20 / 17.3 ≈
		// 1.15 s.
		float flightDuration = target_Distance / Vx;
		
		// Translate below moves in local space, so this rotation makes local z point along the
		// line to the target.
		Projectile.rotation = Quaternion.LookRotation(targetCoordinates - Projectile.position);
			
		float elapse_time = 0;
		SoundControl.control.playAdjustedPlayOneShot(soundFx, 2, 1, Random.Range(minPitch, maxPitch));
		
		// The integer overload returns a value from 200 to 499, used as degrees per second for the
		// child's spin.
		float roationSpeed = Random.Range(200, 500);
		
		while (elapse_time < flightDuration) {
			// A collision ends the scripted flight early, so the physics set up after the loop
			// takes over from the contact.
			if (collisionFlag) {
				Debug.Log("Break Bowl");
				break;
			}
			
			// The vertical speed Vy - g·t is integrated one frame at a time, along with the
			// constant forward speed Vx.
			Projectile.Translate(0, (Vy - (artificalGravity * elapse_time)) * Time.deltaTime, Vx * Time.deltaTime);      
			
			childObject.Rotate(Vector3.right * Time.deltaTime * roationSpeed);

			elapse_time += Time.deltaTime;

			yield return null;
		}

		// This is reached either when the flight time runs out or after a collision break, and
		// from then on the rigidbody moves under normal physics.
		thisRB.useGravity = true;
		thisRB.isKinematic = false;

		// The force is applied in world axes, with its x part scaled by the target's x coordinate.
		thisRB.AddForce(targetCoordinates.x * bowlLaunch.x, bowlLaunch.y , bowlLaunch.z);
		yield return new WaitForSeconds(2.5f);
	}

}
