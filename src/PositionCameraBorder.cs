/*
 * Moves this object to a point near the left or right screen edge at the bottom, converted to
 * world space, plus configurable offsets.
 */
using UnityEngine;
using Assets.Scripts;

public class PositionCameraBorder : ActionBase
{
    public bool PlaceLeft;

    public float YOffset;

    public float XOffset;
	protected override bool Execute()
	{
        // The point is ten pixels in from the chosen edge. On a 1920-pixel-wide screen, right
        // placement uses x = 1910.
        int xPosition = 10;
        if(!PlaceLeft)
        {
            xPosition = Screen.width - 10;
        }

        var bottomRight = Camera.main.ScreenToWorldPoint(new Vector3(xPosition, 0, 0));
        // The object's own z is kept, so only its position in the screen plane changes.
        transform.position = new Vector3(bottomRight.x + XOffset, bottomRight.y + YOffset, transform.position.z);

        return true;
    }
}
