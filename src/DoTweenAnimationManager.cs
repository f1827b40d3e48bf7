/*
 * Plays the DOTweenAnimation components on this object one after another, in the order given by
 * AnimationInfos. Start indexes the animations by id, hooks StepFinished to each one's
 * step-complete event, rebuilds their tweens and then plays the first entry. Each finished step
 * pauses the current entry, advances the index, and then runs the next entry's action either at
 * once or after its delay. With Loop off, the sequence stops as soon as the next index comes back
 * to 0.
 */
using System;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;

public class DoTweenAnimationManager : MonoBehaviour
{
    public List<TweenInformation> AnimationInfos;
    public bool Loop = true;
    private Dictionary<string, DOTweenAnimation> animations;
    private int currentAnimationIndex;

    private void Start()
    {
        animations = new Dictionary<string, DOTweenAnimation>();
        currentAnimationIndex = 0;

        foreach (DOTweenAnimation item in GetComponents<DOTweenAnimation>())
        {
            // Dictionary.Add throws on a repeated id, so every animation on the object needs a
            // distinct id.
            animations.Add(item.id, item);
            item.hasOnStepComplete = true;
            if (item.onStepComplete == null)
            {
                item.onStepComplete = new UnityEngine.Events.UnityEvent();
            }
            item.onStepComplete.AddListener(StepFinished);
            // The existing tween is rewound to its start values and killed before a new one is
            // built; an invalid animation keeps no fresh tween.
            item.tween.Rewind();
            item.tween.Kill();

            if (item.isValid)
            {
                item.CreateTween();
            }
        }

        // The first entry is always started with Play, whatever its Action or Delay; this throws
        // if AnimationInfos is empty or its id has no matching animation.
        DoAction(DOTweenActions.Play, animations[AnimationInfos[currentAnimationIndex].AnimationId]);
    }

    private void StepFinished()
    {
        DoAction(DOTweenActions.Pause, animations[AnimationInfos[currentAnimationIndex].AnimationId]);

        currentAnimationIndex = AnimationInfos.NextIndex(currentAnimationIndex);

        if (!Loop && currentAnimationIndex == 0)
        {
            return;
        }

        if (AnimationInfos[currentAnimationIndex].Delay > 0)
        {
            // Invoke finds the method by its string name, so renaming NextAction stops delayed
            // steps without a compile error.
            Invoke("NextAction", AnimationInfos[currentAnimationIndex].Delay);
        }
        else
        {
            NextAction();
        }
    }

    private void NextAction()
    {
        DoAction(AnimationInfos[currentAnimationIndex].Action, animations[AnimationInfos[currentAnimationIndex].AnimationId]);
    }

    private void DoAction(DOTweenActions action, DOTweenAnimation doTweenAnimation)
    {
        switch (action)
        {
            case DOTweenActions.RealRestart:
                doTweenAnimation.RealRestart();
                break;
            case DOTweenActions.Pause:
                doTweenAnimation.tween.Pause();
                break;
            case DOTweenActions.Play:
                doTweenAnimation.tween.Play();
                break;
            case DOTweenActions.Restart:
                doTweenAnimation.tween.Restart();
                break;
            case DOTweenActions.Stop:
                doTweenAnimation.tween.Kill();
                break;
            case DOTweenActions.TooglePause:
                doTweenAnimation.tween.TogglePause();
                break;
            case DOTweenActions.PlayNext:
                doTweenAnimation.DOPlayNext();
                break;
            case DOTweenActions.PlayBackwards:
                doTweenAnimation.tween.PlayBackwards();
                break;
        }
    }
}
