/*
 * Runs a window that breaks once: either a collider tagged "Tom" or "RolliCauli" enters its
 * trigger, or a collision's relative speed exceeds glassStrength. Breaking swaps windowObj for
 * shardsObj, plays a pitch-varied sound and adds score under pointType, and isBroken blocks any
 * repeat.
 */
using UnityEngine;

public class glasswindow : MonoBehaviour {
	public bool isBroken;
	public float glassStrength = 10f;
	public GameObject windowObj;
	
	public GameObject shardsObj;
	
	public AudioClip[] soundFx;
	AudioSource aSource;
	
	public string pointType;

	void Start() {
		
		aSource = GetComponent<AudioSource>();
	}
	
	//Breaks glass when hit by Tom
	private void OnTriggerEnter(Collider collider) {
		if(!isBroken)	{
			
			if (collider.tag == "Tom" || collider.tag == "RolliCauli") {
				GetComponent<BoxCollider>().isTrigger = true;
				
				breakglass();
			}
		}
	}
	
	//Breaks glass during collisions
	private void OnCollisionEnter(Collision collision) {
		// With glassStrength 10, an impact at relative speed 12 breaks the glass and one at 8 does
		// not.
		if(collision.relativeVelocity.magnitude > glassStrength && !isBroken) {
			breakglass();
		}
    }
	
	
	//Breaks the glass
	private void breakglass() {
		GetComponent<BoxCollider>().isTrigger = true;
			
		isBroken = true;
		
		windowObj.SetActive(false);
		shardsObj.SetActive(true);
		
		aSource.pitch = Random.Range(0.8f, 1.2f);
		aSource.PlayOneShot(soundFx[0]);
		
		GameControl.control.increaseScore(pointType, true);
	}
}
