// Stand-in for the 2D camera package's rails and shake extensions: they record what they were asked (no camera movement).
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>Keeps the camera on rails; holds the targets that ride them.</summary>
    public class ProCamera2DRails : MonoBehaviour
    {
        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        /// <summary>Adds <paramref name="targetTransform"/> to the rails targets.</summary>
        public CameraTarget AddRailsTarget(Transform targetTransform)
        {
            var target = new CameraTarget { TargetTransform = targetTransform };
            this.CameraTargets.Add(target);
            return target;
        }
    }

    /// <summary>Shakes the camera; records each request.</summary>
    public class ProCamera2DShake : MonoBehaviour
    {
        /// <summary>Number of shakes asked for.</summary>
        public int ShakeCount;
        public float LastShakeDuration;
        public Vector2 LastShakeStrength;

        /// <summary>Shakes the camera for <paramref name="duration"/> seconds.</summary>
        public void Shake(float duration, Vector2 strength)
        {
            this.ShakeCount++;
            this.LastShakeDuration = duration;
            this.LastShakeStrength = strength;
        }
    }
}
