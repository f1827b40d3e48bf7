using UnityEngine;

/// <summary>Changes the rigidbodies kinematic value</summary>
public class ChangeRigidbodyKinematic : ActionBase
{
    #region Fields

    /// <summary>
    /// The rigidbody2d to change
    /// </summary>
    public Rigidbody2D Rigidbody2D;
    /// <summary>
    /// Tag of the object with the rigidbody to change
    /// </summary>
    public string Tag;
    /// <summary>
    /// should be kinematic
    /// </summary>
    public bool IsKinematic;
    /// <summary>
    /// Should continue velocity effect when chaning value to non kinematic
    /// </summary>
    public bool ContinueVelocity;

    #endregion

    #region Action Overrides

    /// <summary>
    /// When Tag is set and no body is assigned, the body is looked up once and then cached. The
    /// lookup throws if no object has the tag.
    /// </summary>
    protected override bool Execute()
    {
        if (!string.IsNullOrEmpty(Tag) && Rigidbody2D == null)
        {
            Rigidbody2D = GameObject.FindGameObjectWithTag(Tag).GetComponent<Rigidbody2D>();
        }
        Rigidbody2D.isKinematic = IsKinematic;
        if (!ContinueVelocity)
        {
            // Clearing velocity stops the body carrying its old motion into the new state.
            Rigidbody2D.velocity = Vector2.zero;
        }

        return true;
    }

    protected override bool Stop()
    {
        if (!string.IsNullOrEmpty(Tag) && Rigidbody2D == null)
        {
            Rigidbody2D = GameObject.FindGameObjectWithTag(Tag).GetComponent<Rigidbody2D>();
        }
        // Stop applies the opposite of IsKinematic and leaves velocity as it is.
        Rigidbody2D.isKinematic = !IsKinematic;
        return true;
    }

    #endregion
}
