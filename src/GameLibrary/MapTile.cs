/*
 * Wraps a placed level object as a grid tile whose Dock components, gathered once from its
 * children, carry the tile's cell and docking state. The public constructor stamps one cell into
 * every dock, while the protected one, used by SingleBorder, keeps the docks' cells. Overlap
 * checks and docking candidates both work only through these docks.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace GameLibrary
{
    /// <summary>
    /// A tile placed at a grid cell of a generated level.
    /// </summary>
    public class MapTile : ILevelPart
    {
        private readonly Dock[] docks;

        /// <summary>
        /// Writes the cell into the tile's docks.
        /// </summary>
        public MapTile(GameObject gameObject, int x, int y)
            : this(gameObject)
        {
            foreach (var dock in this.docks)
            {
                dock.PositionX = x;
                dock.PositionY = y;
            }
        }

        /// <summary>
        /// Leaves the cells in the docks as they are.
        /// </summary>
        protected MapTile(GameObject gameObject)
        {
            this.GameObject = gameObject;
            // The docks are collected once here, so docks added to the object later are not seen
            // by any member.
            this.docks = gameObject.GetComponentsInChildren<Dock>();
        }

        public LevelPartType LevelPartType { get; set; }

        public GameObject GameObject { get; private set; }

        public IEnumerable<Dock> DockPoints
        {
            get { return this.docks; }
        }

        public IEnumerable<Dock> OpenDockPoints
        {
            get { return this.docks.Where(x => x.DockedBehaviour == null); }
        }

        public void Destroy()
        {
            if (this.GameObject == null)
            {
                return;
            }

            // Unity does not allow Object.Destroy outside play mode, so tiles made in the editor
            // are destroyed immediately.
            if (Application.isPlaying)
            {
                Object.Destroy(this.GameObject);
            }
            else
            {
                Object.DestroyImmediate(this.GameObject);
            }
        }

        public bool OccupiesSameSpace(ILevelPart levelPart)
        {
            // Overlap is judged only by dock cells: any shared X and Y between a dock here and a
            // dock of the other part counts.
            return this.docks.Any(x => levelPart.DockPoints.Any(y => x.PositionX == y.PositionX && x.PositionY == y.PositionY));
        }

        public IEnumerable<PossibleDockPoint> PossibleDockPoints(IEnumerable<Dock> dockPointsOfNewTile)
        {
            // Each open dock here is paired with every new dock on the opposing side; for example,
            // one open dock and two matching new docks give two candidates.
            return from existing in this.OpenDockPoints
                   from newDock in dockPointsOfNewTile
                   where newDock.DockSide == existing.OpposingDockPoint
                   select new PossibleDockPoint(existing, newDock);
        }
    }
}
