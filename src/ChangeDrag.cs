/*
 * Sets a Rigidbody2D's drag to NewDrag on Execute and restores the drag captured in Awake on Stop.
 * Each returns false when the drag already matches, using Mathf.Approximately to allow for float
 * error.
 */
using UnityEngine;

public class ChangeDrag : ActionBase
{
    public Rigidbody2D Rigidbody2D;
    public float NewDrag;
    private float startingDrag;

    public void Awake()
    {
        this.startingDrag = this.Rigidbody2D.drag;
    }

    protected override bool Execute()
    {
        if(Mathf.Approximately(NewDrag, Rigidbody2D.drag))
        {
            return false;
        }
        Rigidbody2D.drag = NewDrag;
        return true;
    }

    protected override bool Stop()
    {
        if (Mathf.Approximately(startingDrag, Rigidbody2D.drag))
        {
            return false;
        }
        Rigidbody2D.drag = startingDrag;
        return true;
    }
}
