using UnityEngine;

public class PauseController : MonoBehaviour {

    public static PauseController control;
    public bool paused;

    void Start () {
        // The last instance to run Start becomes control. Code that reads it in Awake sees the
        // previous value.
        control = this;
        paused = false;
    }

    public void Pause()
    {
        // Toggle
        paused = !paused;

        if (paused)
        {
            // Freeze the game since the player has paused
            Time.timeScale = 0;
            GameControl.control.bgmSource.Pause();
        }
        else if (!paused)
        {
            // Return to normal time
            Time.timeScale = 1;
            GameControl.control.bgmSource.UnPause();
        }
    }
}
