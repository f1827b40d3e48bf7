// Stand-in for Unity's audio types (AudioSource, AudioClip): holders of what the game sets; nothing is played.
// One-shots are recorded on their source.
using System.Collections.Generic;

namespace UnityEngine;

/// <summary>A sound; the host sets its name and length.</summary>
public class AudioClip : Object
{
    public float length { get; set; }
}

/// <summary>Plays clips (records what was played).</summary>
public class AudioSource : Behaviour
{
    [System.NonSerialized] private bool playing;
    [System.NonSerialized] private double startedAt;

    /// <summary>Host: every clip passed to PlayOneShot, in order.</summary>
    public readonly List<AudioClip> PlayedOneShots = new List<AudioClip>();

    public AudioClip clip { get; set; }
    public float pitch { get; set; } = 1f;
    public bool loop { get; set; }

    /// <summary>True after Play until Stop, or until a non-looping clip of known length has run out.</summary>
    public bool isPlaying
    {
        get
        {
            if (!this.playing)
                return false;
            if (this.loop || this.clip == null || this.clip.length <= 0f)
                return true;
            return EngineHost.Now - this.startedAt < this.clip.length / System.Math.Max(System.Math.Abs(this.pitch), 1e-3f);
        }
    }

    public void Play()
    {
        this.playing = true;
        this.startedAt = EngineHost.Now;
    }

    public void Stop() => this.playing = false;
    public void PlayOneShot(AudioClip clip, float volumeScale = 1f) => this.PlayedOneShots.Add(clip);
}
