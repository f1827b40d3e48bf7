/*
 * Raises the enemy-killed game event on each execution and always reports success.
 */
using GameLibrary;

public class KillEnemyEventInvoker : ActionBase
{
    protected override bool Execute()
    {
        GameEvents.Instance.InvokeEnemyKilled();
        return true;
    }
}
