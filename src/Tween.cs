using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object toward the next position of PathInformation at Speed units per second while
/// IsRunning; it stops by itself when it gets there, so each start goes one target further.
/// </summary>
public class Tween : MonoBehaviour
{
    public List<TweenPath> PathInformation = new List<TweenPath>();

    public float Speed;

    private int currentTarget;

    /// <summary>
    /// Setting it true starts toward the next target of the path; false stops it.
    /// </summary>
    public bool IsRunning { get; set; }

    public void Update()
    {
        if (!this.IsRunning)
        {
            return;
        }

        if (this.currentTarget >= this.PathInformation.Count)
        {
            this.IsRunning = false;
            return;
        }

        var target = this.PathInformation[this.currentTarget].TargetPosition;
        var step = this.Speed * Time.deltaTime;
        var distance = Vector3.Distance(this.transform.position, target.position);
        if (step < distance)
        {
            this.transform.position = Vector3.Lerp(this.transform.position, target.position, step / distance);
            return;
        }

        this.transform.position = target.position;
        this.currentTarget++;
        this.IsRunning = false;
    }
}
