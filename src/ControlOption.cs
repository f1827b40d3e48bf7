/// <summary>
/// The kind of device the player is using.
/// </summary>
public enum ControlOption
{
    /// <summary>
    /// Keyboard and mouse.
    /// </summary>
    Keyboard,

    /// <summary>
    /// A gamepad.
    /// </summary>
    Controller
}
