using UnityEngine;

/// <summary>
/// Counts the coins picked up in the scene.
/// </summary>
public class CoinPickUps : MonoBehaviour
{
    public int PickedUpCoins;
}
