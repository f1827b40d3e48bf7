/*
 * Shakes the scene's camera by finding a ProCamera2DShake component and passing it the configured
 * duration and strength. When no shaker exists, Execute does nothing but still returns true.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
namespace Assets.Actions
{
    public class ShakeCamera : ActionBase
    {
        public float Duration = 1f;
        public Vector2 Strength = Vector2.one;

        protected override bool Execute()
        {
            var shaker = FindObjectOfType<ProCamera2DShake>();
            if (shaker != null)
            {
                shaker.Shake(this.Duration, this.Strength);
            }

            return true;
        }
    }
}
