// Stand-in for the 2D camera package's Com.LuisPedroFonseca.ProCamera2D.ProCamera2D: holds the camera's targets (no camera movement).
using System.Collections.Generic;
using UnityEngine;

namespace Com.LuisPedroFonseca.ProCamera2D
{
    /// <summary>The 2D camera; it would follow the transforms in <see cref="CameraTargets"/>.</summary>
    public class ProCamera2D : MonoBehaviour
    {
        private static ProCamera2D instance;

        public List<CameraTarget> CameraTargets = new List<CameraTarget>();

        /// <summary>The scene's camera, or null when there is none.</summary>
        public static ProCamera2D Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = FindObjectOfType<ProCamera2D>();
                }

                return instance;
            }
        }

        /// <summary>Adds <paramref name="targetTransform"/> to the followed targets.</summary>
        public CameraTarget AddCameraTarget(Transform targetTransform)
        {
            var target = new CameraTarget { TargetTransform = targetTransform };
            this.CameraTargets.Add(target);
            return target;
        }

        /// <summary>Removes every target that follows <paramref name="targetTransform"/>.</summary>
        public void RemoveCameraTarget(Transform targetTransform)
        {
            this.CameraTargets.RemoveAll(x => x.TargetTransform == targetTransform);
        }
    }

    /// <summary>A transform the camera follows.</summary>
    public class CameraTarget
    {
        public Transform TargetTransform;
    }
}
