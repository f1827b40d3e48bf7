using System;
using UnityEngine;

/// <summary>Docks objects next to each other. Take care all objects can dock properly</summary>
public class Dock : ActionBase
{
    #region Fields

    /// <summary>
    /// Position relative to the main point
    /// </summary>
    public int PositionX;
    /// <summary>
    /// Position relativ to the main point
    /// </summary>
    public int PositionY;
    /// <summary>
    /// The side the object is docked at.
    /// </summary>
    public DockPoint DockSide;
    /// <summary>
    /// Docking behaviour on the other side
    /// </summary>
    public Dock DockedBehaviour;
    /// <summary>
    /// The parent transform that should be moved.
    /// </summary>
    public Transform ParentTransform;
    #endregion

    #region Public Methods

    /// <summary>
    /// Links the two docks to each other in both directions.
    /// </summary>
    public void SetDockBehaviour(Dock dock)
    {
        dock.DockedBehaviour = this;
        this.DockedBehaviour = dock;
    }
    /// <summary>
    /// Changes the relative position of the object.
    /// </summary>
    /// <param name="position">The position that determines the change</param>
    public void ChangeRelativPosition(Vector3 position)
    {
        // Moves the parent so that this object lands on position while keeping its offset from the
        // parent. If the parent is at (5,0) and this object is at (4,0), moving to (10,0) puts the
        // parent at (11,0).
        var dif = ParentTransform.position - gameObject.transform.position;
        ParentTransform.position = position + dif;
    }
    #endregion

    #region Action Overrides

    /// <summary>
    /// Moves the partner's parent so that the partner sits at this object's position.
    /// </summary>
    protected override bool Execute()
    {
        if (DockedBehaviour != null)
        {
            DockedBehaviour.ChangeRelativPosition(gameObject.transform.position);
        }

        return true;
    }
    #endregion

    #region Properties

    public DockPoint OpposingDockPoint
    {
        get
        {
            switch (DockSide)
            {
                case DockPoint.Down:
                    return DockPoint.Up;

                case DockPoint.Up:
                    return DockPoint.Down;

                case DockPoint.Left:
                    return DockPoint.Right;

                case DockPoint.Right:
                    return DockPoint.Left;

                default:
                    // Only reached for DockPoint values that are not handled above.
                    throw new ArgumentException(DockSide + " is not supported");

            }
        }
    }

    #endregion
}
