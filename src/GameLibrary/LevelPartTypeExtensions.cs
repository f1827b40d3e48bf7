namespace GameLibrary
{
    /// <summary>
    /// Helpers for level part types.
    /// </summary>
    public static class LevelPartTypeExtensions
    {
        /// <summary>
        /// Whether the type includes every flag of value.
        /// </summary>
        public static bool HasValue(this LevelPartType type, LevelPartType value)
        {
            return (type & value) == value;
        }
    }
}
