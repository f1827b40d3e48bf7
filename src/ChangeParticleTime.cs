using System.Collections.Generic;
using System.Linq;
using ParticlePlayground;
using UnityEngine;

/// <summary>Changes the time of particles. Good for visual effects or exc.
/// Can be used in iterations to create some time over time things.</summary>
public class ChangeParticleTime : ActionBase
{
    #region Fields

    /// <summary>
    /// The particle systems to slow down.
    /// </summary>
    private PlaygroundParticlesC[] particlesToSlowDown;
    /// <summary>
    /// Should the time effect be reseted.
    /// </summary>
    public bool ResetAfterFinished;
    /// <summary>
    /// The time to wait until to reset.
    /// </summary>
    public float TimeToWaitTilLReset;
    /// <summary>
    /// Flag to indicate whether the reset should be done in steps backwards.
    /// </summary>
    public bool DoStepsBackwards;
    /// <summary>
    /// Value that is changed per call. 
    /// </summary>
    public float ValueToChange;
    /// <summary>
    /// Times that this should be changed.
    /// </summary>
    public float TimesToChange;
    /// <summary>
    /// Time between call to call.
    /// </summary>
    public float TimeBetweenSteps;
    /// <summary>
    /// This is true while the effect is being stepped back toward the starting timescales.
    /// </summary>
    private bool doBackwards;
    public List<PlaygroundParticlesC> excludedSystems;
    /// <summary>
    /// The playground to start time scale
    /// </summary>
    private Dictionary<PlaygroundParticlesC, float> playGroundStartTimeScaleRelation = new Dictionary<PlaygroundParticlesC, float>();
    /// <summary>
    /// The current call.
    /// </summary>
    private int currentCall = -1;

    #endregion

    #region Action Overrides

    /// <summary>
    /// currentCall is -1 only when idle, so calling Execute again mid-run returns false.
    /// </summary>
    protected override bool Execute()
    {
        if (currentCall != -1)
        {
            return false;
        }
        doBackwards = false;
        currentCall++;
        particlesToSlowDown = GameObject.FindObjectsOfType<PlaygroundParticlesC>().Where(x => !excludedSystems.Contains(x)).ToArray();
        if (ResetAfterFinished)
        {
            playGroundStartTimeScaleRelation.Clear();
            foreach (var particle in particlesToSlowDown)
            {
                // Starting timescales are saved only when a reset will be needed later.
                playGroundStartTimeScaleRelation.Add(particle, particle.particleTimescale);
            }
        }
        InvokeRepeating("ChangeOverTime", 0, TimeBetweenSteps);//Make sure that the time between steps is the given value.
        return true;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// Each call shifts every system's timescale by ValueToChange. With TimesToChange 5 and
    /// ValueToChange -0.1, the timescale drops by 0.5 in total. After that it waits
    /// TimeToWaitTilLReset, then either steps back by the same count or restores the saved values
    /// at once.
    /// </summary>
    public void ChangeOverTime()
    {
        currentCall++;
        foreach (var particle in particlesToSlowDown)
        {
            if (doBackwards)
            {
                particle.particleTimescale -= ValueToChange;
            }
            else
            {
                particle.particleTimescale += ValueToChange;
            }
        }
        if (currentCall >= TimesToChange)
        {
            CancelInvoke("ChangeOverTime");
            if (ResetAfterFinished)
            {
                if (doBackwards)
                {
                    // The backward pass has finished, so the action goes idle again.
                    currentCall = -1;
                    return;
                }
                if (DoStepsBackwards)
                {
                    // Set to 0 instead of -1, so the backward pass gets the same number of steps
                    // as the forward pass.
                    currentCall = 0;
                    doBackwards = true;
                    InvokeRepeating("ChangeOverTime", TimeToWaitTilLReset, TimeBetweenSteps); //Make sure that the time between steps is the given value.
                }
                else
                {
                    Invoke("ResetTimes", TimeToWaitTilLReset);
                }
            }
            else
            {
                currentCall = -1;
            }
        }
    }

    public void ResetTimes()
    {
        // This uses the systems captured at Execute; a system destroyed since then fails here.
        foreach (var particle in particlesToSlowDown)
        {
            particle.particleTimescale = playGroundStartTimeScaleRelation[particle];
        }
        currentCall = -1;
    }

    #endregion
}
