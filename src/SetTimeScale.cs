/*
 * Changes Time.timeScale on Execute and restores it on Stop. Execute uses either a preset from
 * GlobalTimeToSet or the TimeScale field. Stop goes back to 1 when UseGlobalStartingTime is set,
 * and otherwise to the value captured in Awake. With AlternateStartStop, doNormalExecute flips
 * after each call, so successive Executes alternate between applying and restoring.
 */
using UnityEngine;

public class SetTimeScale : ActionBase
{
    private const float GlobalStartTimeScale = 1;
    private const float DashSlowDownTime = 0.45f;

    public float TimeScale;
    public float StartingTimeScale = -1;
    private float timeScaleToRestore;
    public bool AlternateStartStop;
    public bool UseGlobalStartingTime;
    public GlobalTimes GlobalTimeToSet;

    private bool doNormalExecute = true;

    public float TimeScaleToRestore
    {
        get { return this.timeScaleToRestore; }
        set { this.timeScaleToRestore = value; }
    }

    public void Awake()
    {
        // -1 means unset; any value above -1, including 0, becomes the restore value instead of
        // the scale current at Awake.
        if (StartingTimeScale > -1)
        {
            this.TimeScaleToRestore = this.StartingTimeScale;
        }
        else
        {
            this.TimeScaleToRestore = Time.timeScale;
        }
    }

    protected override bool Stop()
    {
        if (this.UseGlobalStartingTime)
        {
            Time.timeScale = GlobalStartTimeScale;
        }
        else
        {
            Time.timeScale = this.TimeScaleToRestore;
        }

        this.doNormalExecute = true;
        return true;
    }

    protected override bool Execute()
    {
        // Example with AlternateStartStop: the first Execute sets the scale and clears
        // doNormalExecute, the second calls Stop, which sets the flag back to true, so the third
        // applies the scale again.
        if (this.AlternateStartStop && !this.doNormalExecute)
        {
            return this.Stop();
        }

        switch (this.GlobalTimeToSet)
        {
            case GlobalTimes.DashTime:
                Time.timeScale = DashSlowDownTime;
                break;
            case GlobalTimes.StartTime:
                Time.timeScale = GlobalStartTimeScale;
                break;
            // NotSet and any unlisted value fall back to the TimeScale field.
            case GlobalTimes.NotSet:
            default:
                Time.timeScale = this.TimeScale;
                break;

        }
        this.doNormalExecute = false;
        return true;
    }

    public enum GlobalTimes
    {
        NotSet,
        StartTime,
        DashTime,
    }
}
