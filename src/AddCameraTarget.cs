/*
 * Adds a transform to the ProCamera2D targets on Execute and removes it on Stop.
 */
using GameLibrary;
using GameLibrary.WillGlowTheWisp;
using UnityEngine;
using System;
using Com.LuisPedroFonseca.ProCamera2D;

public class AddCameraTarget : ActionBase
{
    public Transform TargetForCamera;
    public string GameObjectTag;

    private Transform CameraTargetLazyLoaded
    {
        get
        {
            // The tag lookup runs only while no target is set; its result is stored in
            // TargetForCamera, so later calls, including Stop, reuse the same transform.
            if (TargetForCamera == null && !String.IsNullOrEmpty(GameObjectTag))
            {
                TargetForCamera = GameObject.FindGameObjectWithTag(GameObjectTag).transform;
            }

            return TargetForCamera;
        }
    }

    protected override bool Execute()
    {
        ProCamera2D.Instance.AddCameraTarget(CameraTargetLazyLoaded);
        return true;
    }

    protected override bool Stop()
    {
        ProCamera2D.Instance.RemoveCameraTarget(CameraTargetLazyLoaded);
        return true;
    }
}
