/*
 * A serializable description of one level: scene name, display names, type and score thresholds,
 * read through SceneFile. getValues dumps all public fields by reflection for logging.
 */
using System.Xml.Serialization;
using System.Reflection;
using System;

[Serializable]
public class SceneData {
	[XmlAttribute("level")]
	public int Level;
	public int levelType;

	public string levelSceneName;
	public string levelDisplayName;
	public string levelDisplayNameShort;

	public int levelMaxScore;
	public int scoreTier1;
	public int scoreTier2;
	public int scoreTier3;

	public string getValues(){
		string values = string.Empty;

		foreach (FieldInfo field in this.GetType().GetFields()){
			values += "(" + field.Name + "=" + field.GetValue (this) + ") ";

		}

		return values;
	}
}
