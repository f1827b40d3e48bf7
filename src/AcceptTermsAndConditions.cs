/*
 * Records the player's agreement to the terms and saves the player so that the choice persists.
 */
using GameLibrary;
using UnityEngine;

public class AcceptTermsAndConditions : ActionBase
{
    protected override bool Execute()
    {
        Player.CurrentPlayer.HasAgreedToTerms = true;
        Player.CurrentPlayer.Save();
        return true;
    }
}
