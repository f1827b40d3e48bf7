/*
 * Gives every DOTween animation under a chosen object a random delay. Rotate and move animations
 * also get a random end value. Each tween is then rebuilt and restarted so the new settings take
 * effect.
 */
using DG.Tweening;
using UnityEngine;

public class RandomizeTweens : ActionBase
{
    public GameObject GameObjectToSearchAnimations;

    [Range(0, 10)]
    public float DelayMin;

    [Range(0, 10)]
    public float DelayMax;

    public Vector3 MinimumRotationVector3;

    public Vector3 MaximumRotationVector3;

    public Vector3 MinimumMoveVector3;

    public Vector3 MaximumMoveVector3;

	protected override bool Execute()
	{
        var animators = GameObjectToSearchAnimations.GetComponentsInChildren<DOTweenAnimation>();

        foreach(DOTweenAnimation animation in animators)
        {
            // Each animation gets its own delay drawn between DelayMin and DelayMax.
            var delay = UnityEngine.Random.Range(DelayMin, DelayMax);
            animation.delay = delay;

            if(animation.animationType == DG.Tweening.Core.DOTweenAnimationType.LocalRotate || animation.animationType == DG.Tweening.Core.DOTweenAnimationType.Rotate)
            {
                // One random t picks a point on the straight line between the two vectors, so all
                // three axes move together. With min (0,0,0), max (0,0,90) and t = 0.5, the end
                // value is (0,0,45).
                var randomRotationVector3 = Vector3.Lerp(MinimumRotationVector3, MaximumRotationVector3, UnityEngine.Random.Range(0, 1.0f));
                animation.endValueV3 = randomRotationVector3;
            }

            if (animation.animationType == DG.Tweening.Core.DOTweenAnimationType.Move || animation.animationType == DG.Tweening.Core.DOTweenAnimationType.LocalMove)
            {
                var randomMoveVector3 = Vector3.Lerp(MinimumMoveVector3, MaximumMoveVector3, UnityEngine.Random.Range(0, 1.0f));
                animation.endValueV3 = randomMoveVector3;
            }

            // The existing tween was built with the old delay and end value, so it is rewound and
            // killed before a new one is created from the changed settings.
            animation.tween.Rewind(true);
            animation.tween.Kill(false);

            if(animation.isValid)
            {
                animation.CreateTween();
                animation.tween.Play();
            }
            
            // The animation is then restarted from its beginning.
            animation.DORestart(true);
        }

		return true;
    }
}
