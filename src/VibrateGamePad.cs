using UnityEngine;
using XInputDotNetPure;

public class VibrateGamePad : ActionBase
{
    #region SettingsProperties

    public float LeftAmount = 0.5f;
    public float RightAmount = 0.5f;
    public PlayerIndex PlayerIndex;
    /// <summary>
    /// DelayStart of 0 or less vibrates at once; AbortAfter of 0 or less vibrates until stopped.
    /// </summary>
    public float AbortAfter = -1f;
    public float DelayStart = -1f;
    public int Importance = 0;
    private bool vibrate = false;

    #endregion SettingsProperties

    #region Methods

    #region ActionBase Methods

    protected override bool Execute()
    {
        if (DelayStart <= 0f)
        {
            Vibrate();
        } else
        {
            Invoke("Vibrate", DelayStart);
        }
        return true;
    }

    void Vibrate()
    {
        vibrate = true;
        // Called directly so vibration starts this frame rather than the next.
        Update();
        if (AbortAfter > 0f)
        {
            Invoke("Stop", AbortAfter);
        }
    }

	public void Update()
	{
		// The vibration is re-sent every frame while the flag is set.
		if (vibrate && XinputGamePadExtension.Instance != null)
		{
			XinputGamePadExtension.Instance.SetVibration(PlayerIndex, LeftAmount, RightAmount, Importance);
		}
	}

    /// <summary>
    /// Clears the flag, so Update stops re-sending the vibration, and stops the pad at this importance.
    /// </summary>
    protected override bool Stop()
    {
        vibrate = false;
        XinputGamePadExtension.Instance.SetVibration(PlayerIndex, 0f, 0f, Importance);
        return true;
    }
    #endregion
    #endregion Methods

}
