/*
 * Assigns the camera tagged MainCamera, which is what Camera.main looks up, to the canvas as its
 * world camera.
 */
using UnityEngine;

public class SetMainCameraOnCanvas : ActionBase
{
    public Canvas Canvas;
    protected override bool Execute()
    {
        this.Canvas.worldCamera = Camera.main;
        return true;
    }
}
