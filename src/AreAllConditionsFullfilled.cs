/// <summary>
/// Polls every frame and runs the actions the first time all base Conditions pass, then never again
/// for this component's lifetime.
/// </summary>
public class AreAllConditionsFullfilled : TriggerBase {
    #region Setup

    private bool executed;

    public void Update()
    {
        if (!executed && CheckConditions())
        {
            executed = true;
            ExecuteActions();
        }
    }

    #endregion
}
