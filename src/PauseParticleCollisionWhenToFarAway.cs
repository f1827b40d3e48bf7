using GameLibrary.WillGlowTheWisp;
using UnityEngine;

public class PauseParticleCollisionWhenToFarAway : ActionBase
{
    public Transform TransformForCollisionExcusion;
    public float MaxDistance;
    protected override bool Execute()
    {
        // Has no effect beyond the base recording and always reports success.
        return true;
    }
}
