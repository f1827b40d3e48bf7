using UnityEngine;

/// <summary>Check the collisions between all colliders.
/// Can be used to debug if a level has all colliders connected.</summary>
public class CheckCollisions : ActionBase
{
    #region Action Overrides

    /// <summary>
    /// Each unordered pair is checked twice, and each collider is also compared with itself, which
    /// logs "Duplicate" once per collider. The test uses bounding boxes only, so it can report
    /// overlap where the shapes themselves do not touch.
    /// </summary>
    protected override bool Execute()
    {
        var colliders = GameObject.FindObjectsOfType<Collider2D>();
        foreach (var colliderA in colliders)
        {
            foreach (var colliderB in colliders)
            {
                if (colliderA != colliderB)
                {
                    if (colliderA.bounds.Intersects(colliderB.bounds))
                    {
                        Debug.Log("Found bug");
                    }
                }
                else
                {
                    Debug.Log("Duplicate");
                }
            }
        }

        return true;
    }
    #endregion
}
