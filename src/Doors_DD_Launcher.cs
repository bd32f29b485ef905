/*
 * Implements spawnPoint by opening a double door, throwing a prefab out of it, and closing the
 * door again. spawnTarget opens the door and sets a close time 3 s ahead. After 0.5 s it
 * instantiates the prefab, sets up its movement script and pushes it out, and doorBusy stays true
 * until 2 s after the throw. Update closes the door whenever its close time has passed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Doors_DD_Launcher : MonoBehaviour, spawnPoint {
	public int doorType = 0;
	private float startTime;
	private float elapsedTime;
	/// <summary>
	/// Close time in seconds since Start; starting at 0 means a door that begins open closes on the
	/// first Update.
	/// </summary>
	private float doorOpenTime;

	private Animator doorAnimation;
	private Transform doorTf;
	/// <summary>
	/// Shared by every launcher: the state the last door to move left, for MetalDamage. Each
	/// launcher opens and closes from its own state, isClosed.
	/// </summary>
	public static bool doorClosed;
	bool isClosed;

    public bool doorBusy = false;
    Vector3 popForce;
    public GameObject prefabObject;

    Rigidbody currentModelRB;
	Animator currentModelAnim;

	void Start () {
		startTime = Time.time;
		doorOpenTime = 0;
		doorAnimation = GetComponent<Animator>();
		doorTf = transform.Find("DoorLeft");

		if (doorTf.localRotation.eulerAngles.y < 1) {
			doorClosed = isClosed = true;
		} else {
			doorClosed = isClosed = false;
		}

		if (doorType == 0) {
			Invoke("animateDoor", Random.Range(2f, 6f));
		}
	}

	void Update () {
		elapsedTime = Time.time - startTime;
		// elapsedTime and doorOpenTime use the same Start-relative clock, so a door opened by
		// spawnTarget closes about 3 s later.
		if (doorOpenTime < elapsedTime && !isClosed) {
			doorControl("close");
		}
	}

	public void spawnTarget() {
        doorBusy = true;

        doorOpenTime = (Time.time - startTime) + 3f;
		doorControl("open", 2f);
		StartCoroutine(launchPrefab(.5f));
	}

	/// <summary>
	/// Any action other than "open" closes the door, at the given Animator speed.
	/// </summary>
	void doorControl(string doorAction = "close", float doorSpeed = 2f) {
		if (doorAction == "open") {
			doorAnimation.speed = doorSpeed;
			doorAnimation.Play("Cabinet_DD_Opening");
			doorClosed = isClosed = false;
		}
		else {
			doorAnimation.speed = doorSpeed;
			doorAnimation.Play("Cabinet_DD_Closing");
			doorClosed = isClosed = true;
		}
	}

	//SPAWN AND THROW TARGET
	IEnumerator launchPrefab(float time) {
		yield return new WaitForSeconds(time);

        // The prefab appears at a fixed world offset of (-5, 1, 5) from the launcher.
        Vector3 thisPosition = transform.position+new Vector3(-5,1,5);
        GameObject currentModel = Instantiate(prefabObject, thisPosition, Quaternion.identity);
		currentModelAnim = currentModel.GetComponentInChildren<Animator>();
		currentModelAnim.Play("Cannonball");

        MoveToAlt8 objScript8 = currentModel.GetComponentInChildren<MoveToAlt8>();
        // Level08 prefabs are set up through MoveToAlt8 and all others through MoveToAlt4, so the
        // matching script must be in the prefab's children.
        if (GameControl.control.currentLevelName == "Level08") {
            objScript8.isLaunched = false;
            objScript8.wpr1 = 3;
        } else {
            MoveToAlt4 objScript4 = currentModel.GetComponentInChildren<MoveToAlt4>();
            objScript4.isLaunched = false;
            objScript4.wpr1 = 3;
        }


        // The prefab is turned 270 degrees about y and pushed with (-600, 600, -400) in one
        // AddForce call.
        popForce = new Vector3(-600, 600, -400);
        currentModel.transform.rotation = Quaternion.Euler(0, 270, 0);
        currentModelRB = currentModel.GetComponentInChildren<Rigidbody>();
        currentModelRB.AddForce(popForce);


        // doorBusy clears 2 s after the throw, which is 2.5 s after spawnTarget.
        StartCoroutine(doorStateDelay(2f));

    }


    //FREE THE DOOR AFTER A DELAY
    IEnumerator doorStateDelay(float time) {
        yield return new WaitForSeconds(time);
        doorBusy = false;
    }



}
