using System;
using UnityEngine;

public class PickUpCoin : ActionBase
{
    protected override bool Execute()
    {
        // Counts the coin on the first CoinPickUps found, and fails with an error when the scene
        // has none.
        var coinpickUp = UnityEngine.Object.FindObjectOfType<CoinPickUps>();
        if (coinpickUp == null)
        {
            Debug.LogError("Scene doesnt have coinPickUps, they are needed");
            return false;
        }
        coinpickUp.PickedUpCoins++;
        return true;
    }
}
