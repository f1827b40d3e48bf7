// Stand-in for the Steam wrapper's global SteamManager helper: says whether Steam is running (only when the host starts it).
/// <summary>Whether the Steam client is up. It is not, unless a host sets <see cref="Initialized"/>.</summary>
public static class SteamManager
{
    /// <summary>True once the host has started Steam; off by default.</summary>
    public static bool Initialized { get; set; }
}
