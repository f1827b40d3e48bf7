/*
 * Runs the actions in response to a Unity input button. The button can be chosen either through
 * the GameButtons enum or by a raw ButtonName. InputMethod selects whether the trigger reacts
 * while the button is held, on the frame it goes down, or on the frame it comes up.
 */
using System.Collections.Generic;
using UnityEngine;

public enum GameButtons
{
    Nothing,
    Dash,
    Second
}

public class ButtonInputTriggerBase : TriggerBase {
    #region Setup

    public InputMethod InputMethod;
    public GameButtons ButtonToUse;
    public string ButtonName;

    /// <summary>
    /// Maps the enum to Unity Input Manager button names. GameButtons.Nothing has no entry, so it
    /// must never be looked up here.
    /// </summary>
    public static Dictionary<GameButtons, string> ButtonsToButtonName = new Dictionary<GameButtons, string>() { { GameButtons.Dash, "Fire1" }, {GameButtons.Second, "Fire3" } };

    void Start()
    {
        // With Nothing selected, ButtonName keeps its inspector value. Otherwise the mapped name
        // overwrites it, e.g. Dash becomes "Fire1".
        if (ButtonToUse != GameButtons.Nothing)
        {
            ButtonName = ButtonsToButtonName [ButtonToUse];
        }
    }

    public void Update()
    {
        switch (InputMethod)
        {
        // GetButton is true on every frame the button is held, so the actions repeat each frame.
        case InputMethod.ButtonPress:
            if (Input.GetButton(ButtonName))
            {
                ExecuteActions();
            }
            break;
        // GetButtonDown and GetButtonUp are true only on the single frame of the press or release.
        case InputMethod.ButtonDown:
                if (Input.GetButtonDown(ButtonName))
                {
                    ExecuteActions();
                }
            break;
        case InputMethod.ButtonUp:
                if (Input.GetButtonUp(ButtonName))
                {
                    ExecuteActions();
                }
            break;
        }
    }

    #endregion
}
