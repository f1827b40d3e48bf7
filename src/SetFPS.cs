/*
 * Caps the frame rate at FPS; vSync is switched off first because targetFrameRate is ignored while
 * vSyncCount is nonzero.
 */
using UnityEngine;

public class SetFPS : ActionBase
{
    public int FPS;

    protected override bool Execute()
    {
        QualitySettings.vSyncCount = 0;
        Application.targetFrameRate = this.FPS;
        return true;
    }
}
