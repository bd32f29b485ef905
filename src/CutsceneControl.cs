/*
 * Runs a comic cutscene scene. Start stops the music, works out the current level, unlocks that
 * level and the next one in the session data, and writes both into the save file. Update advances
 * the Panoply comic one step per mouse click and increments currentLevel once on reaching
 * lastPanel.
 */
using Opertoon.Panoply;
using UnityEngine;
using UnityEngine.SceneManagement;

public class CutsceneControl : MonoBehaviour {
	public int pointerId;
	public int currentPanel;
	public bool runOnce = false;
	public int lastPanel = 1;

	void Start () {
		GameControl.control.bgmSource.Stop();

		string sceneName = string.Empty;

		// With no current level set, it is found by matching the active scene name in levelList;
		// otherwise the scene name comes from levelList so the save lookup can use it.
		if (GameControl.control.currentLevel<0) {
			sceneName = SceneManager.GetActiveScene().name;
			for (int i = 0; i < ScreenManager.control.levelList.Count; i++) {

				if (ScreenManager.control.levelList[i].levelSceneName == sceneName) {
					GameControl.control.currentLevel = i;
					GameControl.control.currentLevelName = sceneName;
					break;
				}
			}
		}
		else {
			sceneName = ScreenManager.control.levelList[GameControl.control.currentLevel].levelSceneName;
		}

		// CurrentSessionData must have an entry at currentLevel + 1, because the next level is
		// unlocked here too.
		GameControl.control.CurrentSessionData[GameControl.control.currentLevel].Unlocked = true;
		GameControl.control.CurrentSessionData[GameControl.control.currentLevel+1].Unlocked = true;

		//Save Data
		var Index = GameControl.control.currentLevel;

		int saveSceneIndex = 0;
		SaveFile saveFile = SaveFile.Load(false);
		// A known scene overwrites its saved entry and the one after it, appending that one when the
		// scene's entry ends the list. An unknown scene appends both. An empty save gets only the
		// current level.
		if (saveFile.SaveDataList.Count > 0) {
			saveSceneIndex = saveFile.getSceneIndex(sceneName);
			if (saveSceneIndex >= 0) {
				saveFile.SaveDataList[saveSceneIndex] = GameControl.control.CurrentSessionData[Index];
				if (saveSceneIndex + 1 < saveFile.SaveDataList.Count) {
					saveFile.SaveDataList[saveSceneIndex + 1] = GameControl.control.CurrentSessionData[Index + 1];
				}
				else {
					saveFile.SaveDataList.Add(GameControl.control.CurrentSessionData[Index + 1]);
				}
			}
			else {
				saveFile.SaveDataList.Add(GameControl.control.CurrentSessionData[Index]);
				saveFile.SaveDataList.Add(GameControl.control.CurrentSessionData[Index + 1]);
			}
		}
		else {
			saveFile.SaveDataList.Add(GameControl.control.CurrentSessionData[Index]);
		}

		// The save is written once per scene start, after the list has been updated.
		saveFile.Save();
		Debug.Log("SceneLoaded: " + sceneName);
	}

	void Update() {
		if (Input.touchCount > 0) {
			// pointerId is 0 while any touch is down and -1 otherwise; this method only sets the
			// field.
			pointerId = 0;
		}
		else {
			pointerId = -1;
		}

		//Panel Skip
		if (Input.GetMouseButtonDown(0) || Input.GetMouseButtonDown(1)) {
			// runOnce blocks all clicks after the last panel, so currentLevel goes up once. With
			// the default lastPanel 1, this happens on the click that brings targetStep to 1.
			if (!runOnce) {
				Debug.Log("NextPanel");
				PanoplyCore.IncrementStep();
				currentPanel = PanoplyCore.targetStep;
				if (currentPanel == lastPanel) {
					runOnce = true;
					GameControl.control.currentLevel += 1;
				}
			}
		}
	}
}
