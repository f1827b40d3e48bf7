using UnityEngine;

/// <summary>Says to unity that this object should not be destroyed on load</summary>
public class DontDestroyOnLoad : ActionBase
{
    #region Fields

    /// <summary>
    /// The game object that should not be destroyed.
    /// </summary>
    public GameObject GameObject;
    #endregion

    #region Action Overrides

    protected override bool Execute()
    {
        // This only works on root objects; a child is kept only when its root is.
        DontDestroyOnLoad(GameObject);
        return true;
    }
    #endregion
}
