/*
 * A serializable per-level record stored in SaveFile's list, holding unlock state, counters,
 * current session results and record values. Level and version are written as XML attributes.
 * SaveFile.Load compares version against the current save version to decide whether to rebuild the
 * file.
 */
using System.Xml.Serialization;
using System.Reflection;
using System;

[Serializable]
public class SaveData {
	[XmlAttribute("level")]
	public int Level;

	[XmlAttribute("version")]
	public int version;

	public string levelSceneName;
	public bool Unlocked;

	public int levelType;

	public int levelAttempts;
	public int levelFinishes;

	public int level1Star;
	public int level2Star;
	public int level3Star;

	public int Hits_00;
	public int Hits_01;
	public int Hits_02;
	public int Hits_03;

	public int Hits_A0; //added for stage 12+ (paratrooper hits)


	public int Attacks_00;
	public int Attacks_01;
	public int Attacks_02;
	public int Attacks_03;
	public int Attacks_04;
	public int Attacks_05;
	public float TotalTimePlayed;
	public float KOScore;
	public float ChaosScore;

	public int Rating;

	public float Time;
	public int Attacks00;
	public int Attacks01;
	public int Attacks02;
	public int HitsKO;
	public int HitsOther;
	public int lastPlayed;

	public float record_KOScore;
	public float record_ChaosScore;

	public int record_Rating;
	public float record_Time;
	public int record_Attacks00;
	public int record_Attacks01;
	public int record_Attacks02;
	public int record_HitsKO;
	public int record_HitsOther;

	public float record_apm;

	/// <summary>
	/// Dumps every public field by reflection as "(name=value) " pairs for logging.
	/// </summary>
	public string getValues(){
		string values = string.Empty;

		foreach (FieldInfo field in this.GetType().GetFields()){
			values += "(" + field.Name + "=" + field.GetValue (this) + ") ";

		}

		return values;
	}

	/// <summary>
	/// Returns this same instance, not a copy.
	/// </summary>
	public SaveData getSaveData(){
		SaveData saveData = new SaveData ();
		saveData = this;
		return saveData;
	}

	/// <summary>
	/// Clears only the per-session results; record_ fields, counts, stars and unlock state are
	/// kept.
	/// </summary>
	public void resetSession(){
		Rating = 0;
		KOScore = 0;
		ChaosScore = 0;
		Time = 0;
		Attacks00 = 0;
		Attacks01 = 0;
		Attacks02 = 0;
		HitsKO = 0;
		HitsOther = 0;
	}

	public SaveData () {}
}
