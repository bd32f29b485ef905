using System.Collections;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Scene-persistent game state: the save, the current run's score and counters, music and event data.
/// </summary>
public class GameControl : MonoBehaviour
{
    public static GameControl control;

    public enum GameControlkHitType { NormalTomato }

    // Save data
    public List<SaveData> CurrentSessionData = new List<SaveData>();
    public List<EventData> EventSessionData = new List<EventData>();
    public int CurrentSaveVersion = 1;

    // 0 menu, 1 playing, 2 time out, 3 quit, 4 tutorial, 5 intro
    public int gameStatus;

    // Current run
    public int availableTargets;
    public int playerScore;
    public int playerHits;
    public int playerShots;
    public int[] playerHitType = new int[4]; // 0 tomato, 1 object / first pepper hit, 2 pepper knock-out, 3 kitty
    public int[] playerShotType = new int[6];
    public float elapsedTime;

    public bool buttonLock;
    public int currentLevel = -1; // negative: none chosen
    public string currentLevelName = string.Empty;

    // Sound
    public AudioSource bgmSource;
    public AudioClip[] bgm;
    public int currentTrack;
    public AudioClip buttonClickFX;

    // Player
    public bool[] chefAprons = new bool[6];
    public int customChefApronLogo;
    public string idDevice;
    public string playerName = "Chef";

    // Event
    public int eventLastId;
    public int eventHighscore;
    public long eventLastAttempt;
    public int eventAttempts;
    public int eventRank;
    public int[] eventTiers = new int[9];
    public List<int> eventHighscores = new List<int>();
    public int eventIndex;
    public bool eventFlag;
    public bool customParameterFlag;
    public int customParameter;

    // Points per score key
    private Dictionary<string, int> points = new Dictionary<string, int>()
    {
        { "tomato_normal", 100 },
        { "tomato_hiding", 150 },
        { "pepper_normal", 100 },
        { "pepper_angry", 200 },
        { "pot_normal", 250 },
        { "pan_hanging", 50 },
        { "bowl", 50 },
        { "cabinet_door", 75 },
        { "target01", 100 },
        { "basic_object", 25 },
    };

    private void Awake()
    {
        // The first instance is kept across scene loads. Any later copy destroys itself.
        if (control == null)
        {
            DontDestroyOnLoad(gameObject);
            control = this;
        }
        else if (control != this)
        {
            Destroy(gameObject);
        }
    }

    private void Start()
    {
        if (control != this)
            return;

        idDevice = SystemInfo.deviceUniqueIdentifier;

        // ScreenManager's levelList (read in its Awake) is needed when a new save file is built.
        SaveFile saveFile = SaveFile.Load(false, true);

        CurrentSessionData.Clear();
        CurrentSessionData.AddRange(saveFile.SaveDataList);

        playerName = saveFile.PlayerName;
        chefAprons = saveFile.chefAprons;
        customChefApronLogo = saveFile.customChefApronLogo;
        eventHighscore = saveFile.eventHighscore;
        eventAttempts = saveFile.eventAttempts;
        eventLastAttempt = saveFile.eventLastAttempt;
        eventLastId = saveFile.eventLastId;
    }

    private void Update()
    {
        if (gameStatus == 1)
        {
            elapsedTime += Time.deltaTime;
        }
    }

    public void increaseScore(string pointType, bool active)
    {
        if (!active)
            return;

        int value;
        if (points.TryGetValue(pointType, out value))
        {
            playerScore += value;
        }
        else
        {
            Debug.Log("Unknown point type: " + pointType);
        }
    }

    /// <summary>
    /// Clears the run before a scene change. eventFlag is left alone: it is set before this call.
    /// </summary>
    public void resetScore()
    {
        playerScore = 0;
        playerHits = 0;
        playerShots = 0;
        playerHitType = new int[playerHitType.Length];
        playerShotType = new int[playerShotType.Length];
        elapsedTime = 0;
        availableTargets = 0;
        customParameterFlag = false;
    }

    public void buttonClick()
    {
        // Channel 0 is the interface channel; the game's scripts use 1 and 2.
        if (SoundControl.control && buttonClickFX)
        {
            SoundControl.control.playSoundFX(buttonClickFX, 0);
        }
    }

    public IEnumerator audioVolumeUp(float volume, float seconds)
    {
        float startVolume = bgmSource.volume;
        float startTime = Time.time;
        while (Time.time < startTime + seconds)
        {
            bgmSource.volume = Mathf.Lerp(startVolume, volume, (Time.time - startTime) / seconds);
            yield return null;
        }
        bgmSource.volume = volume;
    }

    /// <summary>
    /// A new event's reset: the same fields as secretlevelselect.resetEventData, plus the new
    /// event id, are written to the save.
    /// </summary>
    public void resetEventData()
    {
        eventAttempts = 0;
        eventHighscore = 0;
        eventLastAttempt = 0;
        eventRank = 0;

        SaveFile saveFile = SaveFile.Load(false, false);
        saveFile.eventAttempts = eventAttempts;
        saveFile.eventHighscore = eventHighscore;
        saveFile.eventLastAttempt = eventLastAttempt;
        saveFile.eventLastId = eventLastId;
        saveFile.Save();
    }
}
