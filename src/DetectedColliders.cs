using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Keeps the colliders that are currently inside this object's trigger.
/// </summary>
public class DetectedColliders : MonoBehaviour
{
    public List<Collider2D> Colliders = new List<Collider2D>();

    public void OnTriggerEnter2D(Collider2D other)
    {
        if (!this.Colliders.Contains(other))
        {
            this.Colliders.Add(other);
        }
    }

    public void OnTriggerExit2D(Collider2D other)
    {
        this.Colliders.Remove(other);
    }
}
