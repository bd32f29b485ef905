using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

/// <summary>Boot scene, menus and level navigation, and level progress.</summary>
public class BootNavigationTests : GameTest
{
    /// <summary>
    /// Expected level list in order: the index of a name is its level number, so "Level04" is 3 and
    /// "ComingSoon", the last, is 7. A scene outside the list, such as "Game", gives Array.IndexOf
    /// -1, the value the navigation checks expect in currentLevel.
    /// </summary>
    static readonly string[] Levels = { "Intro", "Tutorial", "Level02", "Level04", "Level05", "Level06", "Level08", "ComingSoon" };

    /// <summary>The whole boot scene "Game": OnlineClass (offline) and UnityAds besides the base's three.</summary>
    static GameControl BootScene()
    {
        Build<OnlineClass>("OnlineClass", o => o.Active = false);
        Build<UnityAds>("UnityAds");
        return Boot();
    }

    static AudioClip Clip() => AudioClip.Create("clip", 44100, 1, 44100, false);
    static string Scene => SceneManager.GetActiveScene().name;
    /// <summary>
    /// Reloads the save file on every read, so each use sees what is on disk at that moment rather
    /// than GameControl's session list.
    /// </summary>
    static SaveData[] Saved => SaveFile.Load().SaveDataList.ToArray();

    [Fact]
    public void Boot_KeepsOneOfEachSingletonAcrossLoads_AndBuildsTheSaveFromTheLevelList()
    {
        GameControl gc = BootScene();
        // The first instance of each singleton, kept so later checks can show that the same
        // objects stay alive and registered through each scene load.
        var firsts = new Component[] { gc, ScreenManager.control, SoundControl.control, OnlineClass.control, UnityAds.control };
        Assert.All(firsts, c => Assert.NotNull(c));

        // The save is built from levelList: one locked record per level in list order, numbered 0
        // to 7, at the current save version and with the list's level types.
        Assert.Equal(Levels, ScreenManager.control.levelList.Select(l => l.levelSceneName));
        Assert.True(File.Exists(Path.Combine(DataDir, "savefile.txt")));
        SaveData[] saved = Saved;
        Assert.Equal(Levels, saved.Select(s => s.levelSceneName));
        Assert.All(saved, s => Assert.False(s.Unlocked));
        Assert.All(saved, s => Assert.Equal(gc.CurrentSaveVersion, s.version));
        Assert.Equal(Enumerable.Range(0, Levels.Length), saved.Select(s => s.Level));
        Assert.Equal(ScreenManager.control.levelList.Select(l => l.levelType), saved.Select(s => s.levelType));
        Assert.Equal(Levels, gc.CurrentSessionData.Select(s => s.levelSceneName));

        // Three objects are added to the boot scene: one marked to survive loads, one plain, and a
        // LoadingSceneManager that registers itself as instance. After Level02 loads, only the
        // marked one remains, since a destroyed object converts to false.
        var kept = Build<DontDestroyOnLoad>("Kept");
        var loose = Obj("SceneObject");
        var loading = Build<LoadingSceneManager>("Loading");
        Assert.Same(loading, LoadingSceneManager.instance);
        SceneManager.LoadScene("Level02");
        Engine.Step();
        Assert.All(firsts, c => Assert.True(c));
        Assert.True(kept);
        Assert.False(loose);
        Assert.False(loading);

        // Back to "Game": the boot scene is built again and its copies destroy themselves.
        gc.CurrentSessionData[2].Unlocked = true;
        // The level 2 flag set just before reloading "Game" is checked at the end, to show that
        // the kept GameControl's session list carried over.
        SceneManager.LoadScene("Game");
        Engine.Step();
        BootScene();
        Engine.Step();
        var now = new Component[] { GameControl.control, ScreenManager.control, SoundControl.control, OnlineClass.control, UnityAds.control };
        // Element by element, these must be the very objects captured at boot, and each type has
        // just one live instance, so the second boot's copies are gone.
        Assert.Equal(firsts, now);
        Assert.Single(UnityEngine.Object.FindObjectsOfType<GameControl>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<ScreenManager>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<SoundControl>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<OnlineClass>());
        Assert.Single(UnityEngine.Object.FindObjectsOfType<UnityAds>());
        Assert.True(gc.CurrentSessionData[2].Unlocked);

        var loading2 = Build<LoadingSceneManager>("Loading");
        // Unloading the loading scene destroys its LoadingSceneManager object by the next step.
        LoadingSceneManager.UnloadLoadingScene();
        Engine.Step();
        Assert.False(loading2.gameObject);
    }

