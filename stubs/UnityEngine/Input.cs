// Stand-in for Unity's UnityEngine.Input: reads a device state that the host sets; Down/Up hold for one frame.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine;

/// <summary>Keys and buttons that the host can press.</summary>
public enum KeyCode
{
    None = 0,
    Backspace = 8,
    Tab = 9,
    Return = 13,
    Escape = 27,
    Space = 32,
    Alpha0 = 48, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
    A = 97, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
    UpArrow = 273, DownArrow, RightArrow, LeftArrow,
    RightShift = 303, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
    Mouse0 = 323, Mouse1, Mouse2,
    JoystickButton0 = 330, JoystickButton1, JoystickButton2, JoystickButton3, JoystickButton4,
    JoystickButton5, JoystickButton6, JoystickButton7, JoystickButton8, JoystickButton9
}

/// <summary>Input state; the host sets it with the Set methods, the game reads it.</summary>
public static class Input
{
    private static readonly Dictionary<string, float> Axes = new Dictionary<string, float>();
    private static readonly HashSet<object> Pressed = new HashSet<object>();
    private static HashSet<object> now = new HashSet<object>();
    private static HashSet<object> before = new HashSet<object>();
    private static Vector3 mouse;

    public static Vector3 mousePosition => mouse;
    public static bool anyKeyDown => now.Any(k => !before.Contains(k));

    /// <summary>Host: sets an axis value (read by GetAxis and GetAxisRaw).</summary>
    public static void SetAxis(string axisName, float value) => Axes[axisName] = value;

    /// <summary>Host: presses or releases a named button.</summary>
    public static void SetButton(string buttonName, bool pressed) => Set(buttonName, pressed);

    /// <summary>Host: presses or releases a key.</summary>
    public static void SetKey(KeyCode key, bool pressed) => Set(key, pressed);

    /// <summary>Host: moves the mouse (screen pixels).</summary>
    public static void SetMousePosition(Vector3 position) => mouse = position;

    private static void Set(object key, bool pressed)
    {
        if (pressed)
            Pressed.Add(key);
        else
            Pressed.Remove(key);
    }

    internal static void BeginFrame()
    {
        before = now;
        now = new HashSet<object>(Pressed);
    }

    internal static void Clear()
    {
        Axes.Clear();
        Pressed.Clear();
        now.Clear();
        before.Clear();
        mouse = Vector3.zero;
    }

    public static float GetAxis(string axisName) => Axes.TryGetValue(axisName, out var v) ? v : 0f;
    public static float GetAxisRaw(string axisName) => GetAxis(axisName);
    public static bool GetButton(string buttonName) => now.Contains(buttonName);
    public static bool GetButtonDown(string buttonName) => now.Contains(buttonName) && !before.Contains(buttonName);
    public static bool GetButtonUp(string buttonName) => !now.Contains(buttonName) && before.Contains(buttonName);
    public static bool GetKey(KeyCode key) => now.Contains(key);
}
