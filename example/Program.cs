using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The start: does the Unity host's part. It builds the wisp as a level scene would, holds the stick to the
/// right and runs frames, printing where the wisp flies.
/// </summary>
public static class Program
{
    public static void Main(string[] args)
    {
        EngineHost.Reset();

        var wisp = new GameObject("Wisp");
        wisp.SetActive(false);
        wisp.tag = "Player";
        var body = wisp.AddComponent<Rigidbody2D>();
        body.gravityScale = 0;
        var axis = wisp.AddComponent<Axis>();
        axis.XAxisName = "Horizontal";
        axis.YAxisName = "Vertical";
        var boost = wisp.AddComponent<Boost>();
        boost.Rigidbody2D = body;
        boost.Axis = axis;
        boost.ForceMultiplicator = 10;
        boost.MaxDrag = 1;
        boost.DragSpeedCurve = AnimationCurve.Linear(0, 0, 1, 1);
        var stick = wisp.AddComponent<AxisTrigger>();
        stick.IsTriggerEnabled = true;
        stick.ActionsToExecute = new List<ActionBase> { boost };
        wisp.SetActive(true);

        Input.SetAxis("Horizontal", 1);
        for (int second = 1; second <= 3; second++)
        {
            for (int frame = 0; frame < 60; frame += 15)
            {
                EngineHost.Step(15);
                Console.WriteLine("t={0:0.00}s  wisp at ({1:0.00}, {2:0.00})  speed {3:0.00}", Time.time, wisp.transform.position.x, wisp.transform.position.y, body.velocity.magnitude);
            }
        }
    }
}
