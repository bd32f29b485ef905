/*
 * Plays soundFx once for each collision with an object on physics layer 11.
 */
using UnityEngine;

public class champagneBottle : MonoBehaviour {
 	AudioSource aSource;
	 
	public AudioClip soundFx;
	 
	private void Start () {
		aSource = GetComponent<AudioSource>();
	}

	private void OnCollisionEnter(Collision collision) {
		
		if (collision.gameObject.layer == 11) {
			aSource.PlayOneShot(soundFx);
		}
	}
}
