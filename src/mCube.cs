/*
 * Receives collision messages that child scripts pass up with SendMessageUpwards. A heavy, fast
 * hit on the main cube hides it and shows cubeContainer. It then applies an explosion around
 * exSource to nearby rigidbodies, adds score under pointValue and reveals any assigned hidden
 * objects. Hits from the small cubes are counted, and every tenth one plays a sound.
 */
using System.Collections;
using UnityEngine;

public class mCube : MonoBehaviour {
	public GameObject mainCube;
	public GameObject cubeContainer;
	AudioSource[] aSource;
	public string pointValue = "target01";
	public float exPower = 50f;
	public float exRadius = 3f;
	public Transform exSource;
	public float exUp;
	public float popStrength = 250f;
	
	public GameObject hiddenObject;
	private bool runHiddenObjectScript;
	
	public GameObject hiddenObject2;
	private bool runHiddenObjectScript2;
	
	public bool exploded;
	public int cubeCount;
	public bool test;

	void Start () {
		aSource = GetComponents<AudioSource>();
		
		if(hiddenObject) {
			// The flags are set once here, so hidden objects assigned after Start are never
			// revealed.
			runHiddenObjectScript = true;
		}
		
		if(hiddenObject2) {
			runHiddenObjectScript2 = true;
		}
	}
	
	void mCubeCollision(Collision collision) {
		// All conditions must hold: relative speed above 3, a rigidbody on the other object, and a
		// mass above 0.25. A body of mass 0.2 never breaks the cube, however fast it hits.
		if((collision.relativeVelocity.magnitude > 3) && collision.rigidbody != null && collision.rigidbody.mass > 0.25f && !exploded) {
			exploded = true;
			mainCube.SetActive(false);
			cubeContainer.SetActive(true);
			myExplosion();
			
			GameControl.control.increaseScore(pointValue, true);
		}
	}
	
	void miniCollision() {
		cubeCount++;
		// On the 10th, 20th and later counted hits, the first idle AudioSource on this object
		// plays. If every source is busy, nothing plays.
		if(cubeCount % 10 == 0) {
			for(int i = 0; i < aSource.Length; i++) {
				if(!aSource[i].isPlaying) {
					aSource[i].Play();
					break;
				}
			}
		}
	}
	
	void myExplosion() {
		Vector3 targetPos = exSource.transform.position;
		
		//Shock nearby objects
		Collider[] agents = Physics.OverlapSphere(targetPos, exRadius);
		foreach(Collider agent in agents) {
			Rigidbody rb = agent.GetComponent<Rigidbody>();
			if (rb != null) {
				rb.AddExplosionForce(exPower, targetPos, exRadius, exUp);
			}
		}
		
		if(runHiddenObjectScript) {
			StartCoroutine(hiddenObjectScript());
		}
		
		if(runHiddenObjectScript2) {
			hiddenObject2.SetActive(true);
		}
    }
	
	/// <summary>
	/// The object appears 0.2 s after the blast and pops upward with a random spin about y. Its
	/// BoxCollider is enabled only 0.3 s later.
	/// </summary>
	IEnumerator hiddenObjectScript() {
		yield return new WaitForSeconds(0.2f);
		
		hiddenObject.SetActive(true);
		Rigidbody rb = hiddenObject.GetComponent<Rigidbody>();
		
		rb.isKinematic = false;
        rb.AddForce(Vector3.up * popStrength);
        rb.AddTorque(Vector3.up * Random.Range(-500,500));
        
        yield return new WaitForSeconds(0.3f);
		hiddenObject.GetComponent<BoxCollider>().enabled = true;
    }
}
