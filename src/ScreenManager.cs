using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Scene-persistent scene loader on the GameObject named "ScreenManager". It holds the level list
/// read from the bundled level list file.
/// </summary>
public class ScreenManager : MonoBehaviour
{
    public static ScreenManager control;

    public TextAsset levelListFile;
    public List<SceneData> levelList = new List<SceneData>();

    private void Awake()
    {
        // The first instance is kept across scene loads. Any later copy destroys itself.
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
            levelList = SceneFile.Load(levelListFile).SceneDataList;
            SceneManager.sceneLoaded += OnSceneLoaded;
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }
    }

    private void OnDestroy()
    {
        if (control == this)
        {
            SceneManager.sceneLoaded -= OnSceneLoaded;
        }
    }

    // The buttons set buttonLock before a load; the loaded scene frees them again.
    private void OnSceneLoaded(Scene scene, LoadSceneMode mode)
    {
        GameControl.control.buttonLock = false;
    }

    public void toMenu()
    {
        GameControl.control.gameStatus = 0;
        loadScreen("Game");
    }

    public void toTutorial()
    {
        loadScreen("Tutorial");
    }

    public void toShowcase()
    {
        loadScreen("Showcase");
    }

    public void toComingSoon()
    {
        loadScreen("ComingSoon");
    }

    public void toLevelSelect()
    {
        GameControl.control.gameStatus = 0;
        loadScreen("LevelSelect");
    }

    public void toIntro()
    {
        loadScreen("Intro");
    }

    /// <summary>
    /// relative: level is a step from currentLevel (1 next, -1 previous, 0 restart); otherwise a
    /// levelList index. With eventFlag set, the event's level (eventIndex) is the current level.
    /// Outside levelList the menu is loaded.
    /// </summary>
    public void toTargetLevel(int level, bool relative)
    {
        if (GameControl.control.eventFlag)
        {
            GameControl.control.currentLevel = GameControl.control.eventIndex;
        }

        int target = relative ? GameControl.control.currentLevel + level : level;
        if (target < 0 || target >= levelList.Count)
        {
            toMenu();
            return;
        }

        GameControl.control.currentLevel = target;
        GameControl.control.currentLevelName = levelList[target].levelSceneName;
        SceneManager.LoadScene(levelList[target].levelSceneName);
    }

    /// <summary>
    /// Loads a screen by name. currentLevel becomes its levelList index, or -1 for a menu.
    /// Leaving for a screen also ends an event run.
    /// </summary>
    private void loadScreen(string sceneName)
    {
        GameControl.control.eventFlag = false;
        GameControl.control.currentLevel = -1;
        for (int i = 0; i < levelList.Count; i++)
        {
            if (levelList[i].levelSceneName == sceneName)
            {
                GameControl.control.currentLevel = i;
                break;
            }
        }
        GameControl.control.currentLevelName = sceneName;
        SceneManager.LoadScene(sceneName);
    }
}
