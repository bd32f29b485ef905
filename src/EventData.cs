/*
 * A plain serializable record of one timed event, stored in EventFile's list, with a
 * reflection-based text dump of its public fields.
 */
using System.Xml.Serialization;
using System.Reflection;
using System;

[Serializable]
public class EventData {

	public int eventId;
	public long eventStart;
	public long eventEnd; //for checking against current local time
	public int eventLevel;
	public string eventName;
	public string message;

	public float agentSpeedOffset1;
	public float agentSpeedOffset2;
	public float agentSpeedOffset3;
	public float agentSpeedOffset4;
	public float agentSpeedOffset5;

	public float stageLevelMultiplier;
	public float stageLevelMultiplierMusic;

	public float timeStage;
	public int loadOut;
	public int life;

	public int star1;
	public int star2;
	public int star3;

	/// <summary>
	/// Loops over every public field by reflection, so an eventId of 3 yields "(eventId=3) "
	/// followed by the other fields in the same form.
	/// </summary>
	public string getValues(){
		string values = string.Empty;

		foreach (FieldInfo field in this.GetType().GetFields()){
			values += "(" + field.Name + "=" + field.GetValue (this) + ") ";
		}

		return values;
	}

	/// <summary>
	/// Returns this same instance, not a copy, so edits through the result change this object.
	/// </summary>
	public EventData getSaveData(){
		EventData eventData = new EventData ();
		eventData = this;
		return eventData;
	}

	public EventData () {}
}
