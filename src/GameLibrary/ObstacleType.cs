using System;

namespace GameLibrary
{
    /// <summary>
    /// Kinds of obstacle, used to include or exclude obstacles when a level is generated.
    /// </summary>
    [Serializable]
    public enum ObstacleType
    {
        /// <summary>
        /// Walls and other parts that do not move.
        /// </summary>
        Static,

        /// <summary>
        /// Parts that move or rotate.
        /// </summary>
        Moving,

        /// <summary>
        /// Parts with enemies.
        /// </summary>
        Enemy
    }
}
