// Stand-in for the particle package's ParticlePlayground.PlaygroundC: the scene's particle manager holding the global manipulators.
using System.Collections.Generic;
using UnityEngine;

namespace ParticlePlayground
{
    /// <summary>The particle manager; its manipulators act on every particle system.</summary>
    public class PlaygroundC : MonoBehaviour
    {
        public List<ManipulatorObjectC> manipulators = new List<ManipulatorObjectC>();
    }
}
