/*
 * Points a DOTweenAnimation along one of six axes of a reference transform and restarts it.
 * Execute picks forward, right or up from RelativeTo, negating it for the opposite direction,
 * scales the result by Multipler and writes it as the animation's Vector3 end value before
 * RealRestart. Reset fills both references from components on the same object.
 */
using DG.Tweening;
using UnityEngine;

public class SetDoTweenRelativeDirection : ActionBase
{
    public Transform RelativeTo;
    public DG.Tweening.DOTweenAnimation Animation;

    public float Multipler = 1;
    public Direction Direction = Direction.Right;

    /// <summary>
    /// Unity calls Reset when the component is added or reset in the editor, so the defaults point
    /// at this object's own Transform and animation.
    /// </summary>
    public void Reset()
    {
        this.RelativeTo = GetComponent<Transform>();
        this.Animation = GetComponent<DOTweenAnimation>();
    }

    protected override bool Execute()
    {
        // Forward is the fallback for any enum value not matched below.
        var dir = this.RelativeTo.forward;

        switch (this.Direction)
        {
            case Direction.Backward:
                dir = this.RelativeTo.forward * -1;
                break;
            case Direction.Forward:
                dir = this.RelativeTo.forward;
                break;
            case Direction.Left:
                dir = this.RelativeTo.right * -1;
                break;
            case Direction.Right:
                dir = this.RelativeTo.right;
                break;
            case Direction.Up:
                dir = this.RelativeTo.up;
                break;
            case Direction.Down:
                dir = this.RelativeTo.up * -1;
                break;
        }

        // Example: Direction.Left with Multipler 3 gives -right * 3, a world-space vector three
        // units long, because the axis vectors have unit length.
        this.Animation.endValueV3 = dir * this.Multipler;
        this.Animation.RealRestart();
        return true;
    }
}
