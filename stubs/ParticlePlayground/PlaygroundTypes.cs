// Stand-in for the particle package's small ParticlePlayground types: manipulators, transform wrapper, gradient, collider and collision event.
using System;
using UnityEngine;

namespace ParticlePlayground
{
    /// <summary>A force field that acts on the particles within <see cref="size"/> of its transform.</summary>
    [Serializable]
    public class ManipulatorObjectC
    {
        public float size = 1;
        public bool enabled = true;
        public PlaygroundTransformC transform = new PlaygroundTransformC();

        /// <summary>Moves the manipulator onto <paramref name="newTransform"/>.</summary>
        public void SetTransform(Transform newTransform)
        {
            this.transform.transform = newTransform;
            this.transform.Update();
        }
    }

    /// <summary>Wraps a Transform and keeps a copy of its data taken by <see cref="Update"/>.</summary>
    [Serializable]
    public class PlaygroundTransformC
    {
        public Transform transform;
        public Vector3 position;

        /// <summary>Copies the wrapped transform's current position.</summary>
        public void Update()
        {
            if (this.transform == null)
            {
                return;
            }

            this.position = this.transform.position;
        }
    }

    /// <summary>A colour gradient over a particle's lifetime.</summary>
    [Serializable]
    public class PlaygroundGradientC
    {
        public Gradient gradient = new Gradient();

        /// <summary>Copies this gradient's keys into <paramref name="other"/>.</summary>
        public void CopyTo(PlaygroundGradientC other)
        {
            other.gradient.SetKeys((GradientColorKey[])this.gradient.colorKeys.Clone(), (GradientAlphaKey[])this.gradient.alphaKeys.Clone());
        }
    }

    /// <summary>A plane the particles collide with.</summary>
    [Serializable]
    public class PlaygroundColliderC
    {
        public bool enabled = true;
    }

    /// <summary>The particle that took part in a collision event.</summary>
    public class PlaygroundEventParticle
    {
    }
}
