/*
 * A serializable row holding one highscore entry for HighscoreFile.
 */
using System.Xml.Serialization;

[System.Serializable]
public class HighscoreData {
	public int score;
	public float time;
	public int ko;
	public int attack;
	public double date;

	public HighscoreData () {		
	}
}
