using UnityEngine;
using UnityExtension.NetworkExtension;

/// <summary>
/// Helpers for game objects.
/// </summary>
public static class GameObjectExtensions
{
    /// <summary>
    /// Puts child under parent, keeping its world position.
    /// </summary>
    public static void SetParent(this GameObject child, GameObject parent)
    {
        child.transform.SetParent(parent.transform);
    }

    /// <summary>
    /// Destroys the object on every peer in a network game, otherwise locally.
    /// </summary>
    public static void DestroyEverywhere(this GameObject gameObject)
    {
        if (NetworkHelper.NetworkGame)
        {
            Network.Destroy(gameObject);
        }
        else
        {
            Object.Destroy(gameObject);
        }
    }

    public static void Hide(this GameObject gameObject)
    {
        gameObject.SetActive(false);
    }

    public static void Show(this GameObject gameObject)
    {
        gameObject.SetActive(true);
    }
}
