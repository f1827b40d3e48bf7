// Stand-in for Unity's UnityEngine.SceneManagement: a build list of scene paths (the game's Resources/BuildScenes.txt,
// or set by the host); loads switch the active scene at the end of the frame, destroy what is not kept and raise
// sceneLoaded (where the host builds the scene).
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement;

/// <summary>How a scene is loaded.</summary>
public enum LoadSceneMode
{
    Single,
    Additive
}

/// <summary>A scene of the build list.</summary>
public struct Scene
{
    public string name { get; internal set; }
    public string path { get; internal set; }
    public int buildIndex { get; internal set; }
    public bool IsValid() => this.path != null;
    public override string ToString() => this.name;
}

/// <summary>The build's scenes and the active one.</summary>
public static class SceneManager
{
    private static readonly List<string> BuildScenes = new List<string>();
    private static Scene active = new Scene { name = string.Empty, path = null, buildIndex = -1 };
    private static int pendingIndex = -1;
    private static AsyncOperation pendingOperation;

    public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

    /// <summary>Host: sets the build list (scene paths); the first becomes active if no scene is.</summary>
    public static void SetBuildScenes(params string[] paths)
    {
        BuildScenes.Clear();
        BuildScenes.AddRange(paths);
        if (!active.IsValid() && paths.Length > 0)
            active = GetSceneByBuildIndex(0);
    }

    public static Scene GetActiveScene() => active;

    public static Scene GetSceneByBuildIndex(int buildIndex)
    {
        if (buildIndex < 0 || buildIndex >= BuildScenes.Count)
            return new Scene { name = string.Empty, buildIndex = -1 };
        var path = BuildScenes[buildIndex];
        return new Scene { name = Path.GetFileNameWithoutExtension(path), path = path, buildIndex = buildIndex };
    }

    /// <summary>Loads the scene at the end of the current frame.</summary>
    public static void LoadScene(int sceneBuildIndex) => Request(sceneBuildIndex);

    /// <summary>Loads a scene given by name or by path.</summary>
    public static void LoadScene(string sceneName) => Request(IndexOf(sceneName));
    public static AsyncOperation LoadSceneAsync(int sceneBuildIndex) => Request(sceneBuildIndex);
    public static AsyncOperation LoadSceneAsync(string sceneName) => Request(IndexOf(sceneName));

    private static int IndexOf(string sceneName)
    {
        int index = BuildScenes.IndexOf(sceneName);
        return index >= 0 ? index : BuildScenes.FindIndex(p => Path.GetFileNameWithoutExtension(p) == sceneName);
    }

    private static AsyncOperation Request(int index)
    {
        if (index < 0 || index >= BuildScenes.Count)
        {
            Debug.LogError("Scene with build index " + index + " couldn't be loaded because it is not in the build list.");
            return null;
        }

        pendingIndex = index;
        pendingOperation = new AsyncOperation();
        return pendingOperation;
    }

    internal static void RunPendingLoad()
    {
        if (pendingIndex < 0)
            return;
        if (!pendingOperation.allowSceneActivation)
            return;

        var index = pendingIndex;
        var operation = pendingOperation;
        pendingIndex = -1;
        pendingOperation = null;
        foreach (var go in EngineHost.Objects.Where(o => o.transform.parentTransform == null && !o.keepOnLoad && !o.isAsset).ToArray())
            EngineHost.DestroyNow(go);
        active = GetSceneByBuildIndex(index);
        EngineHost.RestartLevelTime();
        sceneLoaded?.Invoke(active, LoadSceneMode.Single);
        operation.isDone = true;
    }

    internal static void Clear()
    {
        BuildScenes.Clear();
        var buildFile = Path.Combine(EngineHost.ResourcesFolder, "BuildScenes.txt");
        if (File.Exists(buildFile))
            BuildScenes.AddRange(File.ReadAllLines(buildFile).Where(p => p.Length > 0));
        active = new Scene { name = string.Empty, path = null, buildIndex = -1 };
        pendingIndex = -1;
        pendingOperation = null;
        sceneLoaded = null;
    }
}
