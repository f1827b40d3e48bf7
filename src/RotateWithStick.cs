/*
 * Turns a transform about z toward one of three directions: a fixed angle, the mouse pointer, or a
 * stick direction. Each execution eases by a fraction of the remaining gap.
 */
using Assets.Scripts;
using UnityEngine;

public class RotateWithStick : ActionBase
{
    public Transform Transform;

    public Axis Axis;

    public bool OverwriteStick;

    public float Zrotation;
    
    public float LerpT = 0.1f;

    protected override bool Execute()
    {
        // A fixed angle overrides all input.
        if(OverwriteStick)
        {
            var rotation = Zrotation;
            Transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Transform.eulerAngles.z, rotation, LerpT));

            return true;
        }

        // In keyboard mode, the direction runs from the transform to the mouse in world space,
        // ignoring z.
        if(ControlScheme.Instance.ControlOption == ControlOption.Keyboard)
        {
            var worldPos = Camera.main.ScreenToWorldPoint(Input.mousePosition);
            Vector2 dir = (new Vector2(worldPos.x, worldPos.y) - (Vector2)Transform.position).normalized;
            // This uses the same angle convention as the stick. A target straight below is 0
            // degrees, and one to the right is 90.
            var rotation = Mathf.Rad2Deg * Mathf.Atan2(dir.x, -dir.y);
            Transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Transform.eulerAngles.z, rotation, LerpT));
            return true;
        }

        // A centred stick leaves the rotation as it is instead of snapping to angle 0.
        if (Mathf.Approximately(Axis.XAxis, 0f) && Mathf.Approximately(Axis.YAxis, 0f))
            return true;

        var angle = Mathf.Rad2Deg * Mathf.Atan2(Axis.XAxis, -Axis.YAxis);
        // LerpAngle takes the shorter way round. From 350 to 10 with LerpT 0.1, it moves to 352,
        // not 334.
        Transform.eulerAngles = new Vector3(0, 0, Mathf.LerpAngle(Transform.eulerAngles.z, angle, LerpT));
        return true;
    }
}
