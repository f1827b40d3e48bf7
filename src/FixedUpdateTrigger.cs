/// <summary>
/// Runs the actions on every physics step, subject to the base Conditions.
/// </summary>
public class FixedUpdateTrigger : TriggerBase {
    #region Setup

    private void FixedUpdate()
    {
        ExecuteActions();
    }

    #endregion
}
