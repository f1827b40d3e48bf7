using System.Collections.Generic;
using System.Linq;

namespace GameLibrary
{
    /// <summary>
    /// A grid cell for finding paths between the docks of a generated level.
    /// </summary>
    public class PathfindingTile
    {
        public PathfindingTile(int positionX, int positionY)
        {
            this.PositionX = positionX;
            this.PositionY = positionY;
        }

        public int PositionX { get; private set; }

        public int PositionY { get; private set; }

        /// <summary>
        /// Whether no tile of the list is at the cell.
        /// </summary>
        public static bool IsPositionFree(List<PathfindingTile> occupiedTiles, int positionX, int positionY)
        {
            return !occupiedTiles.Any(x => x.PositionX == positionX && x.PositionY == positionY);
        }

        /// <summary>
        /// The shortest path of side-by-side free cells from this cell to the target, both
        /// included, with at most maxLength cells; empty when there is none.
        /// </summary>
        public IEnumerable<PathfindingTile> GetShortestConnection(List<PathfindingTile> occupiedTiles, PathfindingTile target, int maxLength)
        {
            if (maxLength < 1)
            {
                return Enumerable.Empty<PathfindingTile>();
            }

            // Breadth-first search; each reached cell remembers the cell it was reached from.
            var cameFrom = new Dictionary<(int, int), (int, int)?> { { (this.PositionX, this.PositionY), null } };
            var frontier = new List<(int X, int Y)> { (this.PositionX, this.PositionY) };

            for (var length = 1; frontier.Count > 0; length++)
            {
                var targetCell = (target.PositionX, target.PositionY);
                if (cameFrom.ContainsKey(targetCell))
                {
                    return BuildPath(cameFrom, targetCell);
                }

                if (length == maxLength)
                {
                    break;
                }

                var next = new List<(int X, int Y)>();
                foreach (var cell in frontier)
                {
                    foreach (var neighbour in new[] { (cell.X + 1, cell.Y), (cell.X - 1, cell.Y), (cell.X, cell.Y + 1), (cell.X, cell.Y - 1) })
                    {
                        if (!cameFrom.ContainsKey(neighbour) && IsPositionFree(occupiedTiles, neighbour.Item1, neighbour.Item2))
                        {
                            cameFrom[neighbour] = cell;
                            next.Add(neighbour);
                        }
                    }
                }

                frontier = next;
            }

            return Enumerable.Empty<PathfindingTile>();
        }

        private static List<PathfindingTile> BuildPath(Dictionary<(int, int), (int, int)?> cameFrom, (int, int) end)
        {
            var path = new List<PathfindingTile>();
            (int, int)? cell = end;
            while (cell.HasValue)
            {
                path.Add(new PathfindingTile(cell.Value.Item1, cell.Value.Item2));
                cell = cameFrom[cell.Value];
            }

            path.Reverse();
            return path;
        }
    }
}
