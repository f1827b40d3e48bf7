/// <summary>
/// When a button trigger fires.
/// </summary>
public enum InputMethod
{
    /// <summary>
    /// Every frame the button is held.
    /// </summary>
    ButtonPress,

    /// <summary>
    /// On the frame the button goes down.
    /// </summary>
    ButtonDown,

    /// <summary>
    /// On the frame the button is released.
    /// </summary>
    ButtonUp
}
