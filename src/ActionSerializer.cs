/*
 * Data types for recorded actions. SerializedActions groups recordings under an action GUID and a
 * name, and each SerializedBaseAction pairs a start time and stop flag with a payload that
 * ClassSerializer turns to and from a string.
 */
using GameLibrary;
using GameLibrary.Persistence;
using GameLibrary.WillGlowTheWisp;
using System.Collections.Generic;

public class SerializedActions
{
    public SerializedActions()
    {
        SerializedRecordings = new List<SerializedBaseAction>();
    }

    public string ActionGUID;

    public string Name;

    public List<SerializedBaseAction> SerializedRecordings
    {
        get;
        set;
    }
}

public class SerializedBaseAction
{
    public bool StopAction
    {
        get;
        set;
    }

    public float StartTime
    {
        get;
        set;
    }

    public string SerializedAction
    {
        get;
        set;
    }

    public T GetAction<T>()
    {
        return ClassSerializer.Deserialize<T>(SerializedAction);
    }

    /// <summary>
    /// StopAction is not set here, so it keeps its default false.
    /// </summary>
    public static SerializedBaseAction Create<T>(T classToRecord, float time)
    {
        return new SerializedBaseAction()
        {
            StartTime = time,
            SerializedAction = ClassSerializer.Serialize(classToRecord)
        };
    }

    public static SerializedBaseAction Deserialize(string serializedBaseAction)
    {
        return ClassSerializer.Deserialize<SerializedBaseAction>(serializedBaseAction);
    }

    /// <summary>
    /// This serializes twice: the payload becomes a string inside the wrapper, and then the wrapper
    /// itself is serialized, so Deserialize followed by GetAction&lt;T&gt; reverses it.
    /// </summary>
    public static string CreateAndSerialize<T>(T classToSerialize, float time)
    {
        var baseAction = Create(classToSerialize, time);

        return ClassSerializer.Serialize(baseAction);
    }
}
