/*
 * Sets the global Player.Online flag to the configured value.
 */
using UnityEngine;

public class SetOnline : ActionBase
{
    public bool Online;

    protected override bool Execute()
    {
        Player.Online = this.Online;
        return true;
    }
}
