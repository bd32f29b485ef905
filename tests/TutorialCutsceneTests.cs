/*
 * Drives the tutorial, the level 2 and level 5 intros, the comic cutscene and the coming-soon
 * scene frame by frame, then checks game state after taps, button clicks and collisions sent by
 * hand. Most tests boot through BootInto, so the scene is loaded by level index before its objects
 * are built with the shared helpers. Shot makes the projectile prefabs that the scripts spawn
 * copies of. IntroCanvas builds the camera, chef portraits and mask that the intros react to.
 * Results are read back from the booted GameControl and from static fields such as
 * ScreenManager.control, MyLauncher.shotType, the level controls and ComingSoon_CatWalk.catStage.
 */
using System.Linq;
using EZCameraShake;
using TMPro;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

/// <summary>The tutorial's steps, the level 2 and 5 intros, the comic cutscene and
/// the coming-soon scene.</summary>
public class TutorialCutsceneTests : GameTest
{
    /// <summary>
    /// A 100-sample mono clip at 44100 Hz, used only so that every sound field and the bgm array
    /// hold a real clip.
    /// </summary>
    static AudioClip Clip() => AudioClip.Create("fx", 100, 1, 44100, false);

    // Boots, then loads the levelList entry as the menus do; the scene's objects are built after.
    static GameControl BootInto(int level)
    {
        GameControl gc = Boot();
        // The music array is filled before the level is requested, so the load that the following
        // Step completes finds clips in place.
        gc.bgm = Enumerable.Range(0, 6).Select(_ => Clip()).ToArray();
        ScreenManager.control.toTargetLevel(level, false);
        Engine.Step();
        return gc;
    }

    /// <summary>
    /// The LauncherObject tag is what the EventTrigger valid-tag list below accepts. The Rigidbody
    /// and BoxCollider give each spawned copy a body to throw and a Collider for ShotEnters to
    /// pass.
    /// </summary>
    static GameObject Shot(string name)
    {
        GameObject s = Engine.Prefab(name);
        s.tag = "LauncherObject";
        s.AddComponent<Rigidbody>();
        s.AddComponent<BoxCollider>();
        return s;
    }

    // The level canvas and camera the intros react on: both chef portraits, the mask, the shaker.
    static (ChefPortrait, Animator, GameObject) IntroCanvas()
    {
        // The camera starts at z -10, so the level 2 test can detect the shake by any change from
        // that position.
        var cam = new GameObject("Main Camera", typeof(Camera), typeof(CameraShaker)) { tag = "MainCamera" };
        cam.transform.position = new Vector3(0, 0, -10);
        // ahhSprite is set so the intro tests can check that the portrait switches to it on a hit.
        var chef = Build<ChefPortrait>("Chef", c => { c.gameObject.AddComponent<Image>(); c.ahhSprite = new Sprite(); });
        Build<ChefPortrait2>("Chef2", c => c.gameObject.AddComponent<Image>());
        var mask = Build<Canvas_Mask>("CanvasMask", m => m.gameObject.AddComponent<Animator>());
        // A fixed pointer position gives click handlers that read Input.mousePosition a defined
        // point.
        Input.mousePosition = new Vector3(960, 540);
        return (chef, mask.GetComponent<Animator>(), cam);
    }