    [Theory]
    [InlineData(0, true)]   // the save's version is current: loaded as saved
    [InlineData(-1, false)] // an older record: the file is rebuilt from the level list
    public void Boot_LoadsACurrentSave_AndRebuildsAnOutdatedOne(int versionOffset, bool kept)
    {
        const int current = 1; // GameControl.CurrentSaveVersion
        var old = new SaveFile { PlayerName = "Ann", eventHighscore = 700 };
        old.SaveDataList.Add(new SaveData { Level = 0, levelSceneName = "Intro", Unlocked = true, version = current });
        // With versionOffset -1, only the Tutorial record is at version 0. That one outdated
        // record is enough for the whole file to be rebuilt from the level list, which drops the
        // unlocks and resets the name to "Chef" and the event highscore to 0.
        old.SaveDataList.Add(new SaveData { Level = 1, levelSceneName = "Tutorial", Unlocked = true, version = current + versionOffset });
        old.Save();

        GameControl gc = BootScene();

        SaveData[] saved = Saved;
        if (kept)
        {
            Assert.Equal(new[] { "Intro", "Tutorial" }, saved.Select(s => s.levelSceneName));
            Assert.All(saved, s => Assert.True(s.Unlocked));
            Assert.Equal(("Ann", 700), (gc.playerName, gc.eventHighscore));
        }
        else
        {
            Assert.Equal(Levels, saved.Select(s => s.levelSceneName));
            Assert.All(saved, s => Assert.False(s.Unlocked));
            Assert.All(saved, s => Assert.Equal(current, s.version));
            Assert.Equal(("Chef", 0), (gc.playerName, gc.eventHighscore));
        }
        // In both cases the session list mirrors the file, in order and in unlock state.
        Assert.Equal(saved.Select(s => (s.levelSceneName, s.Unlocked)), gc.CurrentSessionData.Select(s => (s.levelSceneName, s.Unlocked)));
    }

    [Fact]
    public void MenuButtons_LoadTheirScene_AndASecondClickDuringTheChangeIsDropped()
    {
        GameControl gc = BootScene();
        // Each handler with the scene it must load. currentLevel is expected to be the scene's
        // index in Levels, so 1 for Tutorial, 7 for ComingSoon and -1 for Game, Showcase and
        // LevelSelect.
        var cases = new (Action<SceneManagerButton> click, string scene)[]
        {
            (b => b.toMenu(), "Game"), (b => b.toTutorial(), "Tutorial"), (b => b.toShowcase(), "Showcase"),
            (b => b.toComingSoon(), "ComingSoon"), (b => b.toLevelSelect(), "LevelSelect"),
        };
        foreach (var (click, scene) in cases)
        {
            var button = Build<SceneManagerButton>("Button");
            Engine.Step();
            // Time scale 0 and a score of 500 before the click let the last check show that a menu
            // change resets them to 1 and 0.
            Time.timeScale = 0;
            gc.playerScore = 500;
            click(button);
            // The first click sets buttonLock, and that is what drops the second click. The scene
            // that loads is the first click's, and the lock is free again afterwards.
            Assert.True(gc.buttonLock);
            button.toNextLevel(); // a second click before the scene changes
            Engine.Step();
            Assert.Equal(scene, Scene);
            Assert.Equal(scene, gc.currentLevelName);
            Assert.Equal(Array.IndexOf(Levels, scene), gc.currentLevel);
            Assert.False(gc.buttonLock);
            Assert.Equal((1f, 0), (Time.timeScale, gc.playerScore));
        }
    }

