// Stand-in for the tween library's DG.Tweening.Tween: animates one transform value toward an end value, stepped by the frame loop.
using System;
using DG.Tweening.Core;
using DG.Tweening.Core.Easing;
using UnityEngine;

namespace DG.Tweening
{
    /// <summary>
    /// A running animation of a transform's position, rotation or scale. Created playing; stepped each
    /// frame by <see cref="DOTween"/> with <c>Time.deltaTime</c>. Control it through <see cref="TweenExtensions"/>.
    /// </summary>
    public class Tween
    {
        /// <summary>Called at the end of every loop.</summary>
        public TweenCallback onStepComplete;
        /// <summary>Called when the last loop ends.</summary>
        public TweenCallback onComplete;

        internal readonly Transform Target;
        internal readonly object Id;
        internal bool Active = true;
        internal bool Playing = true;
        internal bool Backwards;
        internal bool Complete;
        internal bool Started;

        private readonly DOTweenAnimationType type;
        private readonly Vector3 endValue;
        private readonly bool isRelative;
        private readonly float duration;
        private readonly float delay;
        private readonly int loops;
        private readonly LoopType loopType;
        private readonly Ease ease;
        private readonly bool autoKill;
        private Vector3 startValue;
        private Vector3 finalValue;
        private float position;
        private float delayElapsed;

        internal Tween(Transform target, object id, DOTweenAnimationType type, Vector3 endValue, bool isRelative, float duration, float delay, int loops, LoopType loopType, Ease ease, bool autoKill)
        {
            this.Target = target;
            this.Id = id;
            this.type = type;
            this.endValue = endValue;
            this.isRelative = isRelative;
            this.duration = duration;
            this.delay = delay;
            this.loops = loops == 0 ? 1 : loops;
            this.loopType = loopType;
            this.ease = ease;
            this.autoKill = autoKill;
            DOTween.Add(this);
        }

        /// <summary>The position in seconds over all loops, without the delay. Setting it jumps there.</summary>
        public float fullPosition
        {
            get { return this.position; }
            set
            {
                this.Startup();
                this.position = Math.Max(0, Math.Min(this.TotalDuration, value));
                this.Complete = this.position >= this.TotalDuration;
                this.Apply();
            }
        }

        private float TotalDuration
        {
            get
            {
                if (this.duration <= 0)
                {
                    return 0;
                }

                return this.loops < 0 ? float.PositiveInfinity : this.duration * this.loops;
            }
        }

        /// <summary>Advances the tween by <paramref name="deltaTime"/> seconds.</summary>
        internal void Step(float deltaTime)
        {
            if (!this.Active || !this.Playing)
            {
                return;
            }

            if (this.Target == null)
            {
                // The animated object was destroyed.
                this.Stop(false);
                return;
            }

            if (!this.Backwards && this.delayElapsed < this.delay)
            {
                this.delayElapsed += deltaTime;
                if (this.delayElapsed < this.delay)
                {
                    return;
                }

                deltaTime = this.delayElapsed - this.delay;
                this.delayElapsed = this.delay;
            }

            this.Startup();
            if (this.Backwards)
            {
                this.position = Math.Max(0, this.position - deltaTime);
                this.Complete = false;
                this.Apply();
                if (this.position <= 0)
                {
                    this.Playing = false;
                }

                return;
            }

            if (this.Complete)
            {
                this.Playing = false;
                return;
            }

            float total = this.TotalDuration;
            float before = this.position;
            this.position = Math.Min(total, this.position + deltaTime);
            this.Apply();

            int loopsEnded = this.duration <= 0 ? 1 : (int)(this.position / this.duration) - (int)(before / this.duration);
            for (int i = 0; i < loopsEnded && this.Active; i++)
            {
                this.onStepComplete?.Invoke();
            }

            if (this.position >= total && this.Active && !this.Backwards)
            {
                this.Complete = true;
                this.Playing = false;
                this.onComplete?.Invoke();
                if (this.autoKill && this.Active && this.Complete)
                {
                    this.Stop(false);
                }
            }
        }

        /// <summary>Goes back to the start, paused.</summary>
        internal void GoToStart(bool includeDelay)
        {
            this.Playing = false;
            this.Backwards = false;
            this.Complete = false;
            this.position = 0;
            if (includeDelay)
            {
                this.delayElapsed = 0;
            }

            if (this.Started)
            {
                this.Apply();
            }
        }

        /// <summary>Stops the tween for good, optionally jumping to its end first.</summary>
        internal void Stop(bool complete)
        {
            if (complete && !float.IsInfinity(this.TotalDuration) && this.Target != null)
            {
                this.Startup();
                this.position = this.TotalDuration;
                this.Apply();
                this.onComplete?.Invoke();
            }

            this.Active = false;
            this.Playing = false;
            DOTween.Remove(this);
        }

