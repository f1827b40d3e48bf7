/*
 * Gives the Rigidbody2D one vertical impulse of JumpForceMultiplicator: downward when the stick's
 * Y axis is negative, upward otherwise, including when the stick is centred.
 */
using UnityEngine;

public class Jump : ActionBase
{
    public Rigidbody2D Rigidbody2D;
    public Axis Axis;
    public float JumpForceMultiplicator;

    protected override bool Execute()
    {

        var jumpDirection = new Vector2(0f, 1f);
        if (Axis.YAxis < 0)
        {
            jumpDirection = new Vector2(0f, -1f);
        }
        Rigidbody2D.AddForce(jumpDirection * JumpForceMultiplicator, ForceMode2D.Impulse);

        return true;
    }
}
