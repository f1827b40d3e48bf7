using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object through the positions of PathInformation, one after the other, at Speed units
/// per second while IsRunning; it stops by itself at the last one.
/// </summary>
public class Tween : MonoBehaviour
{
    public List<TweenPath> PathInformation = new List<TweenPath>();

    public float Speed;

    private bool isRunning;

    private int currentTarget;

    /// <summary>
    /// Setting it starts the path over from its first target (true) or stops it (false).
    /// </summary>
    public bool IsRunning
    {
        get
        {
            return this.isRunning;
        }

        set
        {
            this.isRunning = value;
            this.currentTarget = 0;
        }
    }

    public void Update()
    {
        if (!this.isRunning)
        {
            return;
        }

        var step = this.Speed * Time.deltaTime;
        while (this.currentTarget < this.PathInformation.Count)
        {
            var target = this.PathInformation[this.currentTarget].TargetPosition;
            if (target == null)
            {
                this.currentTarget++;
                continue;
            }

            var distance = Vector3.Distance(this.transform.position, target.position);
            if (step < distance)
            {
                this.transform.position = Vector3.Lerp(this.transform.position, target.position, step / distance);
                return;
            }

            // Reached this target; what is left of the step goes toward the next one.
            this.transform.position = target.position;
            step -= distance;
            this.currentTarget++;
        }

        this.isRunning = false;
    }
}
