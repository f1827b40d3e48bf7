/*
 * Points one manipulator of a particle system at the transform of an object supplied by
 * GameObjectProvider. A new PlaygroundTransformC wraps that transform and is updated once before
 * it replaces the manipulator's transform at ManipulatorIndex.
 */
using DG.Tweening.Core.Easing;
using ParticlePlayground;
using UnityEngine;

public class SetManipulatorTransform : ActionBase
{
    public PlaygroundParticlesC ParticleSystemToManipulate;
    public IGameObjectProvider GameObjectProvider;
    public int ManipulatorIndex;
    protected override bool Execute()
    {
        var newTransform = new PlaygroundTransformC();
        // The provider is read on each Execute, so the manipulator follows whatever object the
        // provider supplies at that moment.
        newTransform.transform = this.GameObjectProvider.ProvidedGameObject.transform;
        newTransform.Update();

        this.ParticleSystemToManipulate.manipulators[this.ManipulatorIndex].transform = newTransform;
        return true;
    }
}