    [Fact]
    public void Tutorial_RunsFromWelcomeToFinish_OnTapsButtonsWeaponAndHits()
    {
        // Index 1 is the tutorial scene, the same entry the cutscene moves on to.
        GameControl gc = BootInto(1);
        Build<EventSystem>("EventSystem");
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" };
        var launcher = Build<MyLauncher>("Launcher", l => { l.objectShots = new[] { Shot("Fork") }; l.touchPoint = Engine.Prefab("Mark"); });
        var weapon = Build<WeaponSwitch>("WeaponIcon", w => w.gameObject.AddComponent<Animator>());
        // Ten targets, each with a child tagged InactiveTarget; the steps below read child 0 of
        // entries 5, 6 and 7.
        var list = Enumerable.Range(0, 10).Select(i => new GameObject("Obj" + i, typeof(Animator))).ToArray();
        foreach (GameObject o in list) Obj("Target", "InactiveTarget", o);
        // Tom starts hidden, and his activation is what marks the end of the tutorial.
        var tom = Obj("TomRun");
        tom.SetActive(false);
        var tut = Build<TutorialScript>("Tutorial", t =>
        {
            t.textBox = Obj("Text").AddComponent<Text>();
            t.buttonContinue = new GameObject("Continue", typeof(Button));
            t.objectList = list;
            t.objectShots = new[] { Shot("Fork"), Shot("Lettuce") };
            t.objectlauncher = Obj("Launcher").transform;
            t.autolaunchbutton = Obj("AutoLaunch");
            t.TomRun = tom;
            t.objectiveFX = Clip();
        });
        // The targets of steps 5 and 7 report a shot entering them to the tutorial (EventTrigger).
        foreach (int i in new[] { 5, 6, 7 })
            Build<EventTrigger>("", e => { e.targetObject = tut.gameObject; e.triggerMessage = "MyCollisionEnter"; e.triggerValidTagList.Add("LauncherObject"); },
                list[i].transform.GetChild(0).gameObject);
        // Sends the trigger message straight to the target's child instead of simulating physics;
        // EventTrigger then forwards MyCollisionEnter to the tutorial when the shot's tag is
        // valid.
        void ShotEnters(int target, GameObject shot) =>
            list[target].transform.GetChild(0).SendMessage("OnTriggerEnter", shot.GetComponent<Collider>());

        // Twenty frames let the welcome line begin typing before the first tap.
        Engine.Run(20);
        Tap(); // while typing: the whole line at once
        Assert.Equal("Welcome to the practice kitchen Chef!", tut.textBox.text);
        Assert.True(Engine.RunUntil(() => tut.waitingForUser));
        Tap();
        Assert.True(Engine.RunUntil(() => tut.buttonContinue.activeSelf));
        // When Continue appears the tutorial is at step 3, and target 5's child has been retagged
        // from InactiveTarget to ActiveTarget.
        Assert.Equal((3, "ActiveTarget"), (tut.currentSequence, list[5].transform.GetChild(0).tag));
        tut.buttonContinue.GetComponent<Button>().onClick.Invoke();
        Assert.True(Engine.RunUntil(() => tut.waitingForUser));
        Tap();
        Engine.Run(30);
        Assert.Equal((5, 4, MyLauncher.shotSelect.shotRegular), (tut.currentSequence, gc.gameStatus, MyLauncher.shotType));

        // Taps are only acted on once the step's routine has finished, so the test waits for that
        // first.
        Assert.True(Engine.RunUntil(() => !tut.routineActive));
        Tap(); // the player's fork, thrown by the launcher
        // The fork thrown by the launcher is spawned as the launcher's child 0.
        ShotEnters(5, launcher.transform.GetChild(0).gameObject);
        tut.MyCollisionEnter(); // a stray hit does not skip the weapon step
        Assert.Equal(6, tut.currentSequence);
        // Both the icon animation and the tutorial's handler run here, as the weapon button would
        // run them. Afterwards the launcher is on reflect shots and the tutorial is at step 7.
        weapon.Animate(); // the weapon button
        tut.actionWeaponButtonPress();
        Assert.Equal((7, MyLauncher.shotSelect.shotReflect), (tut.currentSequence, MyLauncher.shotType));

        Engine.Run(90);
        // The auto-launch spawns the lettuce as the tutorial's child 0.
        tut.tutorialAutoLaunch(); // the lettuce bounces off the right target onto the left one
        GameObject lettuce = tut.transform.GetChild(0).gameObject;
        // A hit on target 6 leaves the step at 7; only the hit on target 7 advances it to 8, so
        // the order of these two calls matters.
        ShotEnters(6, lettuce);
        Assert.Equal(7, tut.currentSequence);
        ShotEnters(7, lettuce);
        Assert.Equal(8, tut.currentSequence);
        Assert.True(Engine.RunUntil(() => tom.activeSelf));
        // At the finish the game is back in status 1 with no targets left. It has counted two
        // shots, the fork and the lettuce, and one of them is recorded under shot type 0.
        Assert.Equal((1, 0, 2, 1), (gc.gameStatus, gc.availableTargets, gc.playerShots, gc.playerShotType[0]));
    }

