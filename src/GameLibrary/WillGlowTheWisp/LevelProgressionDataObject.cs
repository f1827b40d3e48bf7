using System;
using System.Collections.Generic;

namespace GameLibrary.WillGlowTheWisp
{
    /// <summary>
    /// The campaign levels in the order they are played: world after world, then the demo levels.
    /// </summary>
    public class LevelProgressionDataObject
    {
        public LevelProgressionDataObject()
        {
            this.LevelsOrdered = new List<LevelInformation>();
        }

        public List<LevelInformation> LevelsOrdered { get; set; }

        /// <summary>
        /// The level after the one with the given scene path. After the last level, and for a scene
        /// that is not in the list, it is the first level.
        /// </summary>
        public LevelInformation NextLevel(string scenePath)
        {
            var index = this.LevelsOrdered.FindIndex(x => string.Equals(x.Path, scenePath, StringComparison.InvariantCultureIgnoreCase));
            return this.LevelsOrdered[(index + 1) % this.LevelsOrdered.Count];
        }
    }
}
