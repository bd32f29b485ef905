/*
 * Opens and closes a double door at random intervals through animateDoor, which reschedules itself
 * with Invoke and moves the door only while gameStatus is 1. Each move updates both the door's own
 * isClosed and the shared static doorClosed.
 */
using UnityEngine;

public class Doors_DD : MonoBehaviour {
    private Animator doorAnimation;
    private Transform doorTf;
    /// <summary>
    /// Shared by every door of this type: the state the last door to move left, for the readers
    /// (MoveToAlt, MetalDamage). Each door moves from its own state, isClosed.
    /// </summary>
    public static bool doorClosed;
    bool isClosed;
    bool firstTime = true;

    void Start() {
        doorAnimation = GetComponent<Animator>();
        doorTf = transform.Find("DoorLeft");

        // The DoorLeft child's y rotation sets the start state, and under 1 degree counts as
        // closed.
        if (doorTf.localRotation.eulerAngles.y < 1) {
            doorClosed = isClosed = true;
        }
        else {
            doorClosed = isClosed = false;
        }
        Invoke("animateDoor", Random.Range(6f, 10f));
    }

    void animateDoor() {
        float randTimeA = 4;
        float randTimeB = 4;

        if (GameControl.control.gameStatus == 1) {
            firstTime = false;
            if (isClosed) {
                randTimeA = Random.Range(2f, 3f);
                randTimeB = Random.Range(4f, 6f);
                // The integer Random.Range excludes its maximum, so the opening speed is 1 to 4
                // and the closing speed is 2 to 8.
                doorAnimation.speed = Random.Range(1, 5);
                doorAnimation.Play("Cabinet_DD_Opening");
                doorClosed = isClosed = false;
            }
            else {
                randTimeA = Random.Range(2f, 4f);
                randTimeB = Random.Range(5f, 9f);
                doorAnimation.speed = Random.Range(2, 9);
                doorAnimation.Play("Cabinet_DD_Closing");
                doorClosed = isClosed = true;
            }
        }
        // Until the door has moved once, checks repeat every 6 to 10 s. After that an idle check
        // waits exactly 4 s, and a move picks a delay between two randomized bounds, e.g. 2–3 s
        // and 4–6 s after opening.
        if (firstTime) {
            randTimeA = 6f;
            randTimeB = 10f;
        }

        Invoke("animateDoor", (Random.Range(randTimeA, randTimeB)));
    }
}
