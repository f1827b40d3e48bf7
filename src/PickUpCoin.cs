/*
 * Adds one to the picked-up count on the scene's CoinPickUps object; without one it logs an error
 * and returns false.
 */
using System;
using UnityEngine;

public class PickUpCoin : ActionBase
{
    protected override bool Execute()
    {
        var coinPickUps = UnityEngine.Object.FindObjectOfType<CoinPickUps>();
        if (coinPickUps == null)
        {
            Debug.LogError("Scene doesnt have coinPickUps, they are needed");
            return false;
        }
        coinPickUps.PickedUpCoins++;
        return true;
    }
}
