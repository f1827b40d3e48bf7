namespace UnityExtension.NetworkExtension
{
    /// <summary>
    /// Reads the current value of a synchronized property.
    /// </summary>
    public delegate object Getter();
}
