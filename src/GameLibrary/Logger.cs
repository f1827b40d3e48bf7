namespace GameLibrary
{
    /// <summary>
    /// Placeholder: only the target of a using alias (ObstaclesConfiguration); nothing logs through it.
    /// </summary>
    public static class Logger
    {
    }
}
