/*
 * Handles an object that reacts once when disturbed. A "Tom"-tagged trigger entry, any collision
 * while setCollisionToAny is set, or a "LauncherObject" hit makes the rigidbody non-kinematic. It
 * then applies an explosion force from a randomized point nearby and plays hitSound. Launcher hits
 * always score under "pan_hanging" and can spawn an effect at the contact point; the other two
 * paths score only when setPointsToAny is set. runOnce gates these reactions, while runOnce2
 * separately lets Update play hitfloorSound once when the object tips over.
 */
using UnityEngine;

public class obj_sleeping : MonoBehaviour {
	Rigidbody rb;
	public AudioClip hitSound;
	public AudioClip hitfloorSound;
	AudioSource source;
	public bool setCollisionToAny;
	public bool setPointsToAny;
	bool runOnce = true;
	bool runOnce2 = true;
	
	public GameObject ChaosPointFX;
	public float ChaosPointScale = 2;

	void Start() {
		rb = GetComponent<Rigidbody>();
	}

	void Update() {
		// rotation.z is a quaternion component, not an angle. For a pure z rotation it equals
		// sin(θ/2), so a value above 0.7 means a tilt of roughly 89° or more.
		if (rb.transform.rotation.z > 0.7f || rb.transform.rotation.z < -0.7f) {
			if (runOnce2) {
				source = GetComponent<AudioSource>();
				source.PlayOneShot(hitfloorSound);
				runOnce2 = false;
			}
		}
	}

	void OnTriggerEnter(Collider collider) {
		if (collider.CompareTag("Tom") && runOnce) {
			rb.isKinematic = false;
			// The integer overloads give x from -2 to 1 and y from 0 to 3, with z fixed at 5 in
			// world units from the object.
			Vector3 forcePosition = new Vector3(Random.Range(-2,2),Random.Range(0,4),5);
			float forceRate = Random.Range(-100f,100f);
			GetComponent<Rigidbody>().AddExplosionForce(forceRate, transform.position + forcePosition, 10.0f);
			source = GetComponent<AudioSource>();
			source.pitch = 2;
			source.PlayOneShot(hitSound);
			
			if(setPointsToAny) {
				GameControl.control.playerHitType[1]++;
				GameControl.control.increaseScore("pan_hanging", true);
			}
			runOnce = false;
		}
	}
	
	//Always get scored if setCollisionToAny is true
	void OnCollisionEnter(Collision collision) {
		
		// This branch comes first, so with setCollisionToAny set even a launcher hit gets the weak
		// ±100 force and scores only if setPointsToAny is also set.
		if(setCollisionToAny && runOnce) {
			rb.isKinematic = false;
			Vector3 forcePosition = new Vector3(Random.Range(-2,2),Random.Range(0,4),5);
			float forceRate = Random.Range(-100f,100f);
			GetComponent<Rigidbody>().AddExplosionForce(forceRate, transform.position + forcePosition, 10.0f);
			source = GetComponent<AudioSource>();
			source.pitch = 2;
			source.PlayOneShot(hitSound);
			
			if(setPointsToAny) {
				GameControl.control.playerHitType[1]++;
				GameControl.control.increaseScore("pan_hanging", true);
			}
			runOnce = false;
		}
		
		//Hit by launcher object
		else if (collision.gameObject.tag == "LauncherObject" && runOnce) {
			rb.isKinematic = false;
			Vector3 forcePosition = new Vector3(Random.Range(-2,2),Random.Range(0,4),5);
			// Launcher hits use a force of 6000 to 10000, far stronger than the ±100 of the other
			// paths.
			float forceRate = Random.Range(6000f,10000f);
			GetComponent<Rigidbody>().AddExplosionForce(forceRate, transform.position + forcePosition, 10.0f);
			source = GetComponent<AudioSource>();
			source.PlayOneShot(hitSound);
						
			GameControl.control.playerHitType[1]++;
			GameControl.control.increaseScore("pan_hanging", true);
			
			if(ChaosPointFX) {
				// The effect is placed at the first contact point of the collision.
				ContactPoint cp = collision.contacts[0];
				Quaternion spawnRotation = Quaternion.Euler(0, 180 , 0);
				Vector3 spawnPosition = cp.point;
				GameObject fx = Instantiate(ChaosPointFX, spawnPosition, spawnRotation);
				fx.transform.localScale = fx.transform.localScale * ChaosPointScale;
				Destroy(fx, 1.5f);
			}
			runOnce = false;
		}
		
		//Cabinet Door
		else if (collision.gameObject.name.StartsWith("Cabinet") && runOnce) {

			// A cabinet hit only plays the floor sound and leaves the body kinematic, but it still
			// uses up runOnce, so no later hit gets a reaction.
			source = GetComponent<AudioSource>();
			source.PlayOneShot(hitfloorSound);
			runOnce = false;
		}
	}
}