    // A tutorial scene off the level list, or a session list out of level order, saves its own entry.
    [Theory]
    [InlineData("PracticeKitchen", false)]
    [InlineData("Tutorial", true)]
    public void Tutorial_SavesTheEntryOfItsOwnScene(string scene, bool reversed)
    {
        // The scene is loaded by name instead of through toTargetLevel, so its entry is not taken
        // from the level list.
        GameControl gc = Boot();
        gc.bgm = Enumerable.Range(0, 6).Select(_ => Clip()).ToArray();
        // Reversing the session list puts the entries out of level order, so any lookup by
        // position would reach the wrong entry.
        if (reversed) gc.CurrentSessionData.Reverse();
        UnityEngine.SceneManagement.SceneManager.LoadScene(scene);
        Engine.Step();
        Build<TutorialScript>("Tutorial", t => { t.textBox = Obj("Text").AddComponent<Text>(); t.objectlauncher = Obj("Launcher").transform; });
        Engine.Step();
        // Matching on the scene name checks the entry that belongs to this scene, wherever it sits
        // in the list.
        SaveData saved = SaveFile.Load().SaveDataList.Last(d => d.levelSceneName == scene);
        Assert.True(saved.Unlocked);
    }

    [Fact]
    public void Level02Intro_StartsTheLevelInIntro_ClickThrows_HitStartsPlay()
    {
        GameControl gc = BootInto(2);
        var (chef, mask, cam) = IntroCanvas();
        Build<Level02Control>("Level02Control");
        var root = Obj("Intro");
        var pomohGo = new GameObject("Pomoh", typeof(Animator), typeof(AudioSource), typeof(BoxCollider));
        pomohGo.transform.SetParent(root.transform);
        var pomoh = Build<PomohAltIntro>("", p =>
        {
            p.maskObj = Obj("IntroMask");
            p.introObj = new GameObject("IntroAnim", typeof(Animator));
            p.soundHit = new[] { Clip() };
            p.objectShots = new[] { Shot("Tomato") };
            p.objectlauncher = Obj("Launcher").transform;
            p.hitParticleFX1 = Obj("FX1");
            p.hitParticleFX2 = Engine.Prefab("Splat");
            p.disappearFX = Obj("Poof", parent: pomohGo);
        }, pomohGo);
        Engine.Step();
        // On its first frame the intro puts the game into status 5, where the level waits on the
        // intro.
        Assert.Equal(5, gc.gameStatus);

        // Clicking the intro target throws a tomato, which counts one shot and is spawned under
        // the target as Tomato(Clone).
        pomoh.SendMessage("OnMouseDown");
        Assert.Equal(1, gc.playerShots);
        pomoh.SendMessage("OnCollisionEnter", Hit(pomoh.transform.Find("Tomato(Clone)").gameObject));
        // One hit switches the game to play (status 1), records it as hit type 0 and marks the
        // level control's target as hit.
        Assert.Equal((1, 1, 1, 1), (gc.gameStatus, gc.playerHits, gc.playerHitType[0], Level02Control.control.targetHit));
        Assert.Same(chef.ahhSprite, chef.GetComponent<Image>().sprite);
        Engine.Run(10);
        // After ten frames the shaker has moved the camera away from its start.
        Assert.NotEqual(new Vector3(0, 0, -10), cam.transform.position);
        // The intro root is destroyed when the intro ends; Unity's bool conversion reads a
        // destroyed object as false.
        Assert.True(Engine.RunUntil(() => !root));
        Assert.Equal("Level02_IntroExpand", mask.currentState);
        Assert.True(pomoh.disappearFX.activeSelf);
    }

