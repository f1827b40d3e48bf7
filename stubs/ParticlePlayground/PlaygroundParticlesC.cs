// Stand-in for the particle package's ParticlePlayground.PlaygroundParticlesC: holds a particle system's settings (no simulation or rendering).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace ParticlePlayground
{
    /// <summary>A particle system's settings as the game's scripts read and write them.</summary>
    public class PlaygroundParticlesC : MonoBehaviour
    {
        public Gradient lifetimeColor = new Gradient();
        public List<PlaygroundGradientC> lifetimeColors = new List<PlaygroundGradientC>();
        public float lifetimeLoss;
        public float particleTimescale = 1;
        public float scale = 1;
        public Vector3 scatterScale = new Vector3(1, 1, 1);
        public bool emit = true;
        public bool loop = true;
        public bool transitionBackToSource;
        public bool pauseCalculationWhenInvisible;
        /// <summary>Set on systems whose out-of-view settings are tuned by hand.</summary>
        public bool pauseCustomSettings;
        public Transform calculationTriggerTransform;
        public Vector3 calculationTriggerSize = new Vector3(1, 1, 1);
        public Vector3 calculationTriggerOffset;
        public bool calculationTriggerSizeGizmo;
        public List<PlaygroundColliderC> colliders = new List<PlaygroundColliderC>();
        public List<ManipulatorObjectC> manipulators = new List<ManipulatorObjectC>();
        /// <summary>Seconds from a particle's birth during which its collisions are ignored.</summary>
        public float IgnoreCollisionBefore;
        /// <summary>Seconds of a particle's life after which its collisions are ignored.</summary>
        public float IgnoreCollisionsAfter;

        /// <summary>Raised when one of this system's particles collides (see <see cref="HostCollide"/>).</summary>
        public event Action<PlaygroundEventParticle> particleCollision;

        /// <summary>Host side: reports a particle collision of this system to the <see cref="particleCollision"/> listeners.</summary>
        public void HostCollide(PlaygroundEventParticle particle)
        {
            this.particleCollision?.Invoke(particle);
        }
    }
}
