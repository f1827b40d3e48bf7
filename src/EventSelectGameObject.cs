using UnityEngine;
using UnityEngine.EventSystems;

/// <summary>Custom event system that sets selcted gameobject</summary>
public class EventSelectGameObject : ActionBase
{
   #region Fields

    /// <summary>
    /// The game object to select as UI
    /// </summary>
    public GameObject GameObject;

#endregion

    #region Action Overrides

    protected override bool Execute()
    {
        // This needs an active EventSystem, since current is null without one.
        EventSystem.current.SetSelectedGameObject(GameObject);
        return true;
    }
    #endregion
}
