using UnityEngine;

/// <summary>
/// Changes the pitch of audio clips.
/// </summary>
public class ChangePitch : ActionBase
{
    #region Fields

    /// <summary>
    /// Audio source to change the pitch of.
    /// </summary>
    public AudioSource AudioSource;
    /// <summary>
    /// When executing then the this is the goal pitch.
    /// </summary>
    public float MaxPitch;
    /// <summary>
    /// The pitch that is currently changed towards.
    /// </summary>
    private float currentPitchGoal;
    /// <summary>
    /// When stopping then this is the goal pitch.
    /// </summary>
    public float MinPitch;
    /// <summary>
    /// Delta to increase or decrease. Should be smaller than 1.
    /// </summary>
    public float DeltaPitch;
    /// <summary>
    /// True if the pitch is currently not equal to the goal
    /// </summary>
    private bool changing;

    #endregion

    #region Action Overrides

    /// <summary>
    /// Execute drives the pitch toward MaxPitch and Stop drives it toward MinPitch, one step per
    /// physics tick.
    /// </summary>
    protected override bool Execute()
    {
        changing = true;
        currentPitchGoal = MaxPitch;
        return true;
    }

    #endregion

    #region Unity Methods

    public void FixedUpdate()
    {
        if (changing)
        {
            if (Mathf.Approximately(AudioSource.pitch, currentPitchGoal))
            {
                changing = false;
                return;
            }

            var operation = 1f;
            // The sign of DeltaPitch is folded into the direction. Either way, each step moves the
            // pitch toward the goal.
            if (DeltaPitch > 0)
            {
                if (AudioSource.pitch > currentPitchGoal)
                {
                    operation = -1f;
                }
            }
            else
            {
                if (AudioSource.pitch < currentPitchGoal)
                {
                    operation = -1f;
                }
            }
            var changedPitch = AudioSource.pitch + DeltaPitch * operation;
            // When the next step would land within one delta of the goal, the pitch snaps to the
            // goal. For example, with goal 2, pitch 1.95 and delta 0.1, it snaps to 2. The test
            // compares absolute values, so goals of opposite sign behave differently.
            if (Mathf.Abs(DeltaPitch) > Mathf.Abs(Mathf.Abs(currentPitchGoal) - Mathf.Abs(changedPitch)))
            {
                changedPitch = currentPitchGoal;
                changing = false;
            }
            AudioSource.pitch = changedPitch;


        }
    }

    protected override bool Stop()
    {
        changing = true;
        currentPitchGoal = MinPitch;
        return true;
    }

    #endregion
}
