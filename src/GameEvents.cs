using System;

/// <summary>
/// The game's event hub. It is not a scene object, so it exists before any Start and stays valid
/// while scenes are torn down; subscribers remove their handlers when they are destroyed.
/// </summary>
public class GameEvents
{
    private static readonly GameEvents instance = new GameEvents();

    public static GameEvents Instance
    {
        get
        {
            return instance;
        }
    }

    /// <summary>
    /// An enemy was killed.
    /// </summary>
    public event Action EnemyKilled;

    /// <summary>
    /// The player died.
    /// </summary>
    public event Action PlayerDied;

    /// <summary>
    /// The player reached the goal of the level.
    /// </summary>
    public event Action LevelFinished;

    /// <summary>
    /// The player's friend list changed.
    /// </summary>
    public event Action FriendsChanged;

    public void InvokeEnemyKilled()
    {
        Raise(this.EnemyKilled);
    }

    public void InvokePlayerDied()
    {
        Raise(this.PlayerDied);
    }

    public void InvokeLevelFinished()
    {
        Raise(this.LevelFinished);
    }

    public void InvokeFriendsChanged()
    {
        Raise(this.FriendsChanged);
    }

    private static void Raise(Action handlers)
    {
        if (handlers != null)
        {
            handlers();
        }
    }
}
