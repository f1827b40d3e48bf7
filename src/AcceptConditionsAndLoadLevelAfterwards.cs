/*
 * Runs the level-loading action only once the current player has agreed to the terms; otherwise it
 * shows the terms object and reports success.
 */
using GameLibrary;
using UnityEngine;

public class AcceptConditionsAndLoadLevelAfterwards : ActionBase
{
    public ActionBase LoadLevel;
    public GameObject TermsAndConditions;

    protected override bool Execute()
    {
        if (Player.CurrentPlayer.HasAgreedToTerms)
        {
            return LoadLevel.ExecuteAction();
        }
        else
        {
            TermsAndConditions.SetActive(true);
            return true;
        }
    }
}
