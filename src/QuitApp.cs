/*
 * Button handlers: one plays the click sound and quits the app, the other reloads the Game scene
 * after restoring time scale and score.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class QuitApp : MonoBehaviour
{
    public void quitapp()
    {
        GameControl.control.buttonClick();
        Application.Quit();
    }

    public void restartapp()
    {
        // Restores normal time, so a restart from a paused state does not begin frozen.
        Time.timeScale = 1.0f;
        GameControl.control.resetScore();
        SceneManager.LoadScene("Game");
    }
}
