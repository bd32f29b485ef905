/*
 * Starts the attached Animator in a state chosen by mode: 0 Excited, 1 Running, any other value
 * Idle.
 */
using UnityEngine;

public class ztest : MonoBehaviour {

	public int mode;

	private Animator objAnimator;

	void Start (){
		objAnimator = GetComponent<Animator>();

		switch(mode){
		case 0:
			objAnimator.Play("Excited");
			break;
		case 1:
			objAnimator.Play("Running");
			break;
		default:
			objAnimator.Play("Idle");
			break;
		}
	}
	void Update (){

	}
}
