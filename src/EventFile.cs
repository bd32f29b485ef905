/*
 * Persists a list of EventData as XML in the app's persistent data folder and reads it back. Load
 * first writes an empty document if no file exists. It then deserializes from the offline text
 * held by OnlineClass.control when useOfflineData is set, or from the file on disk otherwise. Save
 * rewrites the whole file from the current list.
 */
using System.Collections.Generic;
using System.Xml.Serialization;
using System.IO;
using System.Text;
using UnityEngine;

[XmlRoot("EventFileData")]
public class EventFile{

	private static string emptyXML = 
		"<?xml version=\"1.0\" encoding=\"UTF-8\"?><EventFileData><EventDataList /></EventFileData>";

	private static string fileName = Application.persistentDataPath + "/event.txt";

	[XmlArray("EventDataList")]
	[XmlArrayItem("EventData")]
	public List<EventData> EventDataList = new List<EventData>();

	public void Save(){
		var serializer = new XmlSerializer(typeof(EventFile));
		// The false flag overwrites rather than appends, so the file holds one complete XML
		// document after each save.
		using (var stream = new StreamWriter(fileName, false, Encoding.UTF8))
		{
			Debug.Log ("Saving Event Data");
			serializer.Serialize(stream, this);
		}
	}

	public static EventFile Load(){
		var serializer = new XmlSerializer(typeof(EventFile));

		if (!File.Exists (fileName)) 
		{
			Debug.Log ("Creating New Save File");
			File.WriteAllText(fileName, emptyXML);
		}
			

		if (OnlineClass.control.useOfflineData) {
			using (var stream = new StringReader (OnlineClass.control.offlineEventData.text)) {
				Debug.Log ("Loading Local Event File");
				return serializer.Deserialize (stream) as EventFile;
			}
		} else {
			using (var stream = new FileStream(fileName, FileMode.Open)){
				Debug.Log ("Loading Event File:" + fileName);
				return serializer.Deserialize(stream) as EventFile;
			}
		}
	}
}
