/// <summary>
/// The game's buttons whose input can be blocked (see BlockInput and IsInputBlocked).
/// </summary>
public enum ButtonNames
{
    Dash,
    Second
}
