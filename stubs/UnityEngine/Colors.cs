// Stand-in for Unity's Color, Color32, Gradient and AnimationCurve: colour values and keyed curves evaluated linearly.
using System;
using System.Globalization;
using System.Linq;

namespace UnityEngine;

/// <summary>An RGBA colour with float channels 0..1.</summary>
[Serializable]
public struct Color
{
    public float r;
    public float g;
    public float b;
    public float a;

    public Color(float r, float g, float b, float a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public Color(float r, float g, float b)
        : this(r, g, b, 1f)
    {
    }

    public static Color black => new Color(0f, 0f, 0f, 1f);
    public static Color white => new Color(1f, 1f, 1f, 1f);
    public static Color red => new Color(1f, 0f, 0f, 1f);
    public static Color green => new Color(0f, 1f, 0f, 1f);
    public static Color blue => new Color(0f, 0f, 1f, 1f);
    public static Color yellow => new Color(1f, 0.921568632f, 0.0156862754f, 1f);
    public static Color gray => new Color(0.5f, 0.5f, 0.5f, 1f);
    public static Color clear => new Color(0f, 0f, 0f, 0f);

    public static Color Lerp(Color a, Color b, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
    }

    public static bool operator ==(Color a, Color b) => Math.Abs(a.r - b.r) < 1e-5f && Math.Abs(a.g - b.g) < 1e-5f && Math.Abs(a.b - b.b) < 1e-5f && Math.Abs(a.a - b.a) < 1e-5f;
    public static bool operator !=(Color a, Color b) => !(a == b);
    public static implicit operator Color32(Color c) => new Color32(ToByte(c.r), ToByte(c.g), ToByte(c.b), ToByte(c.a));
    private static byte ToByte(float f) => (byte)Math.Round(Mathf.Clamp01(f) * 255f);
    public override bool Equals(object other) => other is Color c && this.r.Equals(c.r) && this.g.Equals(c.g) && this.b.Equals(c.b) && this.a.Equals(c.a);
    public override int GetHashCode() => HashCode.Combine(this.r, this.g, this.b, this.a);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0:F3}, {1:F3}, {2:F3}, {3:F3})", this.r, this.g, this.b, this.a);
}

/// <summary>An RGBA colour with byte channels.</summary>
[Serializable]
public struct Color32
{
    public byte r;
    public byte g;
    public byte b;
    public byte a;

    public Color32(byte r, byte g, byte b, byte a)
    {
        this.r = r;
        this.g = g;
        this.b = b;
        this.a = a;
    }

    public static Color32 Lerp(Color32 a, Color32 b, float t)
    {
        t = Mathf.Clamp01(t);
        return new Color32((byte)(a.r + (b.r - a.r) * t), (byte)(a.g + (b.g - a.g) * t), (byte)(a.b + (b.b - a.b) * t), (byte)(a.a + (b.a - a.a) * t));
    }

    public static implicit operator Color(Color32 c) => new Color(c.r / 255f, c.g / 255f, c.b / 255f, c.a / 255f);
    public override string ToString() => string.Format(CultureInfo.InvariantCulture, "RGBA({0}, {1}, {2}, {3})", this.r, this.g, this.b, this.a);
}

/// <summary>A colour key of a Gradient.</summary>
[Serializable]
public struct GradientColorKey
{
    public Color color;
    public float time;

    public GradientColorKey(Color col, float time)
    {
        this.color = col;
        this.time = time;
    }
}

/// <summary>An alpha key of a Gradient.</summary>
[Serializable]
public struct GradientAlphaKey
{
    public float alpha;
    public float time;

    public GradientAlphaKey(float alpha, float time)
    {
        this.alpha = alpha;
        this.time = time;
    }
}

/// <summary>Colour and alpha keys blended linearly over 0..1.</summary>
[Serializable]
public class Gradient
{
    private GradientColorKey[] colorKeysValue = { new GradientColorKey(Color.white, 0f), new GradientColorKey(Color.white, 1f) };
    private GradientAlphaKey[] alphaKeysValue = { new GradientAlphaKey(1f, 0f), new GradientAlphaKey(1f, 1f) };

    public GradientColorKey[] colorKeys
    {
        get { return (GradientColorKey[])this.colorKeysValue.Clone(); }
        set { this.colorKeysValue = value.OrderBy(k => k.time).ToArray(); }
    }

    public GradientAlphaKey[] alphaKeys
    {
        get { return (GradientAlphaKey[])this.alphaKeysValue.Clone(); }
        set { this.alphaKeysValue = value.OrderBy(k => k.time).ToArray(); }
    }

    public void SetKeys(GradientColorKey[] colorKeys, GradientAlphaKey[] alphaKeys)
    {
        this.colorKeys = colorKeys;
        this.alphaKeys = alphaKeys;
    }

    public Color Evaluate(float time)
    {
        var c = Sample(this.colorKeysValue.Select(k => (k.time, k.color)).ToArray(), time, Color.Lerp, Color.white);
        c.a = Sample(this.alphaKeysValue.Select(k => (k.time, k.alpha)).ToArray(), time, Mathf.Lerp, 1f);
        return c;
    }

    internal static T Sample<T>((float time, T value)[] keys, float t, Func<T, T, float, T> lerp, T fallback)
    {
        if (keys.Length == 0)
            return fallback;
        if (t <= keys[0].time)
            return keys[0].value;
        for (int i = 1; i < keys.Length; i++)
        {
            if (t <= keys[i].time)
            {
                var span = keys[i].time - keys[i - 1].time;
                return lerp(keys[i - 1].value, keys[i].value, span > 0f ? (t - keys[i - 1].time) / span : 1f);
            }
        }

        return keys[keys.Length - 1].value;
    }
}

/// <summary>A key of an AnimationCurve.</summary>
[Serializable]
public struct Keyframe
{
    public float time;
    public float value;

    public Keyframe(float time, float value)
    {
        this.time = time;
        this.value = value;
    }
}

/// <summary>A curve through keys, evaluated by linear interpolation and clamped at its ends.</summary>
[Serializable]
public class AnimationCurve
{
    /// <summary>
    /// A plain public field here, so writes into keys change the curve, and Evaluate re-sorts them
    /// on each call; Unity's keys property returns a copy, so such writes are lost there unless the
    /// array is assigned back.
    /// </summary>
    public Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys) => this.keys = keys.OrderBy(k => k.time).ToArray();

    public static AnimationCurve Linear(float timeStart, float valueStart, float timeEnd, float valueEnd)
    {
        return new AnimationCurve(new Keyframe(timeStart, valueStart), new Keyframe(timeEnd, valueEnd));
    }

    public float Evaluate(float time)
    {
        // Evaluation is piecewise linear between keys, where Unity interpolates a cubic Hermite
        // curve using each key's tangents: for keys (0,0) and (1,1) this gives 0.25 at time 0.25,
        // while Unity, whose two-argument Keyframe has zero tangents, gives about 0.156. Curves
        // made by Linear agree, since Unity gives them straight-line tangents.
        return Gradient.Sample(this.keys.OrderBy(k => k.time).Select(k => (k.time, k.value)).ToArray(), time, (a, b, t) => a + (b - a) * t, 0f);
    }
}
