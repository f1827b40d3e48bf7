using GameLibrary;

/// <summary>
/// Loads the default player
/// </summary>
public class LoadDefaultPlayer : ActionBase
{
    protected override bool Execute()
    {
        // Always reports success; the action does not check whether the load worked.
        Player.Load(Player.DefaultPlayerName);
        return true;
    }
}
