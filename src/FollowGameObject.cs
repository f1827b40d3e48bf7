using UnityEngine;

/// <summary>Needed to follow other game object.</summary>
public class FollowGameObject : ActionBase
{
    #region Fields

    /// <summary>
    /// The tag of the game object to follow
    /// </summary>
    public string TagOfGameObjectToFollow;
    /// <summary>
    /// The game object to move
    /// </summary>
    public GameObject GameObjectToMove;

    #endregion

    #region Action Overrides

    protected override bool Execute()
    {
        // Copies the position once per execution; it does not keep following afterwards.
        var gameObject = GameObject.FindGameObjectWithTag(TagOfGameObjectToFollow);
        if (gameObject == null)
        {
            return false;
        }
        GameObjectToMove.transform.position = gameObject.transform.position;
        return true;
    }
    #endregion
}
