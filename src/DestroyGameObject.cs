using UnityEngine;

/// <summary>Destroys a gameobject</summary>
public class DestroyGameObject : ActionBase
{
    #region Fields

    /// <summary>
    /// The gameObject that should be destroyed
    /// </summary>
    public GameObject GameObjectToDestroy;

    #endregion

    #region Action Overrides

    protected override bool Execute()
    {
        // Unity destroys the object at the end of the frame, not immediately.
        Destroy(GameObjectToDestroy);
        return true;
    }

    #endregion
}
