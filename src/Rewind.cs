/*
 * Maps the id of the currently playing tween to a target id. On Execute it pauses the current
 * DOTween animation on a parent object, restarts the mapped target from the beginning, and records
 * the target as the new current id.
 */
using System;
using System.Linq;
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using System.Collections;

[Serializable]
public class RewindReaction
{
    public string CurrentId;
    public string TargetId;
}
public class Rewind : ActionBase
{

    #region Public Properties
    public GameObject TweenParent;
    public string CurrentId;
    #endregion

    /// <summary>
    /// Each entry maps a current id to the id to jump to. Execute looks up the current id ignoring
    /// case.
    /// </summary>
    public List<RewindReaction> RewindReactions = new List<RewindReaction>{
    };

    #region Methods
    public void RealRestartById(string id)
    {
        StartCoroutine(RealRestartRoutine(id));
    }

    public IEnumerator RealRestartRoutine(string id)
    {
        // The target id is matched ordinally and is case-sensitive here.
        DOTweenAnimation reboundTween = TweenParent.GetComponents<DOTweenAnimation>().FirstOrDefault(x => string.Equals(x.id, id, StringComparison.Ordinal));

        // The tween is reset to position zero, rewound and killed, then recreated from the
        // component's settings so it starts fresh.
        reboundTween.tween.fullPosition = 0;
        reboundTween.tween.Rewind(true);
        reboundTween.tween.Kill(false);
        reboundTween.CreateTween();

        if (reboundTween.isValid)
        {
            reboundTween.tween.Play();
        }

        reboundTween.tween.Restart(true);

        // Recording the target as current lets the next Execute find its reaction.
        CurrentId = id;

        // All work happens before the coroutine's first yield.
        yield return null;
    }
    #endregion

    protected override bool Execute()
    {
        List<DOTweenAnimation> dotTweenAnimation = TweenParent.GetComponents<DOTweenAnimation>().ToList();
        // The tween must match CurrentId exactly, and its id must also appear, ignoring case,
        // among the reactions' current ids.
        DOTweenAnimation tween = dotTweenAnimation.FirstOrDefault(x => x.id == CurrentId && RewindReactions.Select(y => y.CurrentId.ToLowerInvariant()).Contains(x.id.ToLowerInvariant()));

        if (tween != null)
        {
            // If several reactions share that id, the first one wins.
            string targetTween = RewindReactions.FirstOrDefault(y => string.Equals(y.CurrentId, tween.id, StringComparison.OrdinalIgnoreCase)).TargetId;
            tween.tween.Pause();

            RealRestartById(targetTween);
        }

        return true;
    }
}
