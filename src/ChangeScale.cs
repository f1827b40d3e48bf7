using UnityEngine;

/// <summary>Changes scale over time with repitition. Every action execution will cancel previous.</summary>
public class ChangeScale : ActionBase
{
    #region Fields

    /// <summary>
    /// The transform to change the scale of
    /// </summary>
    public Transform TransformToChange;
    /// <summary>
    /// The delta time to wait between every scale update step.
    /// </summary>
    [Range(0.01f, 2f)]
    public float RepititionDeltaTime;
    /// <summary>
    /// The scale to end at.
    /// </summary>
    public Vector3 TargetScale;
    /// <summary>
    /// Percentage between the lerp.
    /// </summary>
    [Range(0.01f,1f)]
    public float DeltaRatio;

    /// <summary>
    /// The start scale to change from when executing
    /// </summary>
    private Vector3 startScale;
    /// <summary>
    /// The currentpercentage between the scale
    /// </summary>
    private float currentPercentage;

    #endregion

    #region Action Overrides

    /// <summary>
    /// Any scale run already in progress is cancelled, and the new run starts from the current
    /// scale, not from the original one.
    /// </summary>
    protected override bool Execute()
    {
        CancelInvoke("LerpScale");
        startScale = TransformToChange.localScale;
        currentPercentage = 0;
        InvokeRepeating("LerpScale", RepititionDeltaTime, RepititionDeltaTime);
        return true;
    }

    #endregion

    #region Public Methods

    /// <summary>
    /// After ceil(1 / DeltaRatio) steps the scale lands exactly on TargetScale. With 0.3, the
    /// percentages are 0.3, 0.6, 0.9 and then 1.
    /// </summary>
    public void LerpScale()
    {
        currentPercentage += DeltaRatio;
        if (currentPercentage >= 1)
        {
            CancelInvoke("LerpScale");
            currentPercentage = 1f;
        }

        TransformToChange.localScale = Vector3.Lerp(startScale, TargetScale, currentPercentage);
    }

    protected override bool Stop()
    {
        CancelInvoke("LerpScale");
        return true;
    }

    #endregion
}
