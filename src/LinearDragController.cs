using UnityEngine;

/// <summary>
/// For Platformer-Games, you need a reason to slow down the player after he starts walking
/// Your player won't move left or right if you don't paint a floor, so drag will reduce his acceleration over time
/// If the acceleration is faster that a certain threshold speed, the drag will basically increase,
/// so you can controll how fast the player can walk.
/// </summary>
public class LinearDragController : MonoBehaviour 
{
    public Rigidbody2D RigidBodyToControl;
    public AnimationCurve AnimationCurve;

    public float MinDrag;
    public float MaxDrag;

    public float StartSpeed;
    public float EndSpeed;
    

	// Use this for initialization
	void Start () 
    {
	    
	}
	
	// Update is called once per frame
	void Update () 
    {
        // Speed is moved into the range StartSpeed..EndSpeed and normalised to 0..1. Example:
        // Start 2, End 6, speed 4 gives 0.5; the curve value then blends MinDrag to MaxDrag.
        float currentSpeed = this.RigidBodyToControl.velocity.magnitude;
        currentSpeed -= this.StartSpeed;
        // EndSpeed must be greater than StartSpeed; when equal, the division below is 0/0 and
        // gives NaN.
        float canBeReachedSpeed = this.EndSpeed - this.StartSpeed;
        currentSpeed = Mathf.Clamp(currentSpeed, 0,canBeReachedSpeed);

        this.RigidBodyToControl.drag = Mathf.Lerp(this.MinDrag, this.MaxDrag, this.AnimationCurve.Evaluate(currentSpeed / canBeReachedSpeed));
	}
}
