/*
 * Moves TransformToMove by a fraction of how far the watched transform moved since the last
 * execution. MovementFactor lies in [-1, 0], so the layer moves against the watched object: +4 on
 * x with factor -0.25 moves it -1.
 */
using System;
using UnityEngine;

public class ParalaxScrolling : ActionBase
{
    public Transform TransformToWatch;
    public Transform TransformToMove;

    public string TransformToWatchTag;

    [Range(-1, 0)]
    public float MovementFactor;

    private Vector3 lastPosition = Vector3.zero;
    public void Start()
    {
        if (!string.IsNullOrEmpty(this.TransformToWatchTag))
        {
            // A set tag replaces any TransformToWatch assigned in the inspector.
            this.TransformToWatch = GameObject.FindGameObjectWithTag(this.TransformToWatchTag).transform;
        }
        // This sets the baseline, so the first execution measures movement from Start onward.
        this.lastPosition = this.TransformToWatch.position;
    }

    protected override bool Execute()
    {
        var distance = this.TransformToWatch.position - this.lastPosition;
        this.TransformToMove.position += distance * this.MovementFactor;
        this.lastPosition = this.TransformToWatch.position;

        return true;
    }
}
