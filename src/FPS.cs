/*
 * Draws a debug overlay, each part behind its own flag. At the top of the screen it shows a
 * smoothed frame time, the frame rate and an elapsed clock. In the lower right it shows score
 * counters read from GameControl.
 */
using UnityEngine;

public class FPS : MonoBehaviour
{
	public bool DisplayFPS;
	public bool DisplayGameStats;
    private float deltaTime = 0.0f;
	private float startTime;
	private float elapsedTime;

	void Awake ()
	{
		startTime = Time.time;
	}
	
	void Update ()
	{
        // Moves the average a tenth of the way toward each new frame time, so steady 0.02 s frames
        // settle near 20 ms and 50 fps.
        deltaTime += (Time.deltaTime - deltaTime) * 0.1f;
		elapsedTime = Time.time - startTime;
	}

	void OnGUI()
	{
		int w = Screen.width;
		int h = Screen.height;

		if (DisplayFPS)
		{
			GUIStyle style = new GUIStyle();
            Rect rect = new Rect(0, 0, w, h * 2 / 100);
			style.alignment = TextAnchor.UpperCenter;
			style.fontSize = h * 3 / 100;
			style.normal.textColor = new Color(0f, 0f, 0.5f, 1f);
            float msec = deltaTime * 1000.0f;
            float fps = 1.0f / deltaTime;
			float minutes = Mathf.Floor(elapsedTime/60);
			float seconds = Mathf.Floor(elapsedTime%60);
			// At 75.37 s elapsed this gives minutes 1, seconds 15 and hundredths about 37, shown
			// as 01:15:037.
			float hundredths = (elapsedTime*100)%100;
            string text = string.Format("{0:0.0} ms ({1:0.} fps) Time: {2:00}:{3:00}:{4:000}", msec, fps, minutes, seconds, hundredths);
            GUI.Label(rect, text, style);
		}

		if (DisplayGameStats) 
		{
			GUI.Label (new Rect (w - 80, h - 100, 90, 30), "Shots:" + GameControl.control.playerShots);
			GUI.Label (new Rect (w - 80, h - 80, 90, 30), "Hits:" + GameControl.control.playerHits);
			GUI.Label (new Rect (w - 80, h - 60, 90, 30), "Targets:" + GameControl.control.availableTargets);
			GUI.Label (new Rect (w - 80, h - 40, 90, 30), "Score:" + GameControl.control.playerScore);
			GUI.Label (new Rect (w - 80, h - 20, 90, 30), "Status:" + GameControl.control.gameStatus);
		}
	}
}
