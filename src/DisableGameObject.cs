using UnityEngine;

/// <summary>Disables a game object</summary>
public class DisableGameObject : ActionBase
{
    #region Fields

    /// <summary>
    /// The game object to disable.
    /// </summary>
    public GameObject GameObjectToDisable;
    /// <summary>
    /// All gameobject with this tag will be disabled
    /// </summary>
    public string GameObjectTag;
    /// <summary>
    /// Opposite of disable
    /// </summary>
    public bool EnableGameObject;
    /// <summary>
    /// Alternates between enable and disable game object. 
    /// </summary>
    public bool Alternate;
    #endregion

    #region Action Overrides

    /// <summary>
    /// The direct object and all tagged objects get the same state. With Alternate set, the state
    /// flips after each call.
    /// </summary>
    protected override bool Execute()
    {
        if (GameObjectToDisable != null)
        {
            GameObjectToDisable.SetActive(EnableGameObject);
        }
        if (!string.IsNullOrEmpty(GameObjectTag))
        {
            foreach (var gameObject in GameObject.FindGameObjectsWithTag(GameObjectTag))
            {
                gameObject.SetActive(EnableGameObject);
            }
        }
        if (Alternate)
        {
            EnableGameObject = !EnableGameObject;
        }
        return true;
    }
    
    /// <summary>
    /// Stop inverts the state, runs Execute, and then inverts it back so the stored flag is
    /// unchanged. With Alternate set, Execute flips the flag once more, so the final flag comes out
    /// inverted.
    /// </summary>
    protected override bool Stop()
    {
        EnableGameObject = !EnableGameObject;
        Execute();
        EnableGameObject = !EnableGameObject;
        return true;
    }

    #endregion
}
