// The start: does the engine's part. It builds the boot scene "Game" in code, runs its frames, goes
// to a level through the menu's own button handler, builds the level's few objects, taps over a
// target so that the level's launcher throws a fork at it, and prints the result.
// Usage: dotnet run --project examples/Boot [-- --online]
using System;
using System.IO;
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

static class Program
{
    static int Main(string[] args)
    {
        // Before any game type is touched: the save file's path is read once.
        string dataPath = Environment.GetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH");
        if (string.IsNullOrEmpty(dataPath))
            Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", Path.Combine(AppContext.BaseDirectory, "data"));
        bool online = Array.IndexOf(args, "--online") >= 0 || Environment.GetEnvironmentVariable("STATS_SERVICE_URL") != null;
        bool existed = File.Exists(Path.Combine(Application.persistentDataPath, "savefile.txt"));
        Engine.echoLog = Array.IndexOf(args, "--log") >= 0;
        SceneManager.LoadScene("Game");
        Engine.Step();

        // The boot scene, as the scene file would hold it: fields are set before the objects wake.
        AudioClip blank = AudioClip.Create("blank", 44100, 1, 44100, false);
        Add<ScreenManager>("ScreenManager", s => s.levelListFile = Asset("levellist.xml"));
        Add<SoundControl>("SoundControl", s => s.channels = new[] { s.gameObject.AddComponent<AudioSource>(),
            s.gameObject.AddComponent<AudioSource>(), s.gameObject.AddComponent<AudioSource>() });
        Add<GameControl>("GameControl", g => { g.bgmSource = g.gameObject.AddComponent<AudioSource>(); g.bgm = new[] { blank }; g.buttonClickFX = blank; });
        Add<OnlineClass>("OnlineClass", o => { o.Active = online; o.useOfflineData = !online; o.offlineEventData = Asset("offlineevent.xml"); });
        Add<UnityAds>("UnityAds");
        SceneManagerButton menu = Add<SceneManagerButton>("Menu");
        Engine.Run(2);
        Console.WriteLine((existed ? "Loaded save: " : "Created save: ") + GameControl.control.CurrentSessionData.Count + " levels");

        // Menu -> Tutorial -> the next level of the list, through the buttons' own handlers.
        menu.toTutorial();
        Engine.Step();
        Add<SceneManagerButton>("Menu").toNextLevel();
        Engine.Step();
        Console.WriteLine("Level: " + SceneManager.GetActiveScene().name);

        // The level's few objects: its control, a floor, two waypoints and a lane walker.
        Add<Level02Control>("Level02Control", c => c.navLanes = new[] { new NavLane { laneInUse = 1 } }).activeTargets = 1;
        GameObject floor = new GameObject("Floor") { tag = "Floor" };
        new GameObject("WP4A").transform.position = new Vector3(0, 0, 20);
        new GameObject("WP4B").transform.position = new Vector3(0, 0, 40);
        GameObject splat = Engine.Prefab("Splat");
        MoveToAlt3 target = Add<MoveToAlt3>("Tomato", t =>
        {
            t.pomohObj = new GameObject("Model");
            t.pomohObj.AddComponent<Animator>();
            t.pomohObj.transform.SetParent(t.transform, false);
            t.hitParticleFX1 = new GameObject("HitFX");
            t.hitParticleFX1.transform.SetParent(t.transform, false);
            t.hitParticleFX1.SetActive(false);
            t.hitParticleFX2 = splat;
            t.soundHit = new[] { blank };
            t.agentSpeed = 5;
            foreach (Type c in new[] { typeof(NavMeshAgent), typeof(Rigidbody), typeof(CharacterController), typeof(AudioSource) })
                t.gameObject.AddComponent(c);
        });
        Engine.Step();
        GameControl.control.gameStatus = 1; // play, as the level's intro starts it
        target.SendMessage("OnCollisionEnter", new Collision(floor, Vector3.zero, Vector3.up, Vector3.down));
        Engine.Run(30);

        // The launcher with its fork and tap marker, the weapon icon, the UI's event system and the
        // camera 10 units behind the target; a tap over the target throws the selected fork.
        GameObject forkPrefab = Engine.Prefab("Fork");
        forkPrefab.tag = "LauncherObject";
        forkPrefab.AddComponent<Rigidbody>();
        forkPrefab.AddComponent<CapsuleCollider>();
        forkPrefab.AddComponent<Weapon_Fork>().soundFx = blank;
        GameObject mark = Engine.Prefab("TouchPoint");
        mark.AddComponent<SpriteRenderer>();
        mark.AddComponent<touchPointFX>();
        MyLauncher launcher = Add<MyLauncher>("Launcher", l => { l.objectShots = new[] { forkPrefab }; l.touchPoint = mark; l.startPosition = new Vector3(0, 1, 0); });
        WeaponSwitch weapon = Add<WeaponSwitch>("WeaponIcon", w => w.gameObject.AddComponent<Animator>());
        Add<EventSystem>("EventSystem");
        new GameObject("Main Camera", typeof(Camera)) { tag = "MainCamera" }.transform.position = target.transform.position + Vector3.back * 10;
        Engine.Step();
        weapon.Animate(); // the weapon icon: the fork
        Input.mousePosition = new Vector3(Screen.width / 2, Screen.height / 2);
        Input.SetMouseButtonDown(0, true);
        Engine.Step();
        Input.SetMouseButtonDown(0, false);
        GameObject fork = launcher.transform.GetChild(0).gameObject;
        Engine.Step();

        // The fork's hit: the engine tells both bodies.
        fork.SendMessage("OnCollisionEnter", new Collision(target.gameObject, target.transform.position, Vector3.back, Vector3.forward * 20));
        target.SendMessage("OnCollisionEnter", new Collision(fork, target.transform.position, Vector3.back, Vector3.forward * 20));
        Engine.RunUntil(() => !target, 600);

        if (online)
        {
            OnlineClass.control.WWWSendSessionForm(GameControl.control.currentLevel);
            Engine.RunUntil(() => { System.Threading.Thread.Sleep(5); return false; }, 200);
        }
        Console.WriteLine("Target gone: " + !target);
        Console.WriteLine("Score: " + GameControl.control.playerScore);
        Console.WriteLine("Hits: " + GameControl.control.playerHits);
        Console.WriteLine("Shots: " + GameControl.control.playerShots);
        Console.WriteLine("Available targets: " + GameControl.control.availableTargets);
        Console.WriteLine("Save file: " + Path.Combine(Application.persistentDataPath, "savefile.txt"));
        return target ? 1 : 0;
    }

    static TextAsset Asset(string file) => new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)));

    // Adds a script to a new object with its fields set before Awake, as a loaded scene does.
    static T Add<T>(string name, Action<T> setup = null) where T : Component
    {
        var go = new GameObject(name);
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(true);
        return c;
    }
}
