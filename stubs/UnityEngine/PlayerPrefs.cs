// Stand-in for Unity's PlayerPrefs and Application: preferences kept in a small file in persistentDataPath; quitting is
// recorded on EngineHost.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using UnityEngine.SceneManagement;

namespace UnityEngine;

/// <summary>Key/value preferences saved to persistentDataPath/PlayerPrefs.txt on Save (and on Quit).</summary>
public static class PlayerPrefs
{
    internal static Dictionary<string, object> Values;

    private static string FilePath => Path.Combine(Application.persistentDataPath, "PlayerPrefs.txt");

    private static Dictionary<string, object> Store
    {
        get
        {
            if (Values == null)
            {
                Values = new Dictionary<string, object>();
                if (File.Exists(FilePath))
                {
                    // Unity keeps preferences in a platform store, but this stub loads them lazily
                    // from a tab-separated file (type tag, escaped key, escaped value) and skips
                    // any line without exactly three fields.
                    foreach (var parts in File.ReadAllLines(FilePath).Select(l => l.Split('\t')).Where(p => p.Length == 3))
                    {
                        var key = Uri.UnescapeDataString(parts[1]);
                        var text = Uri.UnescapeDataString(parts[2]);
                        Values[key] = parts[0] == "i" ? int.Parse(text, CultureInfo.InvariantCulture)
                            : parts[0] == "f" ? float.Parse(text, CultureInfo.InvariantCulture) : (object)text;
                    }
                }
            }

            return Values;
        }
    }

    public static int GetInt(string key, int defaultValue = 0) => Store.TryGetValue(key, out var v) && v is int i ? i : defaultValue;
    public static float GetFloat(string key, float defaultValue = 0f) => Store.TryGetValue(key, out var v) && v is float f ? f : defaultValue;
    public static string GetString(string key, string defaultValue = "") => Store.TryGetValue(key, out var v) && v is string s ? s : defaultValue;
    public static void SetInt(string key, int value) => Store[key] = value;
    public static void SetFloat(string key, float value) => Store[key] = value;
    public static void SetString(string key, string value) => Store[key] = value;

    public static void Save()
    {
        var lines = Store.Select(p => (p.Value is int ? "i" : p.Value is float ? "f" : "s") + "\t" + Uri.EscapeDataString(p.Key) + "\t"
            + Uri.EscapeDataString(Convert.ToString(p.Value, CultureInfo.InvariantCulture)));
        File.WriteAllLines(FilePath, lines);
    }
}

/// <summary>Application state and requests.</summary>
public static class Application
{
    internal static string PersistentPath;

    /// <summary>GAME_DATA_PATH if set, else a per-process temporary folder; created on demand.</summary>
    public static string persistentDataPath
    {
        get
        {
            var path = PersistentPath ?? Environment.GetEnvironmentVariable("GAME_DATA_PATH");
            if (string.IsNullOrEmpty(path))
                path = Path.Combine(Path.GetTempPath(), "game-data-" + Environment.ProcessId);
            Directory.CreateDirectory(path);
            return path;
        }
    }

    /// <summary>True in play mode; the host sets false to run edit-mode code.</summary>
    public static bool isPlaying { get; set; } = true;
    /// <summary>
    /// This is always false, unlike Unity, which returns true inside the Editor.
    /// </summary>
    public static bool isEditor => false;
    public static int targetFrameRate { get; set; } = -1;
    public static int loadedLevel => SceneManager.GetActiveScene().buildIndex;

    /// <summary>Saves the preferences and records the request in EngineHost.QuitRequested.</summary>
    public static void Quit()
    {
        PlayerPrefs.Save();
        // Unity closes the player here, but this stub only saves and sets a flag, and the process
        // keeps running.
        EngineHost.QuitRequested = true;
    }
}
