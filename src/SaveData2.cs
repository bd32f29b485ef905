/*
 * A serializable pair of a player name and an event high score.
 */
using System.Xml.Serialization;

[System.Serializable]
public class SaveData2 {
	public string PlayerName;

	public int eventHighScore;

	public SaveData2 () {		
	}
}