    [Theory]
    [InlineData("next", 3, "Level05", 4)]
    [InlineData("previous", 3, "Level02", 2)]
    [InlineData("restart", 3, "Level04", 3)]
    [InlineData("next", 7, "Game", -1)]      // past the last level: back to the menu
    [InlineData("event", 3, "Level06", 5)]   // the event's level is restarted
    [InlineData("restartX", 3, "Level04", 3)] // the option reaches the restarted level
    public void LevelButtons_MoveAlongTheLevelList_AndFreeTheLock(string handler, int from, string scene, int level)
    {
        GameControl gc = BootScene();
        // An event for level 5, so the event restart goes to Level06. From level 3 (Level04), next
        // gives 4 and previous gives 2. Next from 7, the last level, leaves the list for "Game"
        // with level -1.
        gc.EventSessionData.Add(new EventData { eventLevel = 5 });
        gc.currentLevel = from;
        // gameStatus 2 must survive moves between levels, but it is reset to 0 on the way to
        // "Game".
        gc.gameStatus = 2;
        var button = Build<SceneManagerButton>("Button");
        Engine.Step();
        switch (handler)
        {
            case "next": button.toNextLevel(); break;
            case "previous": button.toPreviousLevel(); break;
            case "restart": button.toRestartLevel(); break;
            case "event": button.toRestartLevelEvent(); break;
            case "restartX": button.toRestartLevelX(2); break;
        }
        Engine.Step();
        Assert.Equal(scene, Scene);
        Assert.Equal((level, scene), (gc.currentLevel, gc.currentLevelName));
        Assert.False(gc.buttonLock);
        Assert.Equal(scene == "Game" ? 0 : 2, gc.gameStatus);
        // Only the event restart sets eventFlag. Only toRestartLevelX sets customParameterFlag and
        // stores its argument, here 2.
        Assert.Equal(handler == "event", gc.eventFlag);
        Assert.Equal(handler == "restartX" ? (true, 2) : (false, 0), (gc.customParameterFlag, gc.customParameter));
    }

    [Fact]
    public void MenuCrate_ClickBlowsItUpAndLoadsTheIntro_UnlessAMessageIsOpen()
    {
        GameControl gc = BootScene();
        var message = Obj("MessageCanvas");
        var side = Obj("Side").AddComponent<Rigidbody>();
        side.isKinematic = true;
        // The side sits at x 49, left of the crate at x 50, so the blast should push it toward
        // negative x.
        side.transform.position = new Vector3(49, 0, 0);
        var crateObj = Obj("MenuCrate");
        crateObj.transform.position = new Vector3(50, 0, 0);
        crateObj.AddComponent<AudioSource>();
        var crate = Build<crate_explosion_menu>("MenuCrate", c =>
        {
            c.crateSides = new[] { side };
            c.explosionSource = Obj("Inner").AddComponent<Rigidbody>();
            c.soundFx = new[] { Clip(), Clip() };
            c.messageCanvas = new[] { message };
        }, crateObj);
        Engine.Step();

        // With the message canvas active, the click is ignored: after 60 frames no scene has been
        // loaded (the name is still empty), the lock is free and the side stays kinematic.
        crateObj.SendMessage("OnMouseDown");
        Engine.Run(60);
        Assert.Equal(("", false, true), (Scene, gc.buttonLock, side.isKinematic));

        message.SetActive(false);
        // Once the message is hidden, the click locks buttons and frees the side. Within 60 frames
        // it loads "Intro" as level 0 and releases the lock.
        crateObj.SendMessage("OnMouseDown");
        Assert.True(gc.buttonLock);
        Assert.False(side.isKinematic);
        Assert.True(side.velocity.x < 0); // blown away from the crate
        Assert.True(Engine.RunUntil(() => Scene == "Intro", 60));
        Assert.Equal((0, false), (gc.currentLevel, gc.buttonLock));
    }

    [Fact]
    public void QuitApp_QuitsOrRestartsIntoGame()
    {
        GameControl gc = BootScene();
        var quit = Build<QuitApp>("Quit");
        quit.quitapp();
        // quitapp only requests a quit from the engine. The flag is cleared so the restart below
        // is checked on its own.
        Assert.True(Engine.quitRequested);

        Engine.quitRequested = false;
        Time.timeScale = 0;
        gc.playerScore = 300;
        quit.restartapp();
        Engine.Step();
        // restartapp loads "Game" and, like the menu buttons, resets time scale and score.
        Assert.Equal(("Game", 1f, 0), (Scene, Time.timeScale, gc.playerScore));
    }

    [Fact]
    public void PauseController_PausesAndResumesTimeAndMusic()
    {
        GameControl gc = BootScene();
        // Music is playing before the first Pause, which shows that Pause stops both time and
        // music and a second Pause resumes both.
        gc.bgmSource.clip = gc.bgm[0];
        gc.bgmSource.loop = true;
        gc.bgmSource.Play();
        var pause = Build<PauseController>("PauseController");
        Engine.Step();

        pause.Pause();
        Assert.Equal((true, 0f, false), (pause.paused, Time.timeScale, gc.bgmSource.isPlaying));
        pause.Pause();
        Assert.Equal((false, 1f, true), (pause.paused, Time.timeScale, gc.bgmSource.isPlaying));
    }

