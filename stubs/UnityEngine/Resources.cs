// Stand-in for Unity's Resources and TextAsset: assets are the host's registered prefabs, the files
// under EngineHost.ResourcesFolder, or a blank placeholder object.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;

namespace UnityEngine;

/// <summary>A text or binary file asset.</summary>
public class TextAsset : Object
{
    private readonly byte[] data;

    internal TextAsset(byte[] data, string name)
    {
        this.data = data;
        this.name = name;
    }

    public string text
    {
        get
        {
            var s = Encoding.UTF8.GetString(this.data);
            return s.Length > 0 && s[0] == '\uFEFF' ? s.Substring(1) : s;
        }
    }

    public override string ToString() => this.text;
}

/// <summary>Loads assets by path (without extension).</summary>
public static class Resources
{
    internal static readonly Dictionary<string, Object> Cache = new Dictionary<string, Object>(StringComparer.OrdinalIgnoreCase);

    public static Object Load(string path) => Load(path, typeof(Object));
    public static T Load<T>(string path) where T : Object => (T)Load(path, typeof(T));

    /// <summary>A registered prefab, else a file as TextAsset, else (for GameObject requests) a blank inactive placeholder.</summary>
    public static Object Load(string path, Type systemTypeInstance)
    {
        if (EngineHost.Prefabs.TryGetValue(path, out var asset))
        {
            if (systemTypeInstance.IsInstanceOfType(asset))
                return asset;
            if (asset is GameObject prefab && typeof(Component).IsAssignableFrom(systemTypeInstance))
                return prefab.GetComponent(systemTypeInstance);
        }

        if (Cache.TryGetValue(path, out var cached) && systemTypeInstance.IsInstanceOfType(cached))
            return cached;
        Object loaded = null;
        var file = FindFile(path);
        if (file != null && systemTypeInstance.IsAssignableFrom(typeof(TextAsset)))
        {
            loaded = new TextAsset(File.ReadAllBytes(file), Path.GetFileNameWithoutExtension(file));
        }
        else if (systemTypeInstance.IsAssignableFrom(typeof(GameObject)))
        {
            // When nothing is found at the path, a GameObject request gets a blank inactive
            // placeholder named after the last path segment, and that placeholder is cached for
            // later loads; Unity's Resources.Load returns null instead.
            var placeholder = new GameObject(path.Split('/').Last());
            placeholder.SetActive(false);
            placeholder.isAsset = true;
            loaded = placeholder;
        }

        if (loaded != null)
            Cache[path] = loaded;
        return loaded;
    }

    /// <summary>All assets in a folder: registered prefabs under it and its files as TextAssets.</summary>
    public static Object[] LoadAll(string path)
    {
        var prefix = path.TrimEnd('/') + "/";
        var assets = EngineHost.Prefabs.Where(p => p.Key.StartsWith(prefix, StringComparison.OrdinalIgnoreCase)).Select(p => p.Value).ToList();
        var folder = Path.Combine(EngineHost.ResourcesFolder, path);
        if (Directory.Exists(folder))
        {
            foreach (var file in Directory.GetFiles(folder, "*", SearchOption.AllDirectories).Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal))
            {
                var relative = Path.GetRelativePath(EngineHost.ResourcesFolder, file).Replace('\\', '/');
                assets.Add(Load(relative.Substring(0, relative.Length - Path.GetExtension(relative).Length), typeof(TextAsset)));
            }
        }

        return assets.ToArray();
    }

    private static string FindFile(string path)
    {
        var full = Path.Combine(EngineHost.ResourcesFolder, path);
        var folder = Path.GetDirectoryName(full);
        if (!Directory.Exists(folder))
            return null;
        return Directory.GetFiles(folder, Path.GetFileName(full) + ".*").Where(f => !f.EndsWith(".meta")).OrderBy(f => f, StringComparer.Ordinal).FirstOrDefault();
    }
}
