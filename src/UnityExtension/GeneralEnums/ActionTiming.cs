namespace UnityExtension.GeneralEnums
{
    /// <summary>
    /// The moment a component does its work.
    /// </summary>
    public enum ActionTiming
    {
        OnAwake,
        OnStart
    }
}
