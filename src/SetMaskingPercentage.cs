/*
 * Drives a ParticleMaskingPercentage value toward a target, either by flipping between the target
 * and a fallback or by stepping toward it over time. In stepping mode, Execute records the current
 * value and starts InvokeRepeating on Lerp; each call advances one step, and CancelLerps ends the
 * repetition after the last one. Executing during a run cancels it first, optionally snapping to
 * the fallback.
 */
using ParticlePlayground;
using UnityEngine;
public class SetMaskingPercentage : ActionBase
{
    public ParticleMaskingPercentage MaskingPercentage;
    public float TotalTime;
    public float NumberOfTimesToLerp;
    private float startingPercantage;
    private float numberOfTimesLerped;
    [Range(0.0f, 100.0f)]
    public float TargetPercantage;
    public bool SetFallbacks;
    public float MaskingPercentageFallbackValue;
    private bool currentlyLerping;
    public bool AlternateBetweenFallbackAndValue;
    protected override bool Execute()
    {
        if (this.AlternateBetweenFallbackAndValue)
        {
            // Toggle mode: a value already at the target, within float tolerance, goes to the
            // fallback and anything else goes to the target, so repeated calls alternate.
            if (Mathf.Approximately(this.MaskingPercentage.maskingPercentage, this.TargetPercantage))
            {
                this.MaskingPercentage.maskingPercentage = this.MaskingPercentageFallbackValue;
            }
            else
            {
                this.MaskingPercentage.maskingPercentage = this.TargetPercantage;
            }

            return true;
        }

        if (this.currentlyLerping)
        {
            // Passing true lets SetFallbacks apply the fallback before the new run reads its
            // starting value.
            this.CancelLerps(true);
        }
        this.currentlyLerping = true;
        this.startingPercantage = this.MaskingPercentage.maskingPercentage;
        this.numberOfTimesLerped = 0;
        // Example: TotalTime 1 and NumberOfTimesToLerp 10 give a step every 0.1 seconds, with the
        // first step immediate.
        this.InvokeRepeating("Lerp", 0, this.TotalTime / this.NumberOfTimesToLerp);
        return true;
    }

    public void Lerp()
    {
        this.numberOfTimesLerped++;
        // The fraction grows by 1/NumberOfTimesToLerp per call, so going from 20 to 80 in 4 steps
        // gives 35, 50, 65 and 80.
        this.MaskingPercentage.maskingPercentage = Mathf.Lerp(this.startingPercantage, this.TargetPercantage, this.numberOfTimesLerped / this.NumberOfTimesToLerp);
        if (this.numberOfTimesLerped >= this.NumberOfTimesToLerp)
        {
            // Passing false keeps a finished run from overwriting the target it reached with the
            // fallback.
            this.CancelLerps(false);
        }
    }

    public void CancelLerps(bool setPercantage)
    {
        this.currentlyLerping = false;
        this.CancelInvoke("Lerp");
        if (this.SetFallbacks && setPercantage)
        {
            this.MaskingPercentage.maskingPercentage = this.MaskingPercentageFallbackValue;
        }
    }
}
