/*
 * Opens and closes a cabinet door at random intervals by rescheduling animateDoor with Invoke. The
 * door moves only while gameStatus is 1 and the linked crate_explosion still has HP. Once
 * currentHP reaches 0, the method stops rescheduling itself and the cycle ends.
 */
using UnityEngine;

public class Doors_Cabinet : MonoBehaviour {
	public crate_explosion CabinetDoorDmg;

	private Animator doorAnimation;
	private Transform doorTf;
	private bool doorClosed;

	void Start () {
		doorAnimation = GetComponent<Animator>();
		doorTf = transform.Find("Door");

		// The start state comes from the Door child's y rotation, and anything below 181 degrees
		// counts as closed.
		if (doorTf.localRotation.eulerAngles.y < 181) {
			doorClosed = true;
		} else {
			doorClosed = false;
		}
		Invoke("animateDoor", Random.Range(2f, 6f));
	}

	private void animateDoor () {
		float randTimeA = 4;
		// When the door does not move, both bounds stay 4, so the next check comes exactly 4 s
		// later.
		float randTimeB = 4;

		if (GameControl.control.gameStatus == 1 && CabinetDoorDmg.currentHP>0) {
			if (doorClosed) {
				randTimeA = Random.Range(2f, 3f);
				randTimeB = Random.Range(4f, 6f);
				// The integer overload of Random.Range excludes its maximum, so the opening speed
				// is 1 to 4 and the closing speed below is 2 to 8.
				doorAnimation.speed = Random.Range(1, 5);
				doorAnimation.Play("Open");
				doorClosed = false;
			} else {
				randTimeA = Random.Range(2f, 4f);
				randTimeB = Random.Range(5f, 9f);
				doorAnimation.speed = Random.Range(2, 9);
				doorAnimation.Play("Close");
				doorClosed = true;
			}
		}
		if (CabinetDoorDmg.currentHP > 0) {
			Invoke("animateDoor", (Random.Range(randTimeA, randTimeB)));
		}
	}
}
