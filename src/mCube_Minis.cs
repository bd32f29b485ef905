/*
 * Starts each small cube asleep and reports impacts faster than 2 to miniCollision upward.
 */
using UnityEngine;

public class mCube_Minis : MonoBehaviour {
	void Awake() {
		GetComponent<Rigidbody>().Sleep();
	}
	
	private void OnCollisionEnter(Collision collision) {
		
		if (collision.relativeVelocity.magnitude > 2) {
			SendMessageUpwards("miniCollision");
		}
	}
}
