// Stand-in for the camera filter package's global CameraFilterPack_Color_Switching effect: holds its switch (no rendering).
using UnityEngine;

/// <summary>A camera effect that swaps the screen's colours while <see cref="ColorSwitchingOn"/> is set.</summary>
public class CameraFilterPack_Color_Switching : MonoBehaviour
{
    /// <summary>Whether the colour switching is shown, for every camera.</summary>
    public static bool ColorSwitchingOn;
}
