using UnityEngine;

namespace GameLibrary
{
    /// <summary>
    /// An end piece that closes an open dock of a tile. It counts as being in the cell of the tile
    /// it closes.
    /// </summary>
    public class SingleBorder : MapTile
    {
        /// <summary>
        /// Call after docking: each docked dock takes the cell of its partner.
        /// </summary>
        public SingleBorder(GameObject gameObject)
            : base(gameObject)
        {
            this.LevelPartType = LevelPartType.SingleBorder;
            foreach (var dock in this.DockPoints)
            {
                if (dock.DockedBehaviour != null)
                {
                    dock.PositionX = dock.DockedBehaviour.PositionX;
                    dock.PositionY = dock.DockedBehaviour.PositionY;
                }
            }
        }
    }
}
