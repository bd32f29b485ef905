/*
 * Runs a breakable crate that explodes on a physical collision. With onlyAffectedByLaucnher set,
 * only hits from bodies tagged "LauncherObject" count; otherwise any impact faster than
 * crateStrength counts. explodecrate makes the crate's own collider a trigger and its body
 * kinematic, then frees the side pieces and enables their colliders. It also pushes every
 * rigidbody within exRadius of mainBody outward, plays a pitch-varied sound and adds score.
 */
using System.Collections;
using UnityEngine;

public class crate_explosion2 : MonoBehaviour {
	AudioSource aSource;
	public AudioClip[] soundFx;

	public Rigidbody mainBody;
	public Rigidbody[] crateSides;

	public float crateStrength = 5f;
	public float currentHP;
	public float totalHP = 2f;

	public string pointValue = "cabinet_door";
	
	public bool destroyAfterBreak = false;
	public float exPower = 50000f;
	public float exRadius = 1000f;
	public float exUpforce;
	public bool exploded;
	public bool onlyAffectedByLaucnher;

	void Start() {
		currentHP = totalHP;
		
		mainBody = mainBody.GetComponent<Rigidbody>();
		
		for(int i = 0; i < crateSides.Length; i++) {
			crateSides[i] = crateSides[i].GetComponent<Rigidbody>();
		}
		
		aSource = GetComponent<AudioSource>();
	}

	void OnCollisionEnter(Collision collision) {
		
		//Only affected by launch
		if(onlyAffectedByLaucnher) {
			
			// This branch does not check exploded, so every launcher-tagged hit runs explodecrate
			// again and adds score again.
			if(collision.gameObject.CompareTag("LauncherObject")) {
				explodecrate();
			}
		}
		
		else if((collision.relativeVelocity.magnitude > crateStrength) && !exploded) {
			explodecrate();
		}
    }
	
	void explodecrate() {
		
		exploded = true;
		// A trigger collider produces no contacts, so after this the main body stops physically
		// blocking anything.
		GetComponent<BoxCollider>().isTrigger = true;
		GetComponent<Rigidbody>().isKinematic = true;
		
		for(int i = 0; i < crateSides.Length; i++) {
			crateSides[i].useGravity = true;
			crateSides[i].isKinematic = false;
			crateSides[i].GetComponent<BoxCollider>().enabled = (true);
		}
		
		Vector3 targetPos = mainBody.transform.position;
			
		// Shock nearby objects
		Collider[] agents = Physics.OverlapSphere(targetPos, exRadius);
		// The sides were made dynamic just before this, so they are among the rigidbodies pushed
		// by the blast.
		foreach(Collider agent in agents) {
			Rigidbody rb = agent.GetComponent<Rigidbody>();
			if (rb != null) {
				rb.AddExplosionForce(exPower, targetPos, exRadius, exUpforce);
			}
		}

		aSource.pitch = Random.Range(0.9f, 1.4f);
		aSource.PlayOneShot(soundFx[0]);
		
		GameControl.control.increaseScore(pointValue, true);
	}

	IEnumerator destroyme(float time) {
		yield return new WaitForSeconds(time);
        Destroy(this.gameObject);
    }
}
