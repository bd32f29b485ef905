/*
 * Keeps the highscore table as XML in the persistent data folder. Load seeds a missing file with a
 * five-entry default table and then deserializes it from disk. Save overwrites the file with the
 * current list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;

[XmlRoot("HighscoreFileData")]
public class HighscoreFile{

	/// <summary>
	/// The default table written on first load has scores from 20000 to 100000 in steps of 20000,
	/// each with time, ko and attack set to 10.
	/// </summary>
	private static string emptyXML = 
		"<?xml version=\"1.0\" encoding=\"UTF-8\"?>" +
		"<HighscoreFileData>" +
			"<HighscoreDataList>" +
				"<HighscoreData>" +
					"<score>20000</score>" +
					"<time>10</time>" +
					"<ko>10</ko>" +
					"<attack>10</attack>" +
					"<date>20180101000000</date>" +
				"</HighscoreData>" +
				"<HighscoreData>" +
					"<score>40000</score>" +
					"<time>10</time>" +
					"<ko>10</ko>" +
					"<attack>10</attack>" +
					"<date>20180101000000</date>" +
				"</HighscoreData>" +
				"<HighscoreData>" +
					"<score>60000</score>" +
					"<time>10</time>" +
					"<ko>10</ko>" +
					"<attack>10</attack>" +
					"<date>20180101000000</date>" +
				"</HighscoreData>" +
				"<HighscoreData>" +
					"<score>80000</score>" +
					"<time>10</time>" +
					"<ko>10</ko>" +
					"<attack>10</attack>" +
					"<date>20180101000000</date>" +
				"</HighscoreData>" +
				"<HighscoreData>" +
					"<score>100000</score>" +
					"<time>10</time>" +
					"<ko>10</ko>" +
					"<attack>10</attack>" +
					"<date>20180101000000</date>" +
				"</HighscoreData>" +
			"</HighscoreDataList>" +
		"</HighscoreFileData>";

	private static string fileName = Application.persistentDataPath + "/highscore.txt";

	[XmlArray("HighscoreDataList")]
	[XmlArrayItem("HighscoreData")]
	public List<HighscoreData> HighscoreDataList = new List<HighscoreData>();

	public void Save(){
		var serializer = new XmlSerializer(typeof(HighscoreFile));
		// Append is false, so every save replaces the whole file, written as UTF-8.
		using (var stream = new StreamWriter(fileName, false, Encoding.UTF8))
		{
			Debug.Log ("Saving Highscore Data");
			serializer.Serialize(stream, this);
		}
	}

	public static HighscoreFile Load(){
		var serializer = new XmlSerializer(typeof(HighscoreFile));

		// Ensures the FileStream below can open the file, since FileMode.Open throws when the file
		// is missing.
		if (!File.Exists (fileName)) 
		{
			Debug.Log ("Creating Highscore Save File");
			File.WriteAllText(fileName, emptyXML);
		}

		// The stream is disposed on return, which releases the file for the next Save.
		using (var stream = new FileStream(fileName, FileMode.Open)){
			Debug.Log ("Loading Highscores:" + fileName);
			return serializer.Deserialize(stream) as HighscoreFile;
		}
	}
}
