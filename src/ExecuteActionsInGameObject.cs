using UnityEngine;

/// <summary>Takes all execute actions of a gameobject with given tag</summary>
public class ExecuteActionsInGameObject : ActionBase
{
    #region Fields

    /// <summary>
    /// The tag of the gameobject
    /// </summary>
    public string GameObjectTag;

    #endregion

    #region Action Overrides

    protected override bool Execute()
    {
        if (string.IsNullOrEmpty(GameObjectTag))
        {
            return false;
        }
        var gameobjects=GameObject.FindGameObjectsWithTag(GameObjectTag);
        foreach (var gameObject in gameobjects)
        {
            // This includes this component itself if it sits on a tagged object, which would
            // recurse.
            var actions=gameObject.GetComponents<ActionBase>();
            foreach (var actionBase in actions)
            {
                actionBase.ExecuteAction();
            }
        }

        return true;
    }
    #endregion
}
