namespace GameLibrary
{
    /// <summary>
    /// An open dock of a placed tile and the facing dock of a new tile that can dock to it.
    /// </summary>
    public class PossibleDockPoint
    {
        public PossibleDockPoint(Dock dockingPointOfExistingMapTile, Dock dockingPointOfNewTile)
        {
            this.DockingPointOfExistingMapTile = dockingPointOfExistingMapTile;
            this.DockingPointOfNewTile = dockingPointOfNewTile;
        }

        public Dock DockingPointOfExistingMapTile { get; private set; }

        public Dock DockingPointOfNewTile { get; private set; }

        /// <summary>
        /// Links the two docks and moves the new tile so its dock lies on the placed tile's dock.
        /// </summary>
        public void Dock()
        {
            this.DockingPointOfExistingMapTile.SetDockBehaviour(this.DockingPointOfNewTile);
            this.DockingPointOfExistingMapTile.ExecuteAction();
        }
    }
}
