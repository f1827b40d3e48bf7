namespace UnityExtension.NetworkExtension
{
    /// <summary>
    /// Who controls a networked object; RPCExtended sends it as its int value. No caller names a
    /// member.
    /// </summary>
    public enum Owner
    {
    }
}
