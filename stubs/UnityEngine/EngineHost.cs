// Stand-in for Unity's player loop and Time: the host side that steps frames for the example and the tests.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.EventSystems;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>Runs the engine: steps frames, holds the scene's objects, prefabs and the host's records.</summary>
public static class EngineHost
{
    internal static readonly List<GameObject> Objects = new List<GameObject>();
    internal static readonly List<Object> PendingDestroy = new List<Object>();
    internal static readonly List<InvokeEntry> Invokes = new List<InvokeEntry>();
    internal static readonly List<Coroutine> Coroutines = new List<Coroutine>();
    internal static readonly Dictionary<string, Object> Prefabs = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);
    internal static double Now;
    internal static double FixedNow;
    internal static double LevelStart;
    internal static double Unscaled;

    /// <summary>Unscaled length of one stepped frame in seconds.</summary>
    public static float FrameDeltaTime = 1f / 60f;

    /// <summary>Folder holding the files Resources.Load reads.</summary>
    public static string ResourcesFolder = Path.Combine(AppContext.BaseDirectory, "Resources");

    /// <summary>Set when the game called Application.Quit.</summary>
    public static bool QuitRequested;

    /// <summary>Messages of Debug.Log.</summary>
    public static readonly List<string> Logs = new List<string>();

    /// <summary>Messages of Debug.LogError and Debug.LogException (including exceptions thrown by scripts).</summary>
    public static readonly List<string> Errors = new List<string>();

    internal sealed class InvokeEntry
    {
        public MonoBehaviour Owner;
        public string Method;
        public double Due;
        public float Rate;
    }

    /// <summary>Destroys every object and clears scenes, time, input, invokes, coroutines, prefabs and caches.</summary>
    public static void Reset()
    {
        foreach (var go in Objects.Where(o => o.transform.parentTransform == null).ToArray())
            DestroyNow(go);
        Objects.Clear();
        PendingDestroy.Clear();
        Invokes.Clear();
        Coroutines.Clear();
        Prefabs.Clear();
        Resources.Cache.Clear();
        PlayerPrefs.Values = null;
        Physics2D.Contacts.Clear();
        Physics2D.gravity = new Vector2(0f, -9.81f);
        Input.Clear();
        SceneManager.Clear();
        Network.Clear();
        Screen.Clear();
        EventSystem.current = null;
        Cursor.visible = true;
        QualitySettings.vSyncCount = 1;
        Application.targetFrameRate = -1;
        Random.InitState(0);
        Now = FixedNow = LevelStart = Unscaled = 0;
        FrameDeltaTime = 1f / 60f;
        Time.timeScale = 1f;
        Time.fixedDeltaTime = 0.02f;
        Time.deltaTime = 0f;
        Time.frameCount = 0;
        Sync();
        QuitRequested = false;
        Application.isPlaying = true;
        Errors.Clear();
        Logs.Clear();
    }

    /// <summary>Runs the given number of frames.</summary>
    public static void Step(int frames = 1)
    {
        for (int i = 0; i < frames; i++)
            Frame();
    }

    /// <summary>Runs as many frames as cover the given unscaled time.</summary>
    public static void StepSeconds(float seconds) => Step((int)Math.Ceiling(seconds / FrameDeltaTime - 1e-4));

    /// <summary>Registers a Resources.Load asset; a GameObject leaves the scene and keeps its activeSelf for its copies.</summary>
    public static void RegisterPrefab(string path, Object asset)
    {
        Prefabs[path] = asset;
        if (asset is GameObject go)
        {
            go.transform.root.gameObject.isAsset = true;
            go.RefreshTree();
        }
    }

    /// <summary>Points Application.persistentDataPath (and PlayerPrefs) at another folder.</summary>
    public static void SetPersistentDataPath(string path)
    {
        Application.PersistentPath = path;
        PlayerPrefs.Values = null;
    }

    private static void Sync()
    {
        Time.time = (float)Now;
        Time.fixedTime = (float)FixedNow;
        Time.realtimeSinceStartup = (float)Unscaled;
        Time.timeSinceLevelLoad = (float)(Now - LevelStart);
    }

    private static void Frame()
    {
        Input.BeginFrame();
        // Every stepped frame lasts exactly FrameDeltaTime of unscaled time, where Unity measures
        // the real time between frames. So Time.deltaTime, Time.time and realtimeSinceStartup all
        // advance in fixed steps, for example 1/60 s times timeScale, whatever the wall clock
        // does.
        double delta = FrameDeltaTime * (double)Time.timeScale;
        Time.frameCount++;
        Unscaled += FrameDeltaTime;
        Now += delta;
        Time.deltaTime = (float)delta;
        Sync();
        RunStarts();

        double fixedStep = Time.fixedDeltaTime;
        while (fixedStep > 0 && FixedNow + fixedStep <= Now + 1e-9)
        {
            FixedNow += fixedStep;
            Time.time = (float)FixedNow;
            Time.fixedTime = (float)FixedNow;
            Time.deltaTime = (float)fixedStep;
            RunStarts();
            Broadcast("FixedUpdate");
            Physics2D.Simulate((float)fixedStep);
        }

        Sync();
        Time.deltaTime = (float)delta;
        RunStarts();
        Broadcast("Update");
        RunInvokes();
        foreach (var c in Coroutines.ToArray())
        {
            if (c.Ready && !c.Owner.destroyed)
                c.Advance();
        }

        Broadcast("LateUpdate");
        foreach (var c in Coroutines.Where(c => c.EndOfFrame).ToArray())
            c.Advance();
        while (PendingDestroy.Count > 0)
        {
            var obj = PendingDestroy[0];
            PendingDestroy.RemoveAt(0);
            DestroyNow(obj);
        }

        SceneManager.RunPendingLoad();
    }

    private static IEnumerable<MonoBehaviour> LiveBehaviours()
    {
        foreach (var go in Objects.ToArray())
        {
            if (!go.activeInHierarchy)
                continue;
            foreach (var c in go.components.ToArray())
            {
                if (c is MonoBehaviour b && b.live && !b.destroyed)
                    yield return b;
            }
        }
    }

    private static void RunStarts()
    {
        foreach (var b in LiveBehaviours())
        {
            if (!b.started && b.live)
            {
                b.started = true;
                b.Send("Start", null, false);
            }
        }
    }

    private static void Broadcast(string message)
    {
        foreach (var b in LiveBehaviours())
        {
            if (b.started && b.live && MonoBehaviour.FindMethod(b.GetType(), message, false) != null)
                b.Send(message, null, false);
        }
    }

    private static void RunInvokes()
    {
        foreach (var entry in Invokes.Where(i => i.Due <= Now + 1e-9).ToArray())
        {
            if (!Invokes.Contains(entry))
                continue;
            if (entry.Owner.destroyed)
            {
                Invokes.Remove(entry);
                continue;
            }

            if (entry.Rate < 0)
                Invokes.Remove(entry);
            else
                entry.Due = entry.Rate > 0 ? entry.Due + entry.Rate : Now + 1e-6;
            if (!entry.Owner.Send(entry.Method, null, false))
                Debug.LogError("Trying to Invoke method: " + entry.Owner.GetType().Name + "." + entry.Method + " couldn't be called.");
        }
    }

    /// <summary>Destroys at once: OnDisable and OnDestroy for an object's whole tree, or for one component.</summary>
    internal static void DestroyNow(Object obj)
    {
        if (obj.destroyed)
            return;
        if (obj is GameObject go)
        {
            var tree = go.Tree().ToList();
            var behaviours = tree.SelectMany(g => g.components).OfType<MonoBehaviour>().ToList();
            foreach (var b in behaviours.Where(b => b.live))
            {
                b.live = false;
                b.Send("OnDisable", null, false);
            }

            foreach (var b in behaviours.Where(b => b.awoken))
                b.Send("OnDestroy", null, false);
            go.transform.parentTransform?.children.Remove(go.transform);
            foreach (var g in tree)
            {
                foreach (var c in g.components)
                    Forget(c);
                Objects.Remove(g);
                g.destroyed = true;
            }
        }
        else if (obj is Component c)
        {
            // Destroying a Transform is silently ignored here; Unity also keeps the Transform but
            // logs an error saying to destroy the GameObject instead.
            if (c is Transform)
                return;
            if (c is MonoBehaviour b)
            {
                if (b.live)
                {
                    b.live = false;
                    b.Send("OnDisable", null, false);
                }

                if (b.awoken)
                    b.Send("OnDestroy", null, false);
            }

            c.gameObject.components.Remove(c);
            Forget(c);
        }
        else
        {
            obj.destroyed = true;
        }
    }

    private static void Forget(Component c)
    {
        c.destroyed = true;
        Invokes.RemoveAll(i => i.Owner == (object)c);
        foreach (var routine in Coroutines.Where(r => r.Owner == (object)c).ToArray())
            routine.Finish();
    }

    /// <summary>Restarts Time.timeSinceLevelLoad (scene loads).</summary>
    internal static void RestartLevelTime()
    {
        LevelStart = Now;
        Time.timeSinceLevelLoad = 0f;
    }
}

/// <summary>Frame and fixed-step clocks, advanced by EngineHost.</summary>
public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float fixedTime { get; internal set; }
    public static float realtimeSinceStartup { get; internal set; }
    public static float timeSinceLevelLoad { get; internal set; }
    public static float timeScale { get; set; } = 1f;
    public static int frameCount { get; internal set; }
}
