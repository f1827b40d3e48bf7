/*
 * Builds small levels with LevelGenerator from prefabs that Tile registers with the host. Each
 * tile is 10 units wide with a dock on each listed edge, and full tiles also carry a spawn marker,
 * a tile shape and an obstacle spawner. Generation is run either as stepped frames through Play or
 * by enumerating the coroutine outside play mode. AssertJoined then checks that tiles sit on
 * distinct grid cells and that every dock meets its partner. The remaining tests call side-track
 * joining, pathfinding and obstacle filtering directly on hand-placed tiles or cells.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLibrary;
using UnityEngine;
using Xunit;

public class LevelGeneratorTests
{
    /// <summary>
    /// Every DockPoint value, used as the sides of the cross tile and to make one end piece per
    /// side.
    /// </summary>
    private static readonly DockPoint[] Sides = Enum.GetValues<DockPoint>();

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void GeneratesAChainOfTilesFromStartToGoal(bool playMode)
    {
        EngineHost.Reset();
        var generator = Generator(7);
        // Without side tracks the level is exactly the main chain, so its tile count must equal
        // NumberOfTiles.
        generator.GenerateSidetracks = false;
        // With this seed the chain runs into itself twice and backtracks.
        UnityEngine.Random.InitState(4);
        if (playMode)
        {
            generator.ExecuteAction();
            EngineHost.Step();
            // One frame after starting, fewer than 7 tiles exist, so in play mode the generation
            // is spread over frames.
            Assert.True(generator.LevelParent.GetComponentsInChildren<TypeOfTile>().Length < 7);
            Play(generator);
        }
        else
        {
            // With isPlaying false, the first MoveNext already returns false, so the whole level
            // is built in one call. The flag is restored straight away.
            Application.isPlaying = false;
            Assert.False(generator.CouroutineLevelGenerator().MoveNext());
            Application.isPlaying = true;
        }

        var tiles = AssertJoined(generator.LevelParent);
        Assert.Equal(7, tiles.Count);
        // The start tile is the one whose spawn marker is where the player was placed.
        var start = tiles.Single(t => Marker(t) == generator.Player.position);
        var tile = start;
        // The main camera sits 100 units behind the player on z.
        Assert.Equal(generator.Player.position - new Vector3(0, 0, 100), Camera.main.transform.position);
        Assert.Null(tile.GetComponent<ObstacleSpawner>().CurrentObstacle);
        GameObject previous = null;
        // Walks the chain from the start. Each tile must have exactly one docked tile other than
        // the one just left, while end pieces are excluded by the TypeOfTile check. After 6 steps
        // of 7 tiles, tile is the last one.
        for (var i = 1; i < tiles.Count; i++)
        {
            var next = tile.GetComponentsInChildren<Dock>().Select(d => d.DockedBehaviour.ParentTransform.gameObject)
                .Where(g => g.GetComponent<TypeOfTile>() != null && g != previous).ToList();
            previous = tile;
            tile = Assert.Single(next);
        }

        // The goal is the Goal prefab instance, placed at the last tile's spawn marker.
        var goal = tile.GetComponent<ObstacleSpawner>().CurrentObstacle;
        Assert.Equal("Goal(Clone)", goal.name);
        Assert.Equal(Marker(tile), goal.transform.position);
        // Excluding the last tile, the tiles holding an obstacle must be exactly the Left|Right
        // shaped ones other than the start, in the same order.
        Assert.Equal(
            tiles.Where(t => t != start && t != tile && t.GetComponent<TypeOfTile>().Type == (DockPoint.Left | DockPoint.Right)),
            tiles.Where(t => t != tile && t.GetComponent<ObstacleSpawner>().CurrentObstacle != null));
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SideTracksJoinOpenDocksInTheGeneratedLevel()
    {
        EngineHost.Reset();
        var generator = Generator(5);
        generator.ExecuteAction();
        Play(generator);

        // Side tracks add tiles beyond the 5 of the main chain, and these still pass the joining
        // checks.
        Assert.True(AssertJoined(generator.LevelParent).Count > 5);
        Assert.Empty(EngineHost.Errors);
    }

    [Fact]
    public void SideTrackTakesTheShortestPathPastABlockedDockAndOneOutOfReach()
    {
        EngineHost.Reset();
        var generator = Generator(3);
        var parts = new List<ILevelPart>();
        // Places a copy of the first configured tile, the cross, at grid cell (x, y), 10 units per
        // cell. It records the copy as a MapTile and returns its Up dock.
        Dock Up(int x, int y = 0)
        {
            var tile = generator.TileConfiguration[0].Instantiate();
            tile.transform.position = new Vector3(x * 10, y * 10, 0);
            parts.Add(new MapTile(tile, x, y));
            return tile.GetComponentsInChildren<Dock>().Single(d => d.DockSide == DockPoint.Up);
        }

        var from = Up(0);
        // The tile placed at (5, 1) sits on the cell above this Up dock, blocking it.
        var blocked = Up(5);
        Up(5, 1);
        var near = Up(2);
        var far = Up(10);
        // TryConnect yields step by step, so the empty loop just runs it to completion.
        foreach (var step in generator.TryConnect(from, new[] { blocked, near, far }, parts))
        {
        }

        // The result is a three-piece side track along row 1 at x 0, 1, 2. It docks to from's Up
        // dock on one end and near's on the other, while far stays undocked.
        var track = parts.Where(p => p.LevelPartType == LevelPartType.SideTrack).ToList();
        Assert.Equal(new[] { 0, 1, 2 }, track.Select(p => p.DockPoints.First().PositionX));
        Assert.All(track, p => Assert.Equal(1, p.DockPoints.First().PositionY));
        Assert.Same(track[0].GameObject.transform, from.DockedBehaviour.ParentTransform);
        Assert.Same(track[2].GameObject.transform, near.DockedBehaviour.ParentTransform);
        Assert.Equal(near.transform.position, near.DockedBehaviour.transform.position);
        Assert.Null(far.DockedBehaviour);
    }

    [Fact]
    public void ShortestConnectionWalksAroundOccupiedCellsWithinTheMaximumLength()
    {
        EngineHost.Reset();
        // A wall at x 1 from y -1 to 1 between start (0,0) and target (2,0).
        var occupied = new List<PathfindingTile> { new PathfindingTile(1, -1), new PathfindingTile(1, 0), new PathfindingTile(1, 1) };
        PathfindingTile start = new PathfindingTile(0, 0), target = new PathfindingTile(2, 0);

        // The shortest detour has 7 cells, for example (0,0) (0,1) (0,2) (1,2) (2,2) (2,1) (2,0).
        // The asserts check its ends, that each step moves one cell and that no cell is occupied.
        var path = start.GetShortestConnection(occupied, target, 7).ToList();

        Assert.Equal(7, path.Count);
        Assert.Equal((0, 0, 2, 0), (path[0].PositionX, path[0].PositionY, path[6].PositionX, path[6].PositionY));
        Assert.All(path.Zip(path.Skip(1)), p => Assert.Equal(1, Math.Abs(p.First.PositionX - p.Second.PositionX) + Math.Abs(p.First.PositionY - p.Second.PositionY)));
        Assert.All(path, p => Assert.True(PathfindingTile.IsPositionFree(occupied, p.PositionX, p.PositionY)));

        // A maximum of 6 is one short of that, so no path is returned.
        Assert.Empty(start.GetShortestConnection(occupied, target, 6));
        // With (3,0), (2,1) and (2,-1) added, all four neighbours of the target are taken, so even
        // a length of 50 finds nothing.
        occupied.AddRange(new[] { new PathfindingTile(3, 0), new PathfindingTile(2, 1), new PathfindingTile(2, -1) });
        Assert.Empty(start.GetShortestConnection(occupied, target, 50));
        // Start and target being the same cell gives a one-cell path.
        Assert.Single(start.GetShortestConnection(occupied, start, 1));
    }

    [Theory]
    [InlineData(-1, -1, null, null, "SlidingDoor,Wall")]
    [InlineData(-1, 1, null, null, "Wall")]
    [InlineData(2, -1, null, null, "SlidingDoor")]
    [InlineData(-1, -1, ObstacleType.Moving, null, "SlidingDoor")]
    [InlineData(-1, -1, null, ObstacleType.Static, "")]
    public void ObstaclesAreFilteredByTileShapeDifficultyAndType(int min, int max, ObstacleType? included, ObstacleType? excluded, string expected)
    {
        EngineHost.Reset();
        var spawner = HorizontalTile();
        var filter = new GameObject("Filter").AddComponent<ObstaclesConfiguration>();
        filter.Reset();
        filter.MinDifficulty = min;
        filter.MaxDifficulty = max;
        // OfType drops the null from rows without a type, leaving the list empty.
        filter.IncludedTypes.AddRange(new[] { included }.OfType<ObstacleType>());
        filter.ExcludedTypes.AddRange(new[] { excluded }.OfType<ObstacleType>());
        spawner.ObstaclesConfiguration.OverrideValues(filter);

        spawner.ExecuteAction();

        var names = spawner.ObstaclesConfiguration.ObstacleInformationDataObjects.Select(o => o.PrefabPath.Split('/').Last()).OrderBy(n => n);
        Assert.Equal(expected, string.Join(",", names));
        // An empty filter result leaves the spawner without an obstacle, and any match produces
        // one.
        Assert.Equal(expected == string.Empty, spawner.CurrentObstacle == null);
    }

    [Fact]
    public void SpawnerReplacesItsObstacleWithTheFixedOneAtTheSpawnMarker()
    {
        EngineHost.Reset();
        var spawner = HorizontalTile();
        var shooter = new GameObject("Shooter");
        shooter.AddComponent<BoxCollider2D>();
        // Registered under the path the configuration names below, so ExecuteAction instantiates
        // it.
        EngineHost.RegisterPrefab("Prefabs/Obstacles/Shooter", shooter);
        spawner.ObstaclesConfiguration.ObstaclePath = "Prefabs/Obstacles/Shooter";

        spawner.ExecuteAction();
        var first = spawner.CurrentObstacle;
        // The second call replaces the first obstacle. After the step, Unity's overloaded ==
        // reports the destroyed first one as null, which Assert.Null on the reference would not.
        spawner.ExecuteAction();
        EngineHost.Step();

        Assert.True(first == null);
        Assert.NotNull(spawner.CurrentObstacle.GetComponent<BoxCollider2D>());
        Assert.Same(spawner.transform, spawner.CurrentObstacle.transform.parent);
        Assert.Equal(Marker(spawner.gameObject), spawner.CurrentObstacle.transform.position);
    }

    /// <summary>A four-way tile with its Up and Down docks closed by end pieces.</summary>
    private static ObstacleSpawner HorizontalTile()
    {
        var tile = Tile("Tiles/Cross", false, Sides).Instantiate();
        foreach (var dock in tile.GetComponentsInChildren<Dock>().Where(d => d.DockSide == DockPoint.Up || d.DockSide == DockPoint.Down))
        {
            // Each end piece is docked to the cross's Up or Down dock from the opposing side, so
            // only Left and Right stay open.
            Tile("Ends/" + dock.OpposingDockPoint, true, dock.OpposingDockPoint).Instantiate().GetComponentInChildren<Dock>().SetDockBehaviour(dock);
        }

        return tile.GetComponent<ObstacleSpawner>();
    }

    private static LevelGenerator Generator(int tiles)
    {
        var go = new GameObject("Generator");
        go.SetActive(false);
        var generator = go.AddComponent<LevelGenerator>();
        generator.Reset();
        generator.NumberOfTiles = tiles;
        generator.GenerateObstacles = true;
        generator.TileConfiguration = new List<TileConfiguration>
        {
            Tile("Tiles/Cross", false, Sides),
            Tile("Tiles/Horizontal", false, DockPoint.Left, DockPoint.Right),
            Tile("Tiles/Corner", false, DockPoint.Down, DockPoint.Right),
        };
        // One end piece per side, to close docks left open.
        generator.EndConfigurations = Sides.Select(s => Tile("Ends/" + s, true, s)).ToList();
        generator.ObstacleConfigurationOverride = go.AddComponent<ObstaclesConfiguration>();
        generator.ObstacleConfigurationOverride.Reset();
        // Only Static obstacles are allowed in generated levels.
        generator.ObstacleConfigurationOverride.IncludedTypes.Add(ObstacleType.Static);
        generator.LevelParent = new GameObject("Level");
        generator.Player = new GameObject("Player").transform;
        // The chain test reads this through Camera.main.
        new GameObject("Camera") { tag = "MainCamera" }.AddComponent<Camera>();
        // Instantiated as "Goal(Clone)", the name the chain test looks for.
        EngineHost.RegisterPrefab("Prefabs/Goal", new GameObject("Goal"));
        go.SetActive(true);
        return generator;
    }

    /// <summary>
    /// Registers a tile prefab 10 units wide (docks on its edges), or an end piece without
    /// obstacle spawner and shape.
    /// </summary>
    private static TileConfiguration Tile(string path, bool endPiece, params DockPoint[] sides)
    {
        var root = new GameObject(path.Split('/').Last());
        foreach (var side in sides)
        {
            var dock = new GameObject(side.ToString()).AddComponent<Dock>();
            dock.DockSide = side;
            dock.ParentTransform = root.transform;
            dock.transform.SetParent(root.transform);
            // The docks sit at ±5 on x or y, so docks of tiles on neighbouring cells 10 units
            // apart share one point.
            dock.transform.localPosition = new Vector3(side == DockPoint.Left ? -5 : side == DockPoint.Right ? 5 : 0, side == DockPoint.Down ? -5 : side == DockPoint.Up ? 5 : 0, 0);
        }

        if (!endPiece)
        {
            // Found by Marker through its name. At one unit above the tile centre, a start tile at
            // the origin still puts the player at (0,1,0).
            var marker = new GameObject("Spawn") { tag = "PlayerSpawnPosition" };
            marker.transform.SetParent(root.transform);
            marker.transform.localPosition = new Vector3(0, 1, 0);
            var filter = root.AddComponent<ObstaclesConfiguration>();
            filter.Reset();
            filter.TypeOfTile = root.AddComponent<TypeOfTile>();
            root.AddComponent<ObstacleSpawner>().ObstaclesConfiguration = filter;
        }

        EngineHost.RegisterPrefab(path, root);
        // The configuration carries only the prefab path and the sides, and the tile is loaded
        // from the registered prefab.
        return new TileConfiguration { FullPath = path, DockPoints = sides.ToList() };
    }

    /// <summary>Steps frames until the generation has placed the player.</summary>
    private static void Play(LevelGenerator generator)
    {
        // The player starts at the origin and is never placed exactly there, because the marker is
        // offset by one unit. Up to 300 frames are stepped until the player has moved.
        for (var i = 0; i < 300 && generator.Player.position == Vector3.zero; i++)
        {
            EngineHost.Step();
        }
    }

    private static Vector3 Marker(GameObject tile)
    {
        return tile.transform.Find("Spawn").position;
    }

    /// <summary>
    /// Checks that the tiles sit on distinct grid cells matching their positions and that every
    /// dock is docked to a dock at the same place.
    /// </summary>
    private static List<GameObject> AssertJoined(GameObject level)
    {
        var tiles = level.GetComponentsInChildren<TypeOfTile>().Select(t => t.gameObject).ToList();
        // All docks of a tile must report the same grid cell, and that cell becomes the tile's
        // cell.
        var cells = tiles.Select(t => t.GetComponentsInChildren<Dock>().Select(d => (d.PositionX, d.PositionY)).Distinct().Single()).ToList();
        Assert.Equal(cells.Count, cells.Distinct().Count());
        for (var i = 0; i < tiles.Count; i++)
        {
            // A tile at cell (x, y) must sit at (10x, 10y, 0).
            Assert.Equal(new Vector3(cells[i].Item1 * 10, cells[i].Item2 * 10, 0), tiles[i].transform.position);
            // Each dock's partner must be at the same world point, so no dock is left unjoined.
            Assert.All(tiles[i].GetComponentsInChildren<Dock>(), d => Assert.Equal(d.transform.position, d.DockedBehaviour.transform.position));
        }

        return tiles;
    }
}
