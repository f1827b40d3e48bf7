/*
 * Builds a grid level out of tile prefabs inside a coroutine that Execute starts.
 * CouroutineLevelGenerator runs fixed stages over the shared currentLevelParts list: optional
 * removal of earlier output, a random chain of docked tiles from cell (0,0), removal of border
 * pieces, side tracks pathfound between open dock points, end pieces on docks still open,
 * obstacles, the goal on the End tile, and finally the player and camera at the Beginning tile.
 * The helper iterators yield a frame after instantiations only while the application is playing,
 * and each stage forwards those pauses to the coroutine.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using GameLibrary;
using UnityEngine;

[ExecuteInEditMode]
public class LevelGenerator : ActionBase
{
    [SerializeField]
    public List<TileConfiguration> TileConfiguration;

    [SerializeField]
    public List<TileConfiguration> EndConfigurations;

    [SerializeField]
    public ObstaclesConfiguration ObstacleConfigurationOverride;

    [SerializeField]
    public GameObject LevelParent;

    [SerializeField]
    public int NumberOfTiles;

    [SerializeField]
    public Transform Player;

    /// <summary>
    /// Every placed tile, side track and border; the list survives between runs so the destroy
    /// flags can remove earlier output before a new level is built.
    /// </summary>
    private List<ILevelPart> currentLevelParts = new List<ILevelPart>();

    /// <summary>
    /// Number of consecutive overlapping placements, capped at 2; GenerateBasicLevel removes that
    /// many tiles when an overlap occurs.
    /// </summary>
    private int timesItDidNotWork = 0;

    /// <summary>
    /// Passed to PathfindingTile.GetShortestConnection as its limit when side tracks are routed.
    /// </summary>
    [SerializeField]
    public int MaximumSidewayLength;

    [SerializeField]
    public bool DestroyEntireMap;

    [SerializeField]
    public bool DoBasicLevelGeneration;

    [SerializeField]
    public bool DestroyBorders;

    [SerializeField]
    public bool DestroySideTracks;

    [SerializeField]
    public bool GenerateSidetracks;

    [SerializeField]
    public bool CloseBorders;

    [SerializeField]
    public bool GenerateObstacles;

    /// <summary>
    /// Editor defaults; DestroyBorders, DestroySideTracks and GenerateObstacles keep their false
    /// default.
    /// </summary>
    public void Reset()
    {
        DestroyEntireMap = true;
        DoBasicLevelGeneration = true;
        GenerateSidetracks = true;
        CloseBorders = true;
        NumberOfTiles = 6;
        MaximumSidewayLength = 5;
    }

    public IEnumerator CouroutineLevelGenerator()
    {
        timesItDidNotWork = 0;

        // With zero or fewer tiles the coroutine ends without touching the current level.
        if (NumberOfTiles > 0)
        {
            DestroyAllTiles();

            DestroyAllSideTracks();

            // Each helper is a lazy iterator that only does its work while enumerated here;
            // re-yielding its items passes its frame pauses on to Unity.
            foreach (var nothing in GenerateBasicLevel(currentLevelParts))
            {
                yield return nothing;
            }

            // Runs after the basic level so the border pieces GenerateBasicLevel puts on the first
            // and last tile can be removed before side tracks look for open docks.
            DestroyAllBorders(currentLevelParts);

            foreach (var nothing in GenerateAllSideTracks(currentLevelParts))
            {
                yield return nothing;
            }

            foreach (var nothing in CloseOpenBorders(currentLevelParts))
            {
                yield return nothing;
            }

            if (GenerateObstacles)
            {
                // Borders, the Beginning tile and the End tile get no random obstacle; the End
                // tile's spawner is kept for the goal.
                foreach (var currentLevelPart in currentLevelParts.Where(x =>
                x.LevelPartType != LevelPartType.SingleBorder &&
                x.LevelPartType != LevelPartType.Beginning &&
                x.LevelPartType != LevelPartType.End))
                {
                    var obstacleSpawner = currentLevelPart.GameObject.GetComponentInChildren<ObstacleSpawner>();
                    if (obstacleSpawner != null)
                    {
                        // The shared override's difficulty and type filters replace the tile's own
                        // before ExecuteAction rebuilds its candidate list.
                        obstacleSpawner.ObstaclesConfiguration.OverrideValues(ObstacleConfigurationOverride);
                        obstacleSpawner.ExecuteAction();

                        if (Application.isPlaying)
                        {
                            yield return null;
                        }
                    }
                }
            }

            var endTile = currentLevelParts.FirstOrDefault(x => x.LevelPartType == LevelPartType.End);

            // The End tile's own spawner gives the goal its position through the tile's
            // PlayerSpawnPosition marker.
            var endOfLevelSpawner = endTile.GameObject.GetComponent<ObstacleSpawner>();

            IntantiateGoal(endOfLevelSpawner);

            MovePlayerAndCameraToStartPosition(currentLevelParts.FirstOrDefault(x => x.LevelPartType == LevelPartType.Beginning));
        }
    }

    /// <summary>
    /// Loads the Goal prefab from Resources, clones it, and lets the spawner place and parent it at
    /// its PlayerSpawnPosition marker.
    /// </summary>
    public static void IntantiateGoal(ObstacleSpawner obstacleSpawner)
    {
        var goal = (GameObject) Instantiate(Resources.Load("Prefabs/Goal"));

        obstacleSpawner.SetPosition(goal);
    }

    /// <summary>
    /// Tries to join each still-undocked open dock of a non-border part to another open dock by a
    /// path of four-sided tiles.
    /// </summary>
    private IEnumerable<object> GenerateAllSideTracks(List<ILevelPart> levelParts)
    {
        if (GenerateSidetracks)
        {
            var allOpenDockPoints =
                levelParts.Where(x => x.LevelPartType != LevelPartType.SingleBorder)
                          .SelectMany(x => x.OpenDockPoints);
            // The outer loop walks a snapshot, while the candidate list below re-runs the deferred
            // query each time, so it sees side tracks added by earlier connections and leaves out
            // docks they have taken.
            foreach (var openDockPoint in allOpenDockPoints.ToList())
            {
                // A dock already joined as the target of an earlier connection is skipped.
                if (openDockPoint.DockedBehaviour != null)
                {
                    continue;
                }

                foreach (var nothing in TryConnect(openDockPoint,
                    allOpenDockPoints.Where(x => x != openDockPoint && x.DockedBehaviour == null).ToList(), levelParts))
                {
                    yield return nothing;
                }
            }
        }
    }

    private void DestroyAllSideTracks()
    {
        if (DestroySideTracks)
        {
            foreach (var levelPart in
                currentLevelParts.Where(x => x.LevelPartType.HasValue(LevelPartType.SideTrack)).ToList())
            {
                levelPart.Destroy();
                currentLevelParts.Remove(levelPart);
            }
        }
    }

    private void DestroyAllTiles()
    {
        if (DestroyEntireMap)
        {
            foreach (var mapTile in currentLevelParts)
            {
                mapTile.Destroy();
            }

            currentLevelParts.Clear();
        }
    }

    /// <summary>
    /// Gives the side of from that faces the adjacent cell to, comparing X first. Example: (2,3) to
    /// (3,3) gives Right, (2,3) to (2,2) gives Down; equal cells throw.
    /// </summary>
    private static DockPoint GetDirection(PathfindingTile from, PathfindingTile to)
    {
        if (from.PositionX != to.PositionX)
        {
            if (from.PositionX < to.PositionX)
            {
                return DockPoint.Right;
            }

            return DockPoint.Left;
        }
        else if (from.PositionY != to.PositionY)
        {
            if (from.PositionY < to.PositionY)
            {
                return DockPoint.Up;
            }

            return DockPoint.Down;
        }

        throw new ArgumentException("Can not get direction");
    }

    /// <summary>
    /// Routes a side track from dock from to the nearest reachable candidate. Cells holding any
    /// dock point of any part count as occupied, and the route starts from the free cell in front
    /// of from. The path is built from the first four-dock configuration, each new tile docked to
    /// the previous one through the side facing the next cell, and the last tile is docked to the
    /// chosen target.
    /// </summary>
    public IEnumerable<object> TryConnect(Dock from, IEnumerable<Dock> possibleDockingPoints, List<ILevelPart> levelParts)
    {
        var fromTile = GetOffset(from.PositionX, from.PositionY, from.DockSide);

        var levelTiles = levelParts.SelectMany(x => x.DockPoints)
                                   .Select(x => new Vector2(x.PositionX, x.PositionY)).Distinct().Select(x => new PathfindingTile((int)x.x, (int)x.y)).ToList();

        // If something already sits in front of from, no side track is attempted.
        if (PathfindingTile.IsPositionFree(levelTiles, fromTile.PositionX, fromTile.PositionY))
        {
            var shortestConnection = Enumerable.Empty<PathfindingTile>();
            Dock targetDock = null;
            shortestConnection = FindShortestConnection(possibleDockingPoints, fromTile, levelTiles, shortestConnection, ref targetDock);

            if (shortestConnection.Any())
            {
                var xTile = TileConfiguration.FirstOrDefault(x => x.DockPoints.Count == 4);

                GameObject newestGameObject = from.ParentTransform.gameObject;
                // fromTile is reset to the dock's own cell, so the first GetDirection call yields
                // the side of the source part that faces the first path cell.
                fromTile = new PathfindingTile(from.PositionX, from.PositionY);
                foreach (var pathfindingTile in shortestConnection)
                {
                    var dockSide = GetDirection(fromTile, pathfindingTile);
                    var newestDock = newestGameObject.GetComponentsInChildren<Dock>().FirstOrDefault(x => x.DockSide == dockSide);

                    newestGameObject = InstantiateAndDock(newestDock, xTile, levelParts, isSideTrack: true);

                    if (Application.isPlaying)
                    {
                        yield return null;
                    }

                    fromTile = pathfindingTile;
                }

                // targetDock is set whenever a non-empty path was found; the last tile's side
                // facing it is docked to it.
                var endDock = newestGameObject.GetComponentsInChildren<Dock>().FirstOrDefault(x => x.DockSide == targetDock.OpposingDockPoint);
                endDock.SetDockBehaviour(targetDock);
            }
        }
    }

    /// <summary>
    /// Keeps the first path found and replaces it only with a non-empty, strictly shorter one,
    /// reporting the matching candidate through targetDock. Example: paths of length 4, 3 and 3
    /// leave the second candidate; an empty first result is replaced by whatever the next candidate
    /// yields.
    /// </summary>
    private IEnumerable<PathfindingTile> FindShortestConnection(IEnumerable<Dock> possibleDockingPoints,
        PathfindingTile fromTile, List<PathfindingTile> levelTiles, IEnumerable<PathfindingTile> shortestConnection, ref Dock targetDock)
    {
        foreach (var connectTo in possibleDockingPoints)
        {
            var connectToTile = GetOffset(connectTo.PositionX, connectTo.PositionY, connectTo.DockSide);

            // A candidate whose front cell is occupied is skipped; the others are still searched.
            if (!PathfindingTile.IsPositionFree(levelTiles, connectToTile.PositionX, connectToTile.PositionY))
            {
                continue;
            }

            var newShortestConnection = fromTile.GetShortestConnection(levelTiles, connectToTile, MaximumSidewayLength);

            if (!shortestConnection.Any())
            {
                shortestConnection = newShortestConnection;
                targetDock = connectTo;
            }
            else
            {
                if (newShortestConnection.Any() && shortestConnection.Count() > newShortestConnection.Count())
                {
                    shortestConnection = newShortestConnection;
                    targetDock = connectTo;
                }
            }
        }

        return shortestConnection;
    }

    /// <summary>
    /// Removes every SingleBorder part when DestroyBorders is set; the ToList snapshot lets the
    /// loop remove from levelParts.
    /// </summary>
    private void DestroyAllBorders(List<ILevelPart> levelParts)
    {
        if (DestroyBorders)
        {
            foreach (var levelPart in
                levelParts.Where(x => x.LevelPartType == LevelPartType.SingleBorder).ToList())
            {
                levelPart.Destroy();
                levelParts.Remove(levelPart);
            }
        }
    }

    /// <summary>
    /// Clones the configuration, records on from the new tile's dock facing back at it, and
    /// executes that docking. The new part's cell is one step from from in the direction of its
    /// side, and side tracks are tagged SideTrack so DestroyAllSideTracks finds them on a later
    /// run.
    /// </summary>
    private GameObject InstantiateAndDock(Dock from, TileConfiguration xTile, List<ILevelPart> levelParts, bool isSideTrack)
    {
        var newTile = xTile.Instantiate();
        SetParentIfExists(newTile);

        var newDock = newTile.GetComponentsInChildren<Dock>().FirstOrDefault(x => x.DockSide == from.OpposingDockPoint);
        var offset = GetOffset(from.PositionX, from.PositionY, from.DockSide);

        from.SetDockBehaviour(newDock);
        from.ExecuteAction();

        MapTile newMapTile = new MapTile(newTile, offset.PositionX, offset.PositionY);
        if (isSideTrack)
        {
            newMapTile.LevelPartType = LevelPartType.SideTrack;
        }

        levelParts.Add(newMapTile);
        return newTile;
    }

    /// <summary>
    /// Grows the level as a random walk: each new tile docks to an open side of the previous one,
    /// and an overlap with an existing part undoes the last one or two tiles before trying again.
    /// </summary>
    private IEnumerable<object> GenerateBasicLevel(List<ILevelPart> mapTiles)
    {
        if (DoBasicLevelGeneration)
        {
            var firstGameObject = CreateFirstTile();
            if (Application.isPlaying)
            {
                yield return null;
            }

            var firstTile = new MapTile(firstGameObject, 0, 0)
            {
                LevelPartType = LevelPartType.Beginning
            };
            mapTiles.Add(firstTile);

            int currentTile = 1;

            while (currentTile < NumberOfTiles)
            {
                var lastMapTile = mapTiles.Last();
                // This dock only limits which configurations qualify; GenerateAndDockTile picks
                // the docking pair afresh.
                var randomDockPoint = MathLibrary.GetRandom(lastMapTile.OpenDockPoints);

                var firstTileConfiguration =
                    MathLibrary.GetRandom(TileConfiguration.Where(x => x.DockPoints.Contains(randomDockPoint.OpposingDockPoint)));

                GameObject newTile = firstTileConfiguration.Instantiate();
                SetParentIfExists(newTile);

                if (Application.isPlaying)
                {
                    yield return null;
                }

                ILevelPart newMapTile = GenerateAndDockTile(lastMapTile, newTile);
                if (Application.isPlaying)
                {
                    yield return null;
                }

                mapTiles.Add(newMapTile);

                // Backtracking example: a first overlap sets the counter to 1 and removes only the
                // new tile, and currentTile goes down and back up so the same index is retried. A
                // second overlap in a row sets it to 2 and also removes the tile before, a net
                // step back of one. Any tile that fits resets the counter.
                if (mapTiles.Any(x => x != newMapTile && x.OccupiesSameSpace(newMapTile)))
                {
                    if (timesItDidNotWork < 2)
                    {
                        timesItDidNotWork++;
                    }

                    for (int i = 0; i < timesItDidNotWork; i++)
                    {
                        currentTile--;
                        var currentMapTile = mapTiles.Last();
                        currentMapTile.Destroy();
                        mapTiles.Remove(currentMapTile);
                    }

                    if (Application.isPlaying)
                    {
                        yield return null;
                    }
                }
                else
                {
                    timesItDidNotWork = 0;
                }

                currentTile++;
            }

            // Whatever tile ends the chain becomes the End part that receives the goal.
            mapTiles.Last().LevelPartType = LevelPartType.End;

            foreach (var nothing in CloseOpenBorders(firstTile, mapTiles))
            {
                yield return nothing;
            }

            // The first tile's new borders were just appended, so the last non-border part is
            // searched for to reach the final tile.
            foreach (var nothing in CloseOpenBorders(mapTiles.Where(x => x.LevelPartType != LevelPartType.SingleBorder).Last(), mapTiles))
            {
                yield return nothing;
            }
        }
    }

    private IEnumerable<object> CloseOpenBorders(ILevelPart levelPart, List<ILevelPart> levelParts)
    {
        foreach (var dock in levelPart.OpenDockPoints)
        {
            foreach (var nothing in CloseOpenBorder(dock, levelParts))
            {
                yield return nothing;
            }
        }
    }

    /// <summary>
    /// Caps one open dock with the first end configuration that has the opposing side; the piece is
    /// added as a SingleBorder, which side tracks and obstacles ignore.
    /// </summary>
    private IEnumerable<object> CloseOpenBorder(Dock dock, List<ILevelPart> levelParts)
    {
        GameObject endGameObject = EndConfigurations.FirstOrDefault(x => x.DockPoints.Contains(dock.OpposingDockPoint)).Instantiate();

        if (Application.isPlaying)
        {
            yield return null;
        }

        SetParentIfExists(endGameObject);

        var endDock = endGameObject.GetComponentsInChildren<Dock>().FirstOrDefault(x => x.DockSide == dock.OpposingDockPoint);

        // The end piece's dock is pointed at dock before dock executes its docking.
        endDock.SetDockBehaviour(dock);
        dock.ExecuteAction();

        var border = new SingleBorder(endGameObject);
        levelParts.Add(border);

        if (Application.isPlaying)
        {
            yield return null;
        }
    }

    /// <summary>
    /// Caps every remaining open dock of non-border parts when CloseBorders is set; the snapshot is
    /// needed because CloseOpenBorder adds to levelParts.
    /// </summary>
    private IEnumerable<object> CloseOpenBorders(List<ILevelPart> levelParts)
    {
        if (CloseBorders)
        {
            foreach (var dock in
                levelParts.Where(x => x.LevelPartType != LevelPartType.SingleBorder)
                          .SelectMany(x => x.OpenDockPoints)
                          .ToList())
            {
                foreach (var nothing in CloseOpenBorder(dock, levelParts))
                {
                    yield return nothing;
                }
            }
        }
    }

    /// <summary>
    /// Only undocked docks of the new tile are offered to original, and one matching pair is docked
    /// at random. The new part's cell is one step from the existing tile's dock along that dock's
    /// side.
    /// </summary>
    private ILevelPart GenerateAndDockTile(ILevelPart original, GameObject newTile)
    {
        var dockingPoints = newTile.GetComponentsInChildren<Dock>();

        var possibleDockingPoints = original.PossibleDockPoints(dockingPoints.Where(x => x.DockedBehaviour == null));

        var randomMatchingDockPoint = MathLibrary.GetRandom(possibleDockingPoints);
        randomMatchingDockPoint.Dock();

        var offset = GetOffset(randomMatchingDockPoint.DockingPointOfExistingMapTile.PositionX,
            randomMatchingDockPoint.DockingPointOfExistingMapTile.PositionY,
            randomMatchingDockPoint.DockingPointOfExistingMapTile.DockSide);

        return new MapTile(newTile, offset.PositionX, offset.PositionY);
    }

    /// <summary>
    /// Moves one cell in the dock's direction, with Y growing upward. Example: (2,5) with Up gives
    /// (2,6), with Left gives (1,5).
    /// </summary>
    private PathfindingTile GetOffset(int currentX, int currentY, DockPoint dockPoint)
    {
        switch (dockPoint)
        {
            case DockPoint.Down: return new PathfindingTile(currentX, currentY - 1);
            case DockPoint.Left: return new PathfindingTile(currentX - 1, currentY);
            case DockPoint.Right: return new PathfindingTile(currentX + 1, currentY);
            case DockPoint.Up: return new PathfindingTile(currentX, currentY + 1);
            default:
                throw new ArgumentException("The dockingpoint " + dockPoint + " is not supported (LevelGenerator.GetOffset)");
        }
    }

    /// <summary>
    /// The start tile is any configuration and sits at the world origin, which matches grid cell
    /// (0,0).
    /// </summary>
    private GameObject CreateFirstTile()
    {
        var startingBlock = MathLibrary.GetRandom(TileConfiguration);

        GameObject tile = startingBlock.Instantiate();
        SetParentIfExists(tile);

        tile.transform.position = Vector3.zero;

        return tile;
    }

    /// <summary>
    /// Uses the PlayerSpawnPosition-tagged object whose direct parent is the start part; the main
    /// camera takes its x and y and sits 100 units back along z. Without a start part nothing
    /// moves.
    /// </summary>
    public void MovePlayerAndCameraToStartPosition(ILevelPart startPart)
    {
        if (startPart == null)
        {
            return;
        }

        var spawnPosition = GameObject.FindGameObjectsWithTag("PlayerSpawnPosition").FirstOrDefault(
            x =>
                ReferenceEquals(x.transform.parent.gameObject, startPart.GameObject))
                              .transform.position;

        Player.position = spawnPosition;
        Camera.main.transform.position = spawnPosition - new Vector3(0, 0, 100);
    }

    /// <summary>
    /// Without a LevelParent the object stays at the scene root.
    /// </summary>
    private void SetParentIfExists(GameObject gameObject)
    {
        if (LevelParent != null)
        {
            gameObject.SetParent(LevelParent);
        }
    }

    /// <summary>
    /// Only starts the coroutine, so success is reported before generation finishes.
    /// </summary>
    protected override bool Execute()
    {
        StartCoroutine(CouroutineLevelGenerator());

        return true;
    }
}
