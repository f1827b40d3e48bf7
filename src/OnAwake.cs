/// <summary>
/// Runs the actions once in Awake, subject to the base Conditions.
/// </summary>
public class OnAwake : TriggerBase {
    #region Setup

    public void Awake()
    {
        ExecuteActions();
    }

    #endregion
}
