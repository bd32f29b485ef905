/*
 * Holds the main save game, serialized to XML as savefile.txt with one SaveData per level. Load
 * deserializes the file, creating it first when it is missing or when newFile is set. With
 * checkversion set, any entry whose version differs from GameControl's current version causes the
 * file to be rebuilt. createNewSaveFile writes an empty document, reloads it, and fills both
 * CurrentSessionData and the file's list from ScreenManager's level list, so both lists hold the
 * same SaveData objects.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;

[XmlRoot("SaveFileData")]
public class SaveFile{
	
	private static string emptyXML = 
		"<?xml version=\"1.0\" encoding=\"UTF-8\"?><SaveFileData><SaveDataList /></SaveFileData>";

	private static string fileName = Application.persistentDataPath + "/savefile.txt";
	
	public string PlayerName = "Chef";

	[XmlAttribute("SaveFormatVersion")]
	public int SaveFormatVersion = 1;
	public int eventHighscore;
	public long eventLastAttempt;
	public int eventAttempts;
	public int eventLastId;
	public bool[] chefAprons = new bool[6];
	public int customChefApronLogo; //0 default, 1-3 logo sample
	
	[XmlArray("SaveDataList")]
	[XmlArrayItem("SaveData")]
	public List<SaveData> SaveDataList = new List<SaveData>();
	
	public void Save(){
		var serializer = new XmlSerializer(typeof(SaveFile));
		using (var stream = new StreamWriter(fileName, false, Encoding.UTF8))
		{
			Debug.Log ("Saving Game Data");
			serializer.Serialize(stream, this);
		}
	}

	/// <summary>
	/// Returns the file text as it is; StreamReader throws if the file does not exist.
	/// </summary>
	public static string RequestRawSaveData(){
		StreamReader reader = new StreamReader(fileName); 
		string content = reader.ReadToEnd(); 
		reader.Close(); 
		return content;
	}
	
	public static SaveFile Load(bool newFile = false, bool checkversion = false){
		var serializer = new XmlSerializer(typeof(SaveFile));
		// createNewSaveFile calls Load with newFile false after writing the file, so this branch
		// does not run a second time for that call.
		if (!File.Exists (fileName) || newFile) 
		{
			createNewSaveFile ();
		}
		using (var stream = new FileStream(fileName, FileMode.Open)) 
		{
			Debug.Log ("Loading Save File:" + fileName);
			var tempdata = serializer.Deserialize (stream) as SaveFile;

			bool outdated = false;

			if (checkversion) {
				for (int i = 0; i < tempdata.SaveDataList.Count; i++) {
					if (tempdata.SaveDataList [i].version != GameControl.control.CurrentSaveVersion) {
						Debug.Log ("Current Save File is obsolete: Deleting Old Save File");
						outdated = true;
					}
				}
			}

			if (outdated) {
				// Closed early because createNewSaveFile rewrites this same file.
				stream.Close ();
				GameControl.control.CurrentSessionData.Clear ();
				createNewSaveFile ();
				using (var streamx = new FileStream (fileName, FileMode.Open)) {
					return serializer.Deserialize (streamx) as SaveFile;
				}
			} else {
				return tempdata;
			}
		}
	}


	/// <summary>
	/// Returns the index of the last entry whose scene name matches, or -1 when none do.
	/// </summary>
	public int getSceneIndex(string sceneName){
		int index = -1;
		for (int i = 0; i < this.SaveDataList.Count; i++) {
			if (this.SaveDataList [i].levelSceneName == sceneName) {
				index = i;
			}
		}
		return index;
	}
	
	public static void createNewSaveFile(){
		Debug.Log("Creating New Save File");
		// The file must be written before Load is called, otherwise Load would find no file and
		// call back into this method.
		File.WriteAllText(fileName, emptyXML);
		var file = Load(false, false);
		
		// Cleared so that CurrentSessionData[i] is always the entry just added in each pass of the
		// loop.
		GameControl.control.CurrentSessionData.Clear ();
		
		for (int i = 0; i < ScreenManager.control.levelList.Count; i++) {
			SaveData sessionData = new SaveData ();
			sessionData.Level = i;
			sessionData.levelSceneName = ScreenManager.control.levelList [i].levelSceneName;
			sessionData.Unlocked = false;
			sessionData.levelType = ScreenManager.control.levelList [i].levelType;
			sessionData.version = GameControl.control.CurrentSaveVersion;
			GameControl.control.CurrentSessionData.Add (sessionData);
			file.SaveDataList.Add (GameControl.control.CurrentSessionData [i]);
		}
		
		file.Save ();
	}
}
