/*
 * Sets a PlayerDetected component's Detected flag to Value on Execute and to the opposite on Stop.
 */
using UnityEngine;
public class SetPlayerDetected : ActionBase
{
    public PlayerDetected PlayerDetected;
    public bool Value;

    protected override bool Execute()
    {
        this.PlayerDetected.Detected = this.Value;
        return true;
    }

    protected override bool Stop()
    {
        this.PlayerDetected.Detected = !this.Value;
        return true;
    }
}
