/*
 * Pushes this rigidbody upward with a force of 1000 when the object is clicked.
 */
using UnityEngine;

public class _tmp : MonoBehaviour {

	Rigidbody lid;

	void Start() {
		lid = GetComponent<Rigidbody>();
	}
	
	void OnMouseDown() {
		lid.AddForce((Vector3.up * 1000));
	}
}
