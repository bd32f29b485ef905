/*
 * Reads the level list from XML text in a TextAsset, where each element under SceneDataList is
 * named LevelList.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using UnityEngine;

[XmlRoot("SceneFileData")]
public class SceneFile{

	[XmlArray("SceneDataList")]
	[XmlArrayItem("LevelList")]
	public List<SceneData> SceneDataList = new List<SceneData>();

	public void Save(){
	}

	public static SceneFile Load (TextAsset txtAsset){

		var serializer = new XmlSerializer (typeof(SceneFile));

		// A missing asset gives an empty list instead of an exception.
		if(!txtAsset){
			Debug.Log ("SceneList Not Found");
			return new SceneFile();
		}

		using (var stream = new StringReader(txtAsset.text)) 
		{
			Debug.Log ("Loading Scene File:");
			return serializer.Deserialize(stream) as SceneFile;
		}
	}

	/// <summary>
	/// The last match wins, and -1 is returned when no scene has that name.
	/// </summary>
	public int getSceneIndex(string sceneName){
		int index = -1;
		for (int i = 0; i < this.SceneDataList.Count; i++) {
			if (this.SceneDataList [i].levelSceneName == sceneName) {
				index = i;
			}
		}
		return index;
	}
}
