/*
 * Fires this object's BulletPooler children either all at once or one after another, on a schedule
 * that can change with the execution count. Start sorts Patterns by OnExecutionCount and runs the
 * first Execute. Each Execute counts itself and adopts the last pattern whose threshold has been
 * reached, copying its Delay, Repeating and BothSides. A Delay of -1 fires every pooler
 * immediately; any other Delay drives ShootNext through InvokeRepeating, which works through a
 * copy of the pooler list and stops once a pass ends with nothing left to repeat.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Assets.Actions;
using UnityEngine;
/// <summary>
/// One step of the firing schedule; it takes effect once the execution count reaches
/// OnExecutionCount.
/// </summary>
[Serializable]
public class ShootAllPatternChanger
{
    public bool Repeating;
    public bool BothSides;
    public float Delay = -1;
    public int OnExecutionCount = 3;
}

public class ShootAll : ActionBase
{
    public bool Repeating;
    public bool BothSides;
    public float Delay = -1;
    List<BulletPooler> bulletPoolers = new List<BulletPooler>();
    private List<BulletPooler> currentBulletPoolers = new List<BulletPooler>();
    private int iterations;
    private bool running;
    public List<ShootAllPatternChanger> Patterns;
    private int executionCount;
    private ShootAllPatternChanger currentPattern;
    public void Start()
    {
        // Starting at -1 makes the Execute below count 0, so a pattern with OnExecutionCount 0
        // applies from the start.
        this.executionCount = -1;
        // The sort matters because Execute takes the last matching entry, which must be the one
        // with the highest threshold reached; with thresholds 0, 3 and 5, a count of 4 selects the
        // pattern at 3.
        this.Patterns =  this.Patterns.OrderBy(x => x.OnExecutionCount).ToList();
        this.iterations = 0;
        this.Execute();
    }

    protected override bool Execute()
    {
        this.executionCount++;
        var newPattern = this.Patterns.LastOrDefault(x => x.OnExecutionCount <= this.executionCount);
        if (newPattern != this.currentPattern)
        {
            // Pending shots are cancelled before the switch so the old Delay stops driving
            // ShootNext.
            CancelInvoke("ShootNext");
            currentPattern = newPattern;
            this.Delay = currentPattern.Delay;
            this.Repeating = currentPattern.Repeating;
            this.BothSides = currentPattern.BothSides;
        }

        if (Mathf.Approximately(-1, Delay))
        {
            // Immediate mode reads the children fresh on each Execute.
            foreach (var bulletPooler in this.gameObject.GetComponentsInChildren<BulletPooler>())
            {
                bulletPooler.ExecuteAction();
            }
        }
        else if (!this.running)
        {
            // First sequenced run: the pooler list is captured here, so children added later are
            // not used until the sequence stops and starts again.
            this.iterations = 0;
            this.bulletPoolers = this.gameObject.GetComponentsInChildren<BulletPooler>().ToList();
            this.currentBulletPoolers = this.bulletPoolers.ToList();
            this.CancelInvoke("ShootNext");
            this.InvokeRepeating("ShootNext", 0, this.Delay);
            this.running = true;
        }
        else
        {
            this.CancelInvoke("ShootNext");
            this.InvokeRepeating("ShootNext", 0, this.Delay);
            // Executing while a sequence runs restarts the timer and adds one more pass;
            // iterations counts how many extra refills ShootNext may make even when Repeating is
            // off.
            this.iterations++;
        }

        return true;
    }

    public void ShootNext()
    {
        if (!this.currentBulletPoolers.Any())
        {
            // Refills when repeating indefinitely or while extra passes remain; each refill takes
            // one from iterations, which is clamped at zero.
            if (this.Repeating || this.iterations > 0)
            {
                this.iterations = Math.Max(0, this.iterations - 1);
                this.currentBulletPoolers = this.bulletPoolers.ToList();
            }
            else
            {
                this.CancelInvoke("ShootNext");
                this.running = false;
                return;
            }

        }
        this.currentBulletPoolers[0].ExecuteAction();
        this.currentBulletPoolers.RemoveAt(0);

        if (this.currentBulletPoolers.Any() && this.BothSides)
        {
            // Example: with six poolers, five remain after the first fires, and index (5/2)+1 = 3
            // picks the pooler originally at position 4 to fire alongside it; with two left, index
            // 2 is clamped to 1.
            var index = (this.currentBulletPoolers.Count / 2) + 1;

            if (index >= this.currentBulletPoolers.Count)
            {
                index = this.currentBulletPoolers.Count - 1;
            }

            var secondBulletPooler = this.currentBulletPoolers[index];
            secondBulletPooler.ExecuteAction();
            this.currentBulletPoolers.Remove(secondBulletPooler);
        }
    }
}
