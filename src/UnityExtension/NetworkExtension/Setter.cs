namespace UnityExtension.NetworkExtension
{
    /// <summary>
    /// Writes a received value into a synchronized property.
    /// </summary>
    public delegate void Setter(object value);
}
