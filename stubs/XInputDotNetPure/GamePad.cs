// Stand-in for the gamepad library XInputDotNetPure: records the vibration asked of each pad (no device).
using System.Collections.Generic;

namespace XInputDotNetPure
{
    /// <summary>One of the four gamepad slots.</summary>
    public enum PlayerIndex
    {
        One,
        Two,
        Three,
        Four
    }

    /// <summary>The gamepads.</summary>
    public static class GamePad
    {
        /// <summary>The last motor speeds (0..1) set on each pad.</summary>
        public static readonly Dictionary<PlayerIndex, (float Left, float Right)> Vibration = new Dictionary<PlayerIndex, (float Left, float Right)>();

        /// <summary>Sets the speeds of a pad's left and right motor.</summary>
        public static void SetVibration(PlayerIndex playerIndex, float leftMotor, float rightMotor)
        {
            Vibration[playerIndex] = (leftMotor, rightMotor);
        }
    }
}
