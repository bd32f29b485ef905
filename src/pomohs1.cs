/*
 * Plays its AudioSource on the first collision with a "LauncherObject"-tagged body; pomohHit
 * blocks any repeat.
 */
using UnityEngine;

public class pomohs1 : MonoBehaviour {
	public AudioClip soundHit;
	public bool pomohHit;
	AudioSource aSource;
			
	void Start() {
		aSource = GetComponent<AudioSource>();
	}
	
	void OnCollisionEnter(Collision collision) {

		if(collision.gameObject.CompareTag("LauncherObject") && !pomohHit) {
			pomohHit = true;
			aSource.Play();
		}
	}

}
