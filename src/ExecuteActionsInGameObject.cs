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
            // This component itself is skipped if it sits on a tagged object, as it would recurse.
            var actions=gameObject.GetComponents<ActionBase>();
            foreach (var actionBase in actions)
            {
                if (actionBase != this)
                {
                    actionBase.ExecuteAction();
                }
            }
        }

        return true;
    }
    #endregion
}
