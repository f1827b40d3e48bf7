// Stand-in for the tween library's DG.Tweening.DOTweenAnimation: an inspector-set tween of this object's transform.
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.Events;

namespace DG.Tweening
{
    /// <summary>
    /// Builds a <see cref="Tween"/> from its fields at Start (unless one exists already); it plays at once
    /// when <see cref="autoPlay"/> is set.
    /// </summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>Name used to find this animation among several on one object.</summary>
        public string id = "";
        public DOTweenAnimationType animationType = DOTweenAnimationType.Move;
        /// <summary>The animated object; this object's transform when null.</summary>
        public Component target;
        public float duration = 1;
        public float delay;
        public Ease easeType = Ease.OutQuad;
        /// <summary>Number of loops; -1 loops for ever.</summary>
        public int loops = 1;
        public LoopType loopType = LoopType.Restart;
        /// <summary>When set, <see cref="endValueV3"/> is an offset from the start value.</summary>
        public bool isRelative;
        public Vector3 endValueV3;
        public bool autoPlay = true;
        public bool autoKill = true;
        /// <summary>Whether the settings make a usable tween.</summary>
        public bool isValid = true;
        public bool hasOnStepComplete;
        public UnityEvent onStepComplete;
        public bool hasOnComplete;
        public UnityEvent onComplete;
        /// <summary>The tween last built by <see cref="CreateTween"/>.</summary>
        public Tween tween;

        private void Start()
        {
            if (this.tween == null && this.isValid)
            {
                this.CreateTween();
            }
        }

        private void OnDestroy()
        {
            this.tween.Kill();
        }

        /// <summary>Builds a new tween from the current fields.</summary>
        public void CreateTween()
        {
            Transform animated = this.target != null ? this.target.transform : this.transform;
            this.tween = new Tween(animated, this.id, this.animationType, this.endValueV3, this.isRelative, this.duration, this.delay, this.loops, this.loopType, this.easeType, this.autoKill);
            if (this.hasOnStepComplete)
            {
                this.tween.onStepComplete = () => this.onStepComplete?.Invoke();
            }

            if (this.hasOnComplete)
            {
                this.tween.onComplete = () => this.onComplete?.Invoke();
            }

            if (!this.autoPlay)
            {
                this.tween.Pause();
            }
        }

        /// <summary>Plays the tween.</summary>
        public void DOPlay()
        {
            this.tween.Play();
        }

        /// <summary>Plays the first animation on this object whose tween is alive, paused and not finished.</summary>
        public void DOPlayNext()
        {
            foreach (DOTweenAnimation animation in this.GetComponents<DOTweenAnimation>())
            {
                Tween next = animation.tween;
                if (next.IsActive() && !next.Playing && !next.Complete)
                {
                    next.Play();
                    return;
                }
            }
        }

        /// <summary>Restarts the tween; with <paramref name="fromHere"/> it starts from the current value.</summary>
        public void DORestart(bool fromHere = false)
        {
            if (this.tween != null && fromHere)
            {
                this.tween.Started = false;
            }

            this.tween.Restart();
        }
    }
}
