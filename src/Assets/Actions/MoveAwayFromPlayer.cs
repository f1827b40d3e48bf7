/*
 * Moves a DOTween animation's object a fixed distance away from, or toward, a tagged object, after
 * a delay that grows with their distance. Execute finds the target and schedules MoveIt by name.
 * MoveIt then rewrites the tween's end value and duration and restarts it, using the target
 * Execute stored in a field.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.Events;

namespace Assets.Actions
{
    public class MoveAwayFromPlayer : ActionBase
    {
        public float Distance = 4;
        public float NewDuration = 0.1f;
        public DOTweenAnimation Animation;
        private GameObject player;
        public float DistanceWaitTimeMultiplier = 0.025f;
        public bool MoveTowards;
        public string TagOfObjectToMoveTo;
        public UnityEvent MoveStarted;
        protected override bool Execute()
        {
            if (string.IsNullOrEmpty(TagOfObjectToMoveTo))
            {
                // With no tag set, the object tagged "Player" is the reference point.
                this.player = GameObject.FindGameObjectWithTag("Player");
            }
            else
            {
                this.player = GameObject.FindGameObjectWithTag(TagOfObjectToMoveTo);
            }

            var distance = Vector3.Distance(player.transform.position, this.Animation.gameObject.transform.position);
            // The delay is the distance times DistanceWaitTimeMultiplier: at 20 units and 0.025,
            // the move starts after 0.5 seconds.
            this.Invoke("MoveIt", distance * this.DistanceWaitTimeMultiplier);
            return true;
        }

        public void MoveIt()
        {
            var direction = this.Animation.gameObject.transform.position - player.transform.position;
            if (this.MoveTowards)
            {
                // Flipping the vector makes it point from the animated object toward the target.
                direction *= -1;
            }
            // The direction is normalized before scaling, so the tween's end vector always has
            // length Distance, however far apart the objects are.
            this.Animation.endValueV3 = direction.normalized * Distance;
            this.Animation.duration = NewDuration;
            this.Animation.RealRestart();
            if (this.MoveStarted != null)
            {
                this.MoveStarted.Invoke();
            }
        }
    }
}
