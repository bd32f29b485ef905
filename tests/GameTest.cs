using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Base of every test: a fresh engine, an empty data folder, and helpers that build objects the way
/// a scene holds them (fields set before Awake).
/// </summary>
public abstract class GameTest : IDisposable
{
    protected static readonly string DataDir = Path.Combine(Path.GetTempPath(), "game-tests-" + Environment.ProcessId);
    protected readonly List<string> Logs = new List<string>();

    static GameTest()
    {
        Environment.SetEnvironmentVariable("UNITY_PERSISTENT_DATA_PATH", DataDir);
    }

    protected GameTest()
    {
        Engine.Reset();
        Engine.echoLog = false;
        Engine.rethrow = true;
        if (Directory.Exists(DataDir)) Directory.Delete(DataDir, true);
        Directory.CreateDirectory(DataDir);
        Application.logMessageReceived += OnLog;
    }

    void OnLog(string text, string stack, LogType type) => Logs.Add(text);

    public void Dispose()
    {
        Application.logMessageReceived -= OnLog;
        Time.timeScale = 1;
    }

    protected static GameObject Obj(string name, string tag = "Untagged", GameObject parent = null)
    {
        var go = new GameObject(name) { tag = tag };
        if (parent != null) go.transform.SetParent(parent.transform, false);
        return go;
    }

    /// <summary>Adds T to a new (or given) object with its fields set by setup before Awake, as a scene does.</summary>
    protected static T Build<T>(string name, Action<T> setup = null, GameObject on = null) where T : Component
    {
        GameObject go = on ?? new GameObject(name);
        bool active = go.activeSelf;
        go.SetActive(false);
        T c = go.AddComponent<T>();
        setup?.Invoke(c);
        go.SetActive(active);
        return c;
    }

    protected static TextAsset Resource(string file) =>
        new TextAsset(File.ReadAllText(Path.Combine(AppContext.BaseDirectory, "Resources", file)));

    /// <summary>The boot scene "Game": GameControl, ScreenManager with the shipped level list and
    /// SoundControl, run for one frame so that Awake and Start have run.</summary>
    protected static GameControl Boot()
    {
        Build<ScreenManager>("ScreenManager", s => s.levelListFile = Resource("levellist.xml"));
        Build<SoundControl>("SoundControl", s => s.channels = new[] { s.gameObject.AddComponent<AudioSource>(), s.gameObject.AddComponent<AudioSource>(), s.gameObject.AddComponent<AudioSource>() });
        var gc = Build<GameControl>("GameControl", g =>
        {
            g.bgmSource = g.gameObject.AddComponent<AudioSource>();
            g.bgm = new[] { AudioClip.Create("bgm", 44100, 1, 44100, false) };
        });
        Engine.Step();
        return gc;
    }

    /// <summary>A tap: the button is down for one frame.</summary>
    protected static void Tap()
    {
        Input.SetMouseButtonDown(0, true);
        Engine.Step();
        Input.SetMouseButtonDown(0, false);
    }

    protected static Collision Hit(GameObject by, Vector3 point = default) =>
        new Collision(by, point, Vector3.up, Vector3.forward * 10);
}
