// Stand-in for the tween library's DG.Tweening.DOTween: keeps the live tweens and steps them each frame.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>The live tweens. A hidden object created on demand steps them in its Update.</summary>
    public static class DOTween
    {
        private static readonly List<Tween> tweens = new List<Tween>();
        private static TweenRunner runner;

        /// <summary>
        /// Kills the tweens that animate <paramref name="targetOrId"/> (a GameObject or Transform) or carry it as id.
        /// Returns how many were killed.
        /// </summary>
        public static int Kill(object targetOrId, bool complete = false)
        {
            int killed = 0;
            foreach (Tween tween in tweens.ToArray())
            {
                bool targetMatches = tween.Target != null && ((object)tween.Target == targetOrId || (object)tween.Target.gameObject == targetOrId);
                if (targetMatches || Equals(tween.Id, targetOrId))
                {
                    tween.Kill(complete);
                    killed++;
                }
            }

            return killed;
        }

        internal static void Add(Tween tween)
        {
            tweens.Add(tween);
            if (runner == null)
            {
                var runnerObject = new GameObject("[Tweens]");
                UnityEngine.Object.DontDestroyOnLoad(runnerObject);
                runner = runnerObject.AddComponent<TweenRunner>();
            }
        }

        internal static void Remove(Tween tween)
        {
            tweens.Remove(tween);
        }

        internal static void Step(float deltaTime)
        {
            foreach (Tween tween in tweens.ToArray())
            {
                tween.Step(deltaTime);
            }
        }
    }

    /// <summary>Steps the live tweens once per frame.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        private void Update()
        {
            DOTween.Step(Time.deltaTime);
        }
    }
}
