using System.Collections.Generic;
using XInputDotNetPure;

/// <summary>
/// Sets gamepad vibration by importance: a request does not override a running vibration of
/// higher importance, and stopping (0/0) at the same or a higher importance frees the pad again.
/// </summary>
public class XinputGamePadExtension
{
    private static readonly XinputGamePadExtension instance = new XinputGamePadExtension();

    /// <summary>
    /// The importance of the vibration running on each pad; pads without an entry are still.
    /// </summary>
    private readonly Dictionary<PlayerIndex, int> runningImportance = new Dictionary<PlayerIndex, int>();

    public static XinputGamePadExtension Instance
    {
        get
        {
            return instance;
        }
    }

    public void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor, int importance = 0)
    {
        int running;
        if (this.runningImportance.TryGetValue(playerIndex, out running) && importance < running)
        {
            return;
        }

        GamePad.SetVibration(playerIndex, leftMotor, rightMotor);
        if (leftMotor == 0f && rightMotor == 0f)
        {
            this.runningImportance.Remove(playerIndex);
        }
        else
        {
            this.runningImportance[playerIndex] = importance;
        }
    }
}
