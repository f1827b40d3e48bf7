/*
 * Runs the actions when a 2D trigger or collision contact ends with an object whose layer is in
 * LayerMask.
 */
using UnityEngine;

public class OnCollisionExit : TriggerBase {
    #region Setup

    public LayerMask LayerMask;

    public void OnTriggerExit2D(Collider2D collider2D)
    {
        ExecuteActionsIfNeeded (collider2D.gameObject.layer);
    }

    public void OnCollisionExit2D(Collision2D collision)
    {
        ExecuteActionsIfNeeded (collision.gameObject.layer);
    }

    /// <summary>
    /// The layer is tested with the LayerMask Contains helper, and only matching layers run the
    /// actions.
    /// </summary>
    private void ExecuteActionsIfNeeded(int layer)
    {
        if (LayerMask.Contains(layer))
        {
            ExecuteActions();
        }
    }

    #endregion
}
