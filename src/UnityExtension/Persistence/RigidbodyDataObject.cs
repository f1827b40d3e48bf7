using UnityEngine;

namespace UnityExtension.Persistence
{
    /// <summary>
    /// A saved set of physics and boost settings for the player's body; a new one holds the
    /// defaults.
    /// </summary>
    public class RigidbodyDataObject
    {
        public float Mass = 1f;

        public float LinearDrag = 0f;

        public float AngularDrag = 0.05f;

        public float GravityScale = 1f;

        /// <summary>
        /// Boost's ForceMultiplicator.
        /// </summary>
        public float BoostForceMultiplacator = 1f;

        /// <summary>
        /// Seconds between two boosts.
        /// </summary>
        public float BoostRepeatRate = 0.1f;

        /// <summary>
        /// Boost's BoostEndTimeOffset in milliseconds.
        /// </summary>
        public int BoostEndTimeOffset = 0;

        public void ApplyToRigidBody(Rigidbody2D rigidbody2D)
        {
            rigidbody2D.mass = this.Mass;
            rigidbody2D.drag = this.LinearDrag;
            rigidbody2D.angularDrag = this.AngularDrag;
            rigidbody2D.gravityScale = this.GravityScale;
        }

        /// <summary>
        /// Sets the boost's values and restarts its repeating boost with the new rate.
        /// </summary>
        public void ApplyToBoost(Boost boost)
        {
            boost.ForceMultiplicator = this.BoostForceMultiplacator;
            boost.RepeatRate = this.BoostRepeatRate;
            boost.BoostEndTimeOffset = this.BoostEndTimeOffset;
            boost.UpdateInvokeRepeating();
        }
    }
}
