/*
 * Records TransformToMove's position every frame, keyed by Time.time. On Execute it moves the
 * object back to the recorded position nearest PositionSecondsBefore seconds ago, then clears the
 * history, so the next rewind can only reach positions recorded after this jump.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class JumpToPositionBefore : ActionBase
{
    public float PositionSecondsBefore;
    public float MaxTimeDifferenceInSeconds;
    public Transform TransformToMove;
    /// <summary>
    /// Gains one entry per frame and is emptied only by a successful Execute.
    /// </summary>
    Dictionary<float, Vector3> timePositionRelation = new Dictionary<float, Vector3>();
    private void AddCurrentPosition()
    {
        if (timePositionRelation.ContainsKey(Time.time))
            return;
        timePositionRelation.Add(Time.time, TransformToMove.position);
    }

    public void Update()
    {
        AddCurrentPosition();
    }

    protected override bool Execute()
    {
        var timePointToJumpTo = Time.time - PositionSecondsBefore;
        if(!timePositionRelation.Any())
        {
            return false;
        }
        // Example: at time 10 with PositionSecondsBefore 2, the target is 8; samples at 7.98 and
        // 8.01 give 8.01, which is accepted when MaxTimeDifferenceInSeconds is at least 0.01.
        var timeClosestToPointToJumpTo = timePositionRelation.Keys.OrderBy(x => Math.Abs(x - timePointToJumpTo)).FirstOrDefault();
        if (Math.Abs(timePointToJumpTo - timeClosestToPointToJumpTo) > MaxTimeDifferenceInSeconds)
            return false;
        TransformToMove.position = timePositionRelation[timeClosestToPointToJumpTo];
        timePositionRelation.Clear();
        return true;
    }
}
