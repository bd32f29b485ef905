/*
 * Holds button handlers that send the player to other screens. Each handler does nothing while
 * GameControl.control.buttonLock is set. Otherwise it restores normal time scale, sets the lock,
 * resets the score and plays the click. It then finds the object named ScreenManager and calls its
 * navigation method. Nothing in this class clears the lock, so a handler fires at most once until
 * other code releases it.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class SceneManagerButton : MonoBehaviour {

	/// <summary>
	/// Set in Start, so it points at the last instance whose Start ran.
	/// </summary>
	public static SceneManagerButton control;
	private GameObject manager;

	void Start(){
		control = this;
	}

	public void toMenu(){
		if (!GameControl.control.buttonLock) {
			// Time.timeScale persists across scene loads, so it is reset to normal speed before
			// leaving.
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			// GameObject.Find only sees active objects, so an inactive or renamed ScreenManager
			// leaves manager null.
			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toMenu ();
		}
	}

	public void toTutorial(){
		if (!GameControl.control.buttonLock) {
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toTutorial ();
		}
	}

	public void toNextLevel(){
		if (!GameControl.control.buttonLock) {
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			manager = GameObject.Find ("ScreenManager");
			// The first argument is a level offset: 1 here, -1 for the previous level and 0 for a
			// restart.
			manager.GetComponent<ScreenManager> ().toTargetLevel (1, true);
		}
	}

	public void toPreviousLevel(){
		if (!GameControl.control.buttonLock) {
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toTargetLevel (-1, true);
		}
	}


	public void toRestartLevel(){
		if (!GameControl.control.buttonLock) {
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toTargetLevel (0, true);
		}
	}

	public void toRestartLevelEvent(){
		if (!GameControl.control.buttonLock) {
			// Requires at least one entry in EventSessionData; the first entry's eventLevel
			// becomes the event index, and eventFlag is set before the reload.
			GameControl.control.eventIndex = GameControl.control.EventSessionData[0].eventLevel;
			GameControl.control.eventFlag = true;

			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toTargetLevel (0, true);
		}
	}

	public void toRestartLevelX(int opt){
		if (!GameControl.control.buttonLock) {
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			GameControl.control.customParameterFlag = true;
			// Stores opt, with a flag marking that a custom value has been set.
			GameControl.control.customParameter = opt;

			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toTargetLevel (0, true);
		}
	}

	public void toShowcase(){
		if (!GameControl.control.buttonLock) {
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toShowcase ();
		}
	}

	public void toComingSoon(){
		if (!GameControl.control.buttonLock) {
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toComingSoon ();
		}
	}

	public void toLevelSelect(){
		if (!GameControl.control.buttonLock) {
			Time.timeScale = 1.0f;
			GameControl.control.buttonLock = true;
			GameControl.control.resetScore ();
			GameControl.control.buttonClick ();

			manager = GameObject.Find ("ScreenManager");
			manager.GetComponent<ScreenManager> ().toLevelSelect ();
		}
	}
}
