using System.Collections.Generic;
using UnityEngine;

namespace GameLibrary
{
    /// <summary>
    /// A placed piece of a generated level: a tile or an end piece with its docks.
    /// </summary>
    public interface ILevelPart
    {
        LevelPartType LevelPartType { get; set; }

        GameObject GameObject { get; }

        /// <summary>
        /// All docks of the part; their PositionX/PositionY are the grid cells it occupies.
        /// </summary>
        IEnumerable<Dock> DockPoints { get; }

        /// <summary>
        /// The docks not docked to anything.
        /// </summary>
        IEnumerable<Dock> OpenDockPoints { get; }

        /// <summary>
        /// Removes the part's game object, in play and in edit mode.
        /// </summary>
        void Destroy();

        /// <summary>
        /// Whether the other part occupies one of this part's grid cells.
        /// </summary>
        bool OccupiesSameSpace(ILevelPart levelPart);

        /// <summary>
        /// Every pair of one of this part's open docks and one of the given docks of a new tile
        /// that faces it.
        /// </summary>
        IEnumerable<PossibleDockPoint> PossibleDockPoints(IEnumerable<Dock> dockPointsOfNewTile);
    }
}
