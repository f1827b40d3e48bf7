using System;

namespace GameLibrary
{
    /// <summary>
    /// The role of a part of a generated level. None is a tile of the main path.
    /// </summary>
    [Flags]
    public enum LevelPartType
    {
        None = 0,

        /// <summary>
        /// An end piece closing an open dock.
        /// </summary>
        SingleBorder = 1,

        /// <summary>
        /// The start tile, where the player spawns.
        /// </summary>
        Beginning = 2,

        /// <summary>
        /// The last tile of the main path, where the goal is.
        /// </summary>
        End = 4,

        /// <summary>
        /// A tile of a path joining two open docks.
        /// </summary>
        SideTrack = 8
    }
}
