using System;
using System.Collections.Generic;
using ParticlePlayground;
using UnityEngine;

/// <summary>
/// Collects the particle systems registered with it and raises their particle collisions as one
/// event. One per scene, created at the first read of Instance; it dies with the scene, and so do
/// the handlers attached to it.
/// </summary>
public class PlaygroundParticleCollisionManager : MonoBehaviour
{
    private static PlaygroundParticleCollisionManager instance;

    private readonly List<PlaygroundParticlesC> playgrounds = new List<PlaygroundParticlesC>();

    public static PlaygroundParticleCollisionManager Instance
    {
        get
        {
            if (instance == null)
            {
                instance = new GameObject("PlaygroundParticleCollisionManager").AddComponent<PlaygroundParticleCollisionManager>();
            }

            return instance;
        }
    }

    /// <summary>
    /// Raised for every particle collision of a registered system.
    /// </summary>
    public event Action<PlaygroundEventParticle> OnCollision;

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }
    }

    /// <summary>
    /// Registers a particle system; registering it again does nothing.
    /// </summary>
    public void AddPlayground(PlaygroundParticlesC playground)
    {
        if (this.playgrounds.Contains(playground))
        {
            return;
        }

        this.playgrounds.Add(playground);
        playground.particleCollision += this.Playground_ParticleCollision;
    }

    public void OnDestroy()
    {
        foreach (var playground in this.playgrounds)
        {
            if (playground != null)
            {
                playground.particleCollision -= this.Playground_ParticleCollision;
            }
        }

        this.playgrounds.Clear();
    }

    private void Playground_ParticleCollision(PlaygroundEventParticle particle)
    {
        var onCollision = this.OnCollision;
        if (onCollision != null)
        {
            onCollision(particle);
        }
    }
}
