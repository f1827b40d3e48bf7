/*
 * Each frame, lines up the active children of this object in a row starting at its own x position,
 * spacing them by their renderer widths plus XSpacing; y and z stay as they are and inactive
 * children take no space. Layout stops for good once the PlayerDied event fires.
 */
using GameLibrary;
using UnityEngine;
using UnityEngine.Serialization;

namespace Assets
{
    public class HoriziontalLayoutByRenderer : MonoBehaviour
    {
        [SerializeField]
        public float XSpacing;

        private bool isPlayerDead;
        public void Start()
        {
            GameEvents.Instance.PlayerDied += Instance_PlayerDied;
        }

        private void Instance_PlayerDied()
        {
            this.isPlayerDead = true;
            // The handler removes itself, so it runs at most once.
            GameEvents.Instance.PlayerDied -= Instance_PlayerDied;
        }

        public void Update()
        {
            if (isPlayerDead)
            {
                return;
            }

            var currentX = this.transform.position.x;
            for (int i = 0; i < transform.childCount; i++)
            {
                var currentTransform = this.transform.GetChild(i);
                if (currentTransform.gameObject.activeInHierarchy)
                    {
                    var bounds =currentTransform.GetComponent<Renderer>().bounds;

                    // Example: currentX 0, width 2 and XSpacing 1 put this child's centre at 1 and
                    // the next child's left edge at 3.
                    currentTransform.position = new Vector3(currentX + bounds.size.x / 2, currentTransform.position.y, currentTransform.position.z);
               
                    currentX += bounds.size.x + this.XSpacing;
                }
            }
        }
    }
}
