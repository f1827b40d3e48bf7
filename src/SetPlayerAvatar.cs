/*
 * Records the configured avatar name as the current player's selected avatar.
 */
using UnityEngine;

public class SetPlayerAvatar : ActionBase
{
    public string PlayerAvatarName;

    protected override bool Execute()
    {
        Player.CurrentPlayer.SelectedAvatar = this.PlayerAvatarName;
        return true;
    }
}
