/*
 * Runs the actions once, when every listed Health has dropped to zero or below.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

    public class AreAllDeadTrigger : TriggerBase {
        #region Setup

        public List<Health> Healths;

        public void Awake()
        {
            // Each Health is hooked, because a change on any of them may be the one that completes
            // the set.
            foreach (var health in Healths)
            {
                health.HealthChanged += HealthOnHealthChanged;
            }
        }

        /// <summary>
        /// Rechecks the whole list on every change; e.g. lives 5, 0, 0 where the first drops to 0
        /// pass the check. An empty list never subscribes, so it never fires.
        /// </summary>
        private void HealthOnHealthChanged(float currentLife)
        {
            if (Healths.All(x => x.CurrentLife <= 0))
            {
                ExecuteActions();
                // Unhooking after the first success keeps later health changes, such as further
                // damage, from firing the actions again.
                foreach (var health in Healths)
                {
                    health.HealthChanged -= HealthOnHealthChanged;
                }
            }
        }

        #endregion
    }