    [Theory]
    [InlineData("Tutorial", new[] { 1 })]
    [InlineData("Intro", new[] { 0, 1 })] // the cutscene unlocks its level and the next
    public void EnteringTheTutorialOrACutscene_UnlocksLevelsInSessionAndSave(string scene, int[] unlocked)
    {
        GameControl gc = BootScene();
        gc.bgm = new[] { Clip(), Clip(), Clip() };
        if (scene == "Tutorial") ScreenManager.control.toTutorial(); else ScreenManager.control.toIntro();
        Engine.Step();
        Assert.Equal(scene, Scene);

        if (scene == "Tutorial")
        {
            var button = Obj("ContinueButton");
            button.AddComponent<Button>();
            Build<TutorialScript>("Tutorial", t =>
            {
                t.textBox = Obj("Text").AddComponent<Text>();
                t.buttonContinue = button;
                t.objectlauncher = Obj("Launcher").transform;
            });
        }
        else Build<CutsceneControl>("Cutscene");
        Engine.Step();

        // Only the levels in unlocked may be open, in both session and file, and the file keeps
        // one record per level.
        Assert.Equal(unlocked, gc.CurrentSessionData.Where(s => s.Unlocked).Select(s => s.Level));
        Assert.Equal(unlocked, Saved.Where(s => s.Unlocked).Select(s => s.Level));
        Assert.Equal(Levels.Length, Saved.Length);
    }

    [Fact]
    public void HiddenMenu_UnlocksAll_ResetsSaveEventDataAndPrefs()
    {
        GameControl gc = BootScene();
        var panel = Obj("SecretPanel");
        var menu = Build<secretlevelselect>("SecretMenu", s => s.slb = panel);
        Engine.Step();
        // Event data is written to the file first, so the later reload shows that resetEventData
        // clears it on disk as well as in GameControl.
        var file = SaveFile.Load();
        (file.eventAttempts, file.eventHighscore, file.eventLastAttempt) = (3, 900, 12345);
        file.Save();

        menu.unlockAllLevels();
        Assert.All(gc.CurrentSessionData, s => Assert.True(s.Unlocked));
        Assert.Equal(Levels.Length, Saved.Count(s => s.Unlocked));
        // unlockAllLevels and resetEventData each hide the secret panel, and secretbutton shows it
        // again in between.
        Assert.False(panel.activeSelf);

        menu.secretbutton();
        Assert.True(panel.activeSelf);
        (gc.eventAttempts, gc.eventHighscore, gc.eventLastAttempt, gc.eventRank) = (3, 900, 12345, 2);
        menu.resetEventData();
        Assert.Equal((0, 0, 0L, 0), (gc.eventAttempts, gc.eventHighscore, gc.eventLastAttempt, gc.eventRank));
        file = SaveFile.Load();
        Assert.Equal((0, 0, 0L), (file.eventAttempts, file.eventHighscore, file.eventLastAttempt));
        // Resetting event data leaves the unlocks from unlockAllLevels in the file.
        Assert.Equal(Levels.Length, file.SaveDataList.Count(s => s.Unlocked));
        Assert.False(panel.activeSelf);

        PlayerPrefs.SetInt("apron", 2);
        menu.buttonResetPlayerPrefs();
        Assert.False(PlayerPrefs.HasKey("apron"));

        // An apron and a logo are set before resetSaveData, to show that it also restores six
        // unset aprons and logo 0, along with a locked save and a session list in level order.
        gc.chefAprons[3] = true;
        gc.customChefApronLogo = 2;
        menu.resetSaveData();
        Assert.Equal(Levels, Saved.Select(s => s.levelSceneName));
        Assert.All(Saved, s => Assert.False(s.Unlocked));
        Assert.Equal(Levels, gc.CurrentSessionData.Where(s => !s.Unlocked).Select(s => s.levelSceneName));
        Assert.Equal((6, false, 0), (gc.chefAprons.Length, gc.chefAprons.Any(a => a), gc.customChefApronLogo));
    }
}
