/*
 * Adds a rails target to the ProCamera2DRails component found on the ProCamera2D instance's
 * object.
 */
using GameLibrary;
using UnityEngine;
using Com.LuisPedroFonseca.ProCamera2D;

public class CameraAddRailsTarget : ActionBase
{
    public Transform RailsTarget;

    protected override bool Execute()
    {
        ProCamera2D.Instance.GetComponent<ProCamera2DRails>().AddRailsTarget(RailsTarget);
        return true;
    }
}
