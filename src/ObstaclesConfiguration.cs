/*
 * Chooses which obstacle a tile gets. Execute loads every obstacle description deserialized from
 * XML text assets in Resources and keeps those matching this tile type that pass the difficulty
 * and type filters. Obstacle then picks one of them at random, or, when ObstaclePath is set, the
 * first of all descriptions whose PrefabPath equals it ordinally, ignoring the filters.
 * OverrideValues lets a caller replace the filters before Execute.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using GameLibrary;
using GameLibrary.Persistence;
using UnityEngine;
using Logger = GameLibrary.Logger;

public class ObstaclesConfiguration : ActionBase
{
    [SerializeField]
    public int MinDifficulty;

    [SerializeField]
    public int MaxDifficulty;

    [SerializeField]
    public List<ObstacleType> IncludedTypes;

    [SerializeField]
    public List<ObstacleType> ExcludedTypes;

    [SerializeField]
    public TypeOfTile TypeOfTile;

    [SerializeField]
    public string ObstaclePath;

    [SerializeField]
    public List<ObstacleInformationDataObject> ObstacleInformationDataObjects;

    /// <summary>
    /// -1 turns a difficulty bound off.
    /// </summary>
    public void Reset()
    {
        MinDifficulty = -1;
        MaxDifficulty = -1;
        IncludedTypes = new List<ObstacleType>();
        ExcludedTypes = new List<ObstacleType>();
    }

    public void OverrideValues(ObstaclesConfiguration newObstacleConfiguration)
    {
        this.MinDifficulty = newObstacleConfiguration.MinDifficulty;
        this.MaxDifficulty = newObstacleConfiguration.MaxDifficulty;
        // The lists are assigned by reference, so both configurations share them afterwards.
        this.IncludedTypes = newObstacleConfiguration.IncludedTypes;
        this.ExcludedTypes = newObstacleConfiguration.ExcludedTypes;
    }

    public ObstacleInformationDataObject Obstacle
    {
        get
        {
            if (string.IsNullOrEmpty(ObstaclePath))
            {
                return MathLibrary.GetRandom(ObstacleInformationDataObjects);
            }
            else
            {
                return AllPossibleObstacles.FirstOrDefault(x => string.Equals(x.PrefabPath, ObstaclePath, StringComparison.Ordinal));
            }
        }
    }

    /// <summary>
    /// Returns true to reject. Example: with Min 2 and Max 5, difficulty 6 and 1 are rejected and 3
    /// is kept; a bound of -1 is not checked.
    /// </summary>
    public bool FilterDifficulty(ObstacleInformationDataObject obstacleInformation)
    {
        if (this.MaxDifficulty != -1 && obstacleInformation.Difficulty > this.MaxDifficulty)
        {
            return true;
        }

        if (this.MinDifficulty != -1 && obstacleInformation.Difficulty < this.MinDifficulty)
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Returns true to reject: with a non-empty include list, an obstacle needs at least one listed
    /// type; with a non-empty exclude list, any listed type rejects it. Null or empty lists impose
    /// nothing.
    /// </summary>
    public bool FilterTypes(ObstacleInformationDataObject obstacleInformation)
    {
        if (IncludedTypes != null && IncludedTypes.Any() && !obstacleInformation.ObstacleTypes.Any(x => this.IncludedTypes.Contains(x)))
        {
            return true;
        }

        if (ExcludedTypes != null && ExcludedTypes.Any() &&obstacleInformation.ObstacleTypes.Any(x => this.ExcludedTypes.Contains(x)))
        {
            return true;
        }

        return false;
    }

    protected override bool Execute()
    {
        ObstacleInformationDataObjects = AllPossibleObstacles
            .Where(x => this.TypeOfTile.Type == x.CompatableTile
                        && !FilterDifficulty(x)
                        && !FilterTypes(x))
            .ToList();

        return true;
    }

    public static IEnumerable<ObstacleInformationDataObject> AllPossibleObstacles
    {
        get
        {
            // Each access loads all text assets under that path, and deserialization runs again
            // every time the result is enumerated.
            return Resources.LoadAll(ObstacleInformation.PathToSavedXmlsFromResources).Cast<TextAsset>().Select(x => ClassSerializer.Deserialize<ObstacleInformationDataObject>(x.text));
        }
    }
}