    [Fact]
    public void Level05Intro_FirstHitAngers_HitWhileInvulnerableIgnored_SecondHitKnocksOut()
    {
        GameControl gc = BootInto(4);
        var (chef, mask, _) = IntroCanvas();
        Build<Level05Control>("Level05Control");
        var ideogram = new GameObject("Ideogram", typeof(SpriteRenderer));
        ideogram.SetActive(false);
        ideogram.AddComponent<SpriteIdeogram>();
        var pupGo = new GameObject("Pup", typeof(Animator), typeof(AudioSource), typeof(Rigidbody), typeof(CharacterController), typeof(NavMeshAgent));
        var agent = pupGo.GetComponent<NavMeshAgent>();
        // The agent starts disabled, and the intro has to enable it when the pup starts running.
        agent.enabled = false;
        var pup = Build<PepperPup_lvl5Intro>("", p =>
        {
            p.ppMesh = new GameObject("Mesh", typeof(MeshRenderer));
            p.skinA = new Material((Shader)null);
            p.skinB = new Material((Shader)null) { color = Color.red };
            p.introWaypoints = new[] { Obj("WP1"), Obj("WP2") };
            p.onHitIdeogram = ideogram;
            p.hitParticleFX1 = Obj("FX1");
            p.hitParticleFX2 = Engine.Prefab("Splat");
            p.trailSmokeFX = Obj("Smoke");
            p.objectShots = new[] { Shot("Ball") };
            p.objectlauncher = Obj("Launcher").transform;
            p.soundHit = new[] { Clip() };
            p.soundAngry = p.soundCry = Clip();
        }, pupGo);
        Engine.Step();
        // The intro starts with the game in status 5 and the level control in state 1.
        Assert.Equal((5, 1), (gc.gameStatus, Level05Control.control.levelGamestate));

        pup.SendMessage("OnMouseDown");
        Assert.Equal(1, gc.playerShots);
        // The thrown ball is spawned as the pup's child 0 and reused for both early hits.
        GameObject ball = pup.transform.GetChild(0).gameObject;
        pup.SendMessage("OnCollisionEnter", Hit(ball));
        Assert.Equal((2, "Angry", true), (Level05Control.control.levelGamestate, pupGo.GetComponent<Animator>().currentState, ideogram.activeSelf));
        Assert.Same(chef.ahhSprite, chef.GetComponent<Image>().sprite);
        // The pup is invulnerable right after the first hit, so this second hit leaves the state
        // at 2.
        pup.SendMessage("OnCollisionEnter", Hit(ball));
        Assert.Equal(2, Level05Control.control.levelGamestate);

        // Once invulnerability ends the pup runs with its agent enabled, and the ideogram is
        // hidden again.
        Assert.True(Engine.RunUntil(() => !pup.invulnerable));
        Assert.Equal(("Running", true, false), (pupGo.GetComponent<Animator>().currentState, agent.enabled, ideogram.activeSelf));
        Assert.Equal("Level05_IntroExpand", mask.currentState);
        // A fresh LauncherObject ends the intro: state 3, one hit counted, recorded under hit
        // types 1 and 2.
        pup.SendMessage("OnCollisionEnter", Hit(Obj("Ball2", "LauncherObject")));
        Assert.Equal((3, 1, 1, 1), (Level05Control.control.levelGamestate, gc.playerHits, gc.playerHitType[1], gc.playerHitType[2]));
        // The pup is destroyed once knocked out, and the game is then back in status 1.
        Assert.True(Engine.RunUntil(() => !pup));
        Assert.Equal(1, gc.gameStatus);
    }

    [Fact]
    public void Cutscene_TapsStepPanels_LastPanelMovesToNextLevel_OnEachVisit()
    {
        GameControl gc = BootInto(0);
        // The second visit reopens the cutscene in the same session, so any static state left over
        // from the first run has to allow a replay.
        for (int visit = 1; visit <= 2; visit++)
        {
            // With lastPanel 3 the panels run from 0 to 3: three taps reach panel 3, and the
            // fourth moves to level 1 without moving currentPanel past 3.
            var cut = Build<CutsceneControl>("Cutscene", c => c.lastPanel = 3);
            Engine.Step();
            // On its first frame the cutscene has already saved entry 1 as unlocked.
            Assert.True(SaveFile.Load().SaveDataList[1].Unlocked);
            for (int i = 0; i < 4; i++) Tap(); // the tap after the last panel is dropped
            Assert.Equal((3, 1), (cut.currentPanel, gc.currentLevel));
            // Left for the menu, then opened again in the same session.
            ScreenManager.control.toMenu();
            Engine.Step();
            ScreenManager.control.toIntro();
            Engine.Step();
        }
    }

    [Fact]
    public void Cutscene_ReplayedWhenItsEntryEndsTheSave_AppendsTheNextLevel()
    {
        BootInto(0);
        SaveFile save = SaveFile.Load();
        // Only entry 0 is kept, so the cutscene's own entry ends the saved list.
        save.SaveDataList.RemoveRange(1, save.SaveDataList.Count - 1); // as the first save of an empty file leaves it
        save.Save();
        Build<CutsceneControl>("Cutscene", c => c.lastPanel = 3);
        Engine.Step();
        var saved = SaveFile.Load().SaveDataList;
        // Starting the cutscene appends the tutorial's entry after its own and saves it unlocked.
        Assert.Equal(new[] { "Intro", "Tutorial" }, saved.Select(d => d.levelSceneName));
        Assert.True(saved[1].Unlocked);
    }

