/// <summary>
/// Whether an action records its executions for a ghost, replays them, or neither.
/// </summary>
public enum ActionMode
{
    /// <summary>
    /// Runs normally; the default.
    /// </summary>
    None = 0,

    /// <summary>
    /// Records every execution and stop into the ghost recording.
    /// </summary>
    Record,

    /// <summary>
    /// Replays recorded executions and stops.
    /// </summary>
    Playback
}
