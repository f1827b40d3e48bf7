// Stand-in for Unity's Debug and the inspector attributes the game uses: errors go to standard error, attributes do nothing.
using System;

namespace UnityEngine;

/// <summary>Logging; errors go to standard error and EngineHost.Errors, the rest is dropped.</summary>
public static class Debug
{
    public static void Log(object message)
    {
        EngineHost.Logs.Add(message?.ToString());
    }

    public static void LogWarning(object message)
    {
    }

    public static void LogError(object message)
    {
        EngineHost.Errors.Add(message?.ToString());
        Console.Error.WriteLine("Error: " + message);
    }

    public static void LogException(Exception exception)
    {
        EngineHost.Errors.Add(exception.ToString());
        Console.Error.WriteLine(exception);
    }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class HideInInspector : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}

[AttributeUsage(AttributeTargets.Class)]
public sealed class ExecuteInEditMode : Attribute
{
}
