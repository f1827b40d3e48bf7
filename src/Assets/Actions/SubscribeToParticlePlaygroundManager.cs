/*
 * Registers each active PlaygroundParticlesC on this object or its children with the shared
 * collision manager, then reports success.
 */
using UnityEngine;

namespace Assets.Actions
{
    public class SubscribeToParticlePlaygroundManager : ActionBase
    {

        protected override bool Execute()
        {
            var playgrounds = this.GetComponentsInChildren<ParticlePlayground.PlaygroundParticlesC>();

            foreach (var playground in playgrounds)
            {
                PlaygroundParticleCollisionManager.Instance.AddPlayground(playground);
            }

            return true;
        }
    }
}
