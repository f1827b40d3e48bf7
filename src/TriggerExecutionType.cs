/// <summary>
/// What a trigger does to its actions when it fires.
/// </summary>
public enum TriggerExecutionType
{
    ExecuteActions,
    StopActions
}
