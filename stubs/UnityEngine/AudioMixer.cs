// Stand-in for Unity's UnityEngine.Audio.AudioMixer: holds the named float parameters the game sets.
using System.Collections.Generic;

namespace UnityEngine.Audio;

/// <summary>A mixer holding named float parameters.</summary>
public class AudioMixer : Object
{
    private readonly Dictionary<string, float> parameters = new Dictionary<string, float>();

    public bool SetFloat(string name, float value)
    {
        this.parameters[name] = value;
        return true;
    }

    public bool GetFloat(string name, out float value) => this.parameters.TryGetValue(name, out value);
}
