/*
 * Unlocks Steam achievements for the level being played. Start subscribes to the enemy-killed and
 * level-finished events and checks star counts. The first level-finished event unsubscribes both
 * handlers and rechecks stars. It then unlocks the challenge achievement when every listed
 * challenge level is finished, and the pacifist one when the level has enemies but none was
 * killed. Each unlock is skipped unless SteamManager reports it initialized.
 */
using UnityEngine;
using GameLibrary.WillGlowTheWisp;
using System.Collections.Generic;
using System.Linq;
using Steamworks;

public class AchievmentInvoker : MonoBehaviour
{
    private bool enemyKilled;
    private List<string> challengeLevels;


    public bool HasEnemies
    {
        get;
        set;
    }

    public AchievmentInvoker()
    {
        challengeLevels = new List<string>()
        {
            "Assets/Scenes/Challenges/1 - Beat The Developer 1 (1-13).unity",
            "Assets/Scenes/Challenges/3 - Beat the Developer 2 (2-7).unity",
            "Assets/Scenes/Challenges/4 - Beat the Developer 3 (3-12).unity",
            "Assets/Scenes/Challenges/5 - Beat the Developer 4 (4-7).unity",
            "Assets/Scenes/Challenges/6 - Beat the Developer 5 (4-9).unity"
        };
    }

    void Start()
    {
        GameEvents.Instance.EnemyKilled += Instance_EnemyKilled;
        GameEvents.Instance.LevelFinished += Instance_LevelFinished;
        FiveStarsCheck();
    }

    void Instance_LevelFinished()
    {
        // Unsubscribing first means only the first finish of this level is evaluated, and later
        // kills no longer change the pacifist result.
        GameEvents.Instance.EnemyKilled -= Instance_EnemyKilled;
        GameEvents.Instance.LevelFinished -= Instance_LevelFinished;
        FiveStarsCheck();

        var allChallengeRooms = true;

        foreach (var path in challengeLevels)
        {
            var levelInformation = Player.CurrentPlayer.Levels.FirstOrDefault(x => x.Path == path);

            // A challenge level the player has no record of counts as unfinished.
            if (levelInformation == null || !levelInformation.Finished)
            {
                allChallengeRooms = false;
                break;
            }
        }

        if (SteamManager.Initialized)
        {
            if (allChallengeRooms)
            {
                SteamUserStats.SetAchievement("Achievement.BeatMe");
                SteamUserStats.StoreStats();
            }

            // HasEnemies is set from outside; while it is false, the pacifist achievement is not
            // granted here.
            if (HasEnemies && !enemyKilled)
            {
                SteamUserStats.SetAchievement("Achievement.Pacifist");
                SteamUserStats.StoreStats();
            }
        }
    }

    private static void FiveStarsCheck()
    {
        if (SteamManager.Initialized)
        {
            if (Player.CurrentPlayer.Levels.Any(x => x.Stars == 5))
            {
                SteamUserStats.SetAchievement("Achievement.FiveStars");
                SteamUserStats.StoreStats();
            }

            // All is true for an empty level list, so a player with no level records also passes
            // this check.
            if (Player.CurrentPlayer.Levels.All(x => x.Stars == 5))
            {
                SteamUserStats.SetAchievement("Achievement.56FiveStars");
                SteamUserStats.StoreStats();
            }
        }
    }

    void Instance_EnemyKilled()
    {
        enemyKilled = true;
    }

    void Update()
    {
    }
}
