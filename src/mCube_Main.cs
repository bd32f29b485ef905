/*
 * Relays each collision to mCubeCollision on this object and its ancestors.
 */
using UnityEngine;

public class mCube_Main : MonoBehaviour {
	private void OnCollisionEnter(Collision collision) {
		SendMessageUpwards("mCubeCollision", collision);
	}
}