    [Fact]
    public void ComingSoon_PotCatWalkAndTom_RunAllStages_AndPlaySummaryIsTyped()
    {
        GameControl gc = BootInto(7);
        // The summary reads these from entry 2: Rating 3 is shown as "3/15" stars, HitsKO 4 as the
        // KO count and Attacks00 5 as objects thrown.
        SaveData lvl = gc.CurrentSessionData[2];
        (lvl.Rating, lvl.HitsKO, lvl.Attacks00, lvl.ChaosScore) = (3, 4, 5, 1000);
        var catGo = new GameObject("Cat", typeof(NavMeshAgent), typeof(Animator));
        // The six waypoints lie on the x axis at 0 to 5, so a cat back at the origin has reached
        // the first one.
        Build<ComingSoon_CatWalk>("", c => c.wayPoints = Enumerable.Range(0, 6)
            .Select(i => { Transform t = Obj("CatWP" + i).transform; t.position = new Vector3(i, 0, 0); return t; }).ToArray(), catGo);
        var tomGo = new GameObject("Tom", typeof(Rigidbody), typeof(NavMeshAgent), typeof(CharacterController), typeof(Animator), typeof(AudioSource));
        tomGo.GetComponent<Rigidbody>().isKinematic = true;
        tomGo.GetComponent<NavMeshAgent>().enabled = false;
        var tom = Build<ComingSoon_Tom>("", t => { t.points = new[] { Obj("TomWP").transform }; t.pe1 = Obj("pe1"); t.pe2 = Obj("pe2"); t.pe3 = Obj("pe3"); t.tomHitFx = Clip(); }, tomGo);
        var lid = Obj("Lid").AddComponent<Rigidbody>();
        lid.isKinematic = true;
        var fire = Obj("Fire");
        fire.SetActive(false);
        var pot = Build<ComingSoon_Pot>("", p =>
        {
            p.animCat = catGo.GetComponent<Animator>();
            p.agentCat = catGo.GetComponent<NavMeshAgent>();
            (p.fire, p.lid, p.Tom) = (fire, lid, tomGo);
            p.fxLidPop = p.fxTomYeow = Clip();
        }, new GameObject("Pot", typeof(Animator), typeof(AudioSource)));
        var summary = Build<AutoType_ComingSoon>("", null, new GameObject("Summary", typeof(TMP_Text)));

        Assert.True(Engine.RunUntil(() => ComingSoon_CatWalk.catStage == 6));
        Engine.Run(2);
        // By cat stage 6 the fire is lit and the cat is looking left.
        Assert.Equal((true, "LookLeft"), (fire.activeSelf, catGo.GetComponent<Animator>().currentState));
        Assert.True(Engine.RunUntil(() => ComingSoon_CatWalk.catStage == 7));
        Engine.Step();
        Assert.Equal(2, pot.potStage);
        Assert.True(Engine.RunUntil(() => ComingSoon_CatWalk.catStage == 8));
        // At stage 8 the pot has popped the lid and launched Tom, so both bodies are moving
        // upward.
        Assert.True(lid.velocity.y > 0 && tomGo.GetComponent<Rigidbody>().velocity.y > 0);
        Assert.True(Engine.RunUntil(() => catGo.transform.position == Vector3.zero));

        // Landing on a Floor-tagged object activates Tom, and only then does a thrown object's hit
        // count.
        tom.SendMessage("OnCollisionEnter", Hit(Obj("Floor", "Floor")));
        Assert.True(tom.tomActive);
        tom.SendMessage("OnCollisionEnter", Hit(Obj("Fork", "LauncherObject")));
        Assert.Equal((1, 1), (gc.playerHits, gc.playerHitType[0]));
        // Tom is destroyed after the hit, and by then the summary text has been typed out in full.
        Assert.True(Engine.RunUntil(() => !tom));
        string text = summary.GetComponent<TMP_Text>().text;
        Assert.StartsWith("Stars:  3/15 \nVeggie KO Count:  4 \nObjects Thrown:  5 \n", text);
        Assert.EndsWith("Rank:  Chef-in-Training", text);
    }
}