        private void Startup()
        {
            if (this.Started)
            {
                return;
            }

            this.Started = true;
            this.startValue = this.Read();
            if (this.isRelative)
            {
                this.finalValue = this.startValue + this.endValue;
            }
            else if (this.type == DOTweenAnimationType.Rotate || this.type == DOTweenAnimationType.LocalRotate)
            {
                // Absolute rotations take the short way round on each axis.
                this.finalValue = this.startValue + new Vector3(ShortAngle(this.startValue.x, this.endValue.x), ShortAngle(this.startValue.y, this.endValue.y), ShortAngle(this.startValue.z, this.endValue.z));
            }
            else
            {
                this.finalValue = this.endValue;
            }
        }

        private void Apply()
        {
            float t = 1;
            int loop = 0;
            if (this.duration > 0)
            {
                loop = (int)(this.position / this.duration);
                t = (this.position - loop * this.duration) / this.duration;
                if (t <= 0 && loop > 0 && this.position >= this.TotalDuration)
                {
                    loop--;
                    t = 1;
                }
            }

            // LoopType.Incremental plays like Restart in this stub, unlike DOTween, where each
            // loop goes on from where the last one ended.
            if (this.loopType == LoopType.Yoyo && loop % 2 == 1)
            {
                t = 1 - t;
            }

            this.Write(this.startValue + (this.finalValue - this.startValue) * EaseFunctions.Evaluate(this.ease, t));
        }

        private Vector3 Read()
        {
            switch (this.type)
            {
                case DOTweenAnimationType.Move:
                    return this.Target.position;
                case DOTweenAnimationType.LocalMove:
                    return this.Target.localPosition;
                case DOTweenAnimationType.Rotate:
                    return this.Target.eulerAngles;
                case DOTweenAnimationType.LocalRotate:
                    return this.Target.localEulerAngles;
                case DOTweenAnimationType.Scale:
                    return this.Target.localScale;
                default:
                    return Vector3.zero;
            }
        }

        private void Write(Vector3 value)
        {
            // Only position, rotation and scale are written in this stub; other animation types
            // leave the target unchanged, unlike DOTween, which also tweens colours, fades and
            // more.
            switch (this.type)
            {
                case DOTweenAnimationType.Move:
                    this.Target.position = value;
                    break;
                case DOTweenAnimationType.LocalMove:
                    this.Target.localPosition = value;
                    break;
                case DOTweenAnimationType.Rotate:
                    this.Target.rotation = Quaternion.Euler(value);
                    break;
                case DOTweenAnimationType.LocalRotate:
                    this.Target.localRotation = Quaternion.Euler(value);
                    break;
                case DOTweenAnimationType.Scale:
                    this.Target.localScale = value;
                    break;
            }
        }

        private static float ShortAngle(float from, float to)
        {
            float delta = (to - from) % 360f;
            if (delta > 180f)
            {
                delta -= 360f;
            }
            else if (delta < -180f)
            {
                delta += 360f;
            }

            return delta;
        }
    }

    /// <summary>The tween controls. A call on a null or killed tween does nothing.</summary>
    public static class TweenExtensions
    {
        /// <summary>Plays the tween in its current direction.</summary>
        public static void Play(this Tween t)
        {
            if (t != null && t.Active && !(t.Complete && !t.Backwards))
            {
                t.Playing = true;
            }
        }

        /// <summary>Pauses the tween where it is.</summary>
        public static void Pause(this Tween t)
        {
            if (t != null)
            {
                t.Playing = false;
            }
        }

        /// <summary>Pauses a playing tween, plays a paused one.</summary>
        public static void TogglePause(this Tween t)
        {
            if (t != null && t.Playing)
            {
                t.Pause();
            }
            else
            {
                t.Play();
            }
        }

        /// <summary>Plays the tween back toward its start.</summary>
        public static void PlayBackwards(this Tween t)
        {
            if (t != null && t.Active)
            {
                t.Backwards = true;
                t.Playing = true;
            }
        }

        /// <summary>Goes back to the start and plays forward.</summary>
        public static void Restart(this Tween t, bool includeDelay = true)
        {
            if (t != null && t.Active)
            {
                t.GoToStart(includeDelay);
                t.Playing = true;
            }
        }

        /// <summary>Goes back to the start, paused.</summary>
        public static void Rewind(this Tween t, bool includeDelay = true)
        {
            if (t != null && t.Active)
            {
                t.GoToStart(includeDelay);
            }
        }

        /// <summary>Stops the tween for good; with <paramref name="complete"/> it first jumps to its end.</summary>
        public static void Kill(this Tween t, bool complete = false)
        {
            if (t != null && t.Active)
            {
                t.Stop(complete);
            }
        }

        /// <summary>True while the tween has not been killed.</summary>
        public static bool IsActive(this Tween t)
        {
            return t != null && t.Active;
        }

        /// <summary>True while the tween is playing.</summary>
        public static bool IsPlaying(this Tween t)
        {
            return t != null && t.Active && t.Playing;
        }
    }
}
