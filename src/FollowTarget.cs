using UnityEngine;

/// <summary>
/// Keeps this object on the position of Target every frame.
/// </summary>
public class FollowTarget : MonoBehaviour
{
    public Transform Target;

    public void Update()
    {
        if (this.Target != null)
        {
            this.transform.position = this.Target.position;
        }
    }
}
