using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Moves its object along PathInformation at Speed units per second: each run flies to the next
/// target and stops there (a level button flies into its slot, and on the next run back out).
/// </summary>
public class Tween : MonoBehaviour
{
    public List<TweenPath> PathInformation = new List<TweenPath>();

    public float Speed;

    private int currentTarget;

    /// <summary>
    /// Set to start the run to the next target; cleared on arrival.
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

        var target = this.PathInformation[this.currentTarget].TargetPosition.position;
        var distance = Vector3.Distance(this.transform.position, target);
        var step = this.Speed * Time.deltaTime;
        this.transform.position = step < distance ? Vector3.Lerp(this.transform.position, target, step / distance) : target;
        if (step >= distance)
        {
            this.currentTarget++;
            this.IsRunning = false;
        }
    }
}
