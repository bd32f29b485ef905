using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Hidden debug menu. Every action except the toggle and test scene ends by hiding the slb panel.
/// </summary>
public class secretlevelselect : MonoBehaviour {

	public GameObject slb;
	public Dropdown challengeSelect;
	public GameObject challengeButton;
	// hacky
	public TextAsset event1;
	public TextAsset event2;

	public void secretbutton(){
		if(slb.activeSelf)
			slb.SetActive(false);
		else
			slb.SetActive(true);
		
		
	}

	public void levelbutton(int level){
		GameControl.control.buttonClick();
		ScreenManager.control.toTargetLevel(level,true);
		slb.SetActive(false);
	}
	
	public void resetSaveData(){
		GameControl.control.CurrentSessionData.Clear();

		SaveFile sFile = SaveFile.Load(true, false);

		// A fresh array sized to the loaded file, so the apron count follows the file rather than
		// the old session.
		GameControl.control.chefAprons = new bool[sFile.chefAprons.Length];
		for(int n=0;n<sFile.chefAprons.Length;n++){
			GameControl.control.chefAprons[n] = sFile.chefAprons[n];
		}
		GameControl.control.customChefApronLogo = 0;
		// close menu.
		slb.SetActive(false);

	}

	public void unlockAllLevels(){
		for(int i=0;i<GameControl.control.CurrentSessionData.Count;i++){
			GameControl.control.CurrentSessionData[i].Unlocked = true;
		}
		
		// copy the unlocked levels into the savefile.
		SaveFile sFile = SaveFile.Load(false, false);
		// Copies by the file's count, so CurrentSessionData needs at least as many entries as
		// SaveDataList or indexing throws.
		for(int i=0;i<sFile.SaveDataList.Count;i++){
			sFile.SaveDataList[i] = GameControl.control.CurrentSessionData[i];
		}
		// resave level data
		sFile.Save();
		
		// close menu.
		slb.SetActive(false);


	}

	public void resetEventData(){
		GameControl.control.eventAttempts = 0;
		GameControl.control.eventHighscore = 0;
		GameControl.control.eventLastAttempt = 0;
		// eventRank is reset only in memory; just the other three fields are written to the file.
		GameControl.control.eventRank = 0;
		// save it	
		SaveFile sFile = SaveFile.Load(false, false);
		sFile.eventAttempts = GameControl.control.eventAttempts;
		sFile.eventHighscore = GameControl.control.eventHighscore;
		sFile.eventLastAttempt = GameControl.control.eventLastAttempt;
		sFile.Save();
		
		slb.SetActive(false);
	}

	public void changeChallengeOptions(){
		int seloption = challengeSelect.value;
		print ("ChallengeChange="+seloption);
		switch(seloption){
		// The dropdown index, event asset and score table cross over: option 0 uses event2 with
		// table 1, and option 1 uses event1 with table 0.
		case 0:// blueberry
			// set active to false
			OnlineClass.control.Active = false;
			// set to offline data
			OnlineClass.control.useOfflineData = true;
			OnlineClass.control.offlineEventData = event2;
			// reset highscores
			resetEventHighScores(1);
			// reload offline data
			reloadEventData();
			// set to active
			challengeButton.SetActive(true);
			break;
		case 1:// strawx
			// set active to false
			OnlineClass.control.Active = false;
			// set to offline data
			OnlineClass.control.useOfflineData = true;
			OnlineClass.control.offlineEventData = event1;
			// reset highscores
			resetEventHighScores(0);
			// reload offline data
			reloadEventData();
			// set to active
			challengeButton.SetActive(true);
			break;
		// Event data is cleared and not reloaded here, and the challenge button is hidden.
		case 2:// web
			OnlineClass.control.Active = false;
			OnlineClass.control.useOfflineData = false;
			// clear out event data.
			GameControl.control.EventSessionData.Clear();
			challengeButton.SetActive(false);
			break;
		}
	}

	// reloads event data after change has been made in dropdown.
	public void reloadEventData(){
		// clear out event data.
		GameControl.control.EventSessionData.Clear();
		// reload data out of file.
		EventFile eFile = EventFile.Load();

		// load into session list (array wont resize...)i think
		if(GameControl.control.EventSessionData.Count!=eFile.EventDataList.Count){
			GameControl.control.EventSessionData.Clear();
			for (int i=0; i<eFile.EventDataList.Count; i++) {
				GameControl.control.EventSessionData.Add (eFile.EventDataList[i]);
			}
		}

	}

	// resets event highscores to "default" given data file, which it loads
	public void resetEventHighScores(int opt=0){
		// clear out high score list
		GameControl.control.eventHighscores.Clear();
		HighscoreFile hFile = HighscoreFile.Load();
		// clear out highscore list
		hFile.HighscoreDataList.Clear();

		// generate scores based on option
		int[] scores = new int[5];
		// Any option other than 0 or 1 leaves all five scores at zero.
		switch(opt){
		case 0:
			scores[0] = 100000;
			scores[1] = 80000;
			scores[2] = 60000;
			scores[3] = 40000;
			scores[4] = 20000;
			break;
		case 1:
			scores[0] = 80000;
			scores[1] = 60000;
			scores[2] = 40000;
			scores[3] = 20000;
			scores[4] = 10000;
			break;
		}

		// generate new score list
		for (int i=0; i<scores.Length; i++) {
			GameControl.control.eventHighscores.Add(scores[i]);

			// save the same data to the file
			HighscoreData hsData = new HighscoreData();
			hsData.score = scores[i];
			hsData.time = 10;
			hsData.ko = 10;
			hsData.attack = 10;
			hsData.date = 20180101000000;
			print (hsData);
			hFile.HighscoreDataList.Add(hsData);
		}
		
		hFile.Save();
		OnlineClass.control.CalculateTiers ();
		OnlineClass.control.getTierRanking ();

	}

	// go to test scene
	public void loadTestScene(){
		// Additive, so the current scene stays loaded underneath.
		SceneManager.LoadScene("TwitterDemo",LoadSceneMode.Additive);
	}

	// reset all player preferences
	public void buttonResetPlayerPrefs(){
		// Removes every PlayerPrefs key. Session data already in memory is untouched.
		PlayerPrefs.DeleteAll();	
		slb.SetActive(false);
	}
}
