/*
 * Cycles through a list of GameObjects so only one is shown at a time. Start records the first
 * object already active in the hierarchy. Each Execute hides that object, asks NextItem for the
 * entry after its index, and shows it.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Assets {
    public class SwitchGameObjects : ActionBase {
        #region Setup

        public List<GameObject> GO;

        private GameObject currentlyActive;

        public void Start()
        {
            currentlyActive = GO.FirstOrDefault (x => x.activeInHierarchy);
        }

        /// <summary>
        /// Always reports success. The tracked object is replaced before the new one is activated,
        /// so the next call continues from it.
        /// </summary>
        protected override bool Execute()
        {
            currentlyActive.SetActive (false);

            currentlyActive = GO.NextItem (GO.IndexOf(currentlyActive));
            currentlyActive.SetActive (true);

            return true;
        }

        #endregion
    }
}
