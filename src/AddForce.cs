/*
 * Applies a fixed force to a rigidbody, in its local space when RelativeForce is set and in world
 * space otherwise.
 */
using GameLibrary;
using UnityEngine;

public class AddForce : ActionBase
{
    public ForceMode2D ForceMode2D;
    public Vector2 Force;

    public Rigidbody2D Rigidbody2D;

    public bool RelativeForce;

    public void Reset()
    {
        // The editor's Reset pre-fills the body from this object.
        Rigidbody2D = GetComponent<Rigidbody2D>();    
    }

    protected override bool Execute()
    {
        if(RelativeForce)
        {
            Rigidbody2D.AddRelativeForce(Force, ForceMode2D);
        }
        else
        {
            Rigidbody2D.AddForce(Force, ForceMode2D);
        }
        return true;
    }
}
