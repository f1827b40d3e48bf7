// Stand-in for Unity's rendering-side types (renderers, Camera, Screen, Cursor, textures, sprites, Canvas): plain holders of
// the values the game sets and reads; nothing is drawn. Camera maths is real for orthographic cameras.
using System;
using System.Linq;

namespace UnityEngine;

/// <summary>Something drawn: enabled state, sorting and bounds.</summary>
public class Renderer : Component
{
    /// <summary>Host: local size of the drawn area (scaled by the transform) used for bounds.</summary>
    public Vector3 BoundsSize;

    public bool enabled { get; set; } = true;
    public string sortingLayerName { get; set; } = "Default";
    public int sortingLayerID { get; set; }
    public int sortingOrder { get; set; }

    /// <summary>Box centred on the transform, sized from BoundsSize (or the sprite) and the transform's scale.</summary>
    public Bounds bounds
    {
        get
        {
            var size = this.BoundsSize;
            if (size == Vector3.zero && this is SpriteRenderer s && s.sprite != null)
                size = s.sprite.bounds.size;
            var scale = this.transform.lossyScale;
            return new Bounds(this.transform.position, new Vector3(Math.Abs(size.x * scale.x), Math.Abs(size.y * scale.y), Math.Abs(size.z * scale.z)));
        }
    }
}

/// <summary>Draws a sprite.</summary>
public class SpriteRenderer : Renderer
{
    public Sprite sprite { get; set; }
    public Color color { get; set; } = Color.white;
}

/// <summary>Draws a mesh.</summary>
public class MeshRenderer : Renderer
{
}

/// <summary>A particle system (holder only).</summary>
public class ParticleSystem : Component
{
}

/// <summary>A 3D text.</summary>
public class TextMesh : Component
{
    public string text { get; set; } = string.Empty;
}

/// <summary>Base of textures.</summary>
public class Texture : Object
{
    public int width { get; protected set; }
    public int height { get; protected set; }
}

/// <summary>A texture with real pixels (row 0 at the bottom; coordinates outside are clamped).</summary>
public class Texture2D : Texture
{
    private Color[] pixels;

    public Texture2D(int width, int height)
    {
        this.width = width;
        this.height = height;
        this.pixels = new Color[width * height];
    }

    private int Index(int x, int y) => Mathf.Clamp(y, 0, this.height - 1) * this.width + Mathf.Clamp(x, 0, this.width - 1);
    public Color GetPixel(int x, int y) => this.pixels[this.Index(x, y)];
    public void SetPixel(int x, int y, Color color) => this.pixels[this.Index(x, y)] = color;
    public Color[] GetPixels() => (Color[])this.pixels.Clone();

    public void Apply()
    {
    }

    internal override Object CloneAsset()
    {
        var copy = (Texture2D)base.CloneAsset();
        copy.pixels = (Color[])this.pixels.Clone();
        return copy;
    }
}

/// <summary>A part of a texture drawn as a sprite.</summary>
public class Sprite : Object
{
    public Texture2D texture { get; private set; }
    public Rect rect { get; private set; }
    public float pixelsPerUnit { get; private set; } = 100f;
    public Bounds bounds => new Bounds(Vector3.zero, new Vector3(this.rect.width / this.pixelsPerUnit, this.rect.height / this.pixelsPerUnit, 0f));

    public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit = 100f)
    {
        return new Sprite { texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit };
    }
}

/// <summary>A camera; screen/world conversions use orthographic maths.</summary>
public class Camera : Behaviour
{
    public float orthographicSize { get; set; } = 5f;
    public float aspect => (float)Screen.width / Screen.height;

    /// <summary>The first enabled camera tagged MainCamera on an active object.</summary>
    public static Camera main => Object.FindObjectsOfType<Camera>().FirstOrDefault(c => c.enabled && c.CompareTag("MainCamera"));

    public Vector3 ViewportToWorldPoint(Vector3 position)
    {
        var local = new Vector3((position.x * 2f - 1f) * this.orthographicSize * this.aspect, (position.y * 2f - 1f) * this.orthographicSize, position.z);
        return this.transform.position + this.transform.rotation * local;
    }

    public Vector3 ScreenToWorldPoint(Vector3 position)
    {
        return this.ViewportToWorldPoint(new Vector3(position.x / Screen.width, position.y / Screen.height, position.z));
    }
}

/// <summary>A screen mode.</summary>
public struct Resolution
{
    public int width { get; set; }
    public int height { get; set; }
    public int refreshRate { get; set; }
    public override string ToString() => this.width + " x " + this.height + " @ " + this.refreshRate + "Hz";
}

/// <summary>The screen: 1920x1080 by default; SetResolution changes it.</summary>
public static class Screen
{
    public static int width => currentResolution.width;
    public static int height => currentResolution.height;
    public static bool fullScreen { get; set; }

    /// <summary>The modes offered (the host may replace them).</summary>
    public static Resolution[] resolutions { get; set; }

    /// <summary>The mode last set.</summary>
    public static Resolution currentResolution { get; private set; }

    static Screen()
    {
        Clear();
    }

    public static void SetResolution(int width, int height, bool fullscreen, int preferredRefreshRate = 0)
    {
        currentResolution = new Resolution { width = width, height = height, refreshRate = preferredRefreshRate };
        fullScreen = fullscreen;
    }

    internal static void Clear()
    {
        currentResolution = new Resolution { width = 1920, height = 1080, refreshRate = 60 };
        fullScreen = true;
        resolutions = new[]
        {
            new Resolution { width = 1280, height = 720, refreshRate = 60 },
            new Resolution { width = 1920, height = 1080, refreshRate = 60 }
        };
    }
}

/// <summary>The mouse cursor.</summary>
public static class Cursor
{
    public static bool visible { get; set; } = true;
}

/// <summary>Quality settings.</summary>
public static class QualitySettings
{
    public static int vSyncCount { get; set; } = 1;
}

/// <summary>The system clipboard (kept in memory).</summary>
public static class GUIUtility
{
    public static string systemCopyBuffer { get; set; } = string.Empty;
}

/// <summary>The root of a UI.</summary>
public class Canvas : Behaviour
{
    public Camera worldCamera { get; set; }
}
