using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Tells whether the player uses keyboard and mouse or a controller, from the input of each
/// frame: keys, mouse buttons and mouse movement mean keyboard; joystick buttons, or a stick of
/// the scene's Axis components moved while no key is held, mean controller. It lives across
/// scenes and is created at the first read of Instance.
/// </summary>
public class ControlScheme : MonoBehaviour
{
    private static readonly KeyCode[] KeyboardAndMouseKeys = ((KeyCode[])Enum.GetValues(typeof(KeyCode))).Where(x => x != KeyCode.None && x < KeyCode.JoystickButton0).ToArray();
    private static readonly KeyCode[] JoystickButtons = ((KeyCode[])Enum.GetValues(typeof(KeyCode))).Where(x => x >= KeyCode.JoystickButton0).ToArray();

    /// <summary>
    /// Axis values below this count as a stick at rest.
    /// </summary>
    private const float StickDeadZone = 0.1f;

    private static ControlScheme instance;

    private Vector3 lastMousePosition;
    private bool stickMovedBefore;

    public static ControlScheme Instance
    {
        get
        {
            if (instance == null)
            {
                var host = new GameObject("ControlScheme");
                DontDestroyOnLoad(host);
                instance = host.AddComponent<ControlScheme>();
            }

            return instance;
        }
    }

    /// <summary>
    /// The device in use; keyboard until a controller is used.
    /// </summary>
    public ControlOption ControlOption { get; private set; }

    /// <summary>
    /// Raised with the new option when the player switches device.
    /// </summary>
    public event Action<ControlOption> ControlChanged;

    /// <summary>
    /// Raised on each frame a key or button goes down or a stick leaves its rest.
    /// </summary>
    public event Action AnyInput;

    public void Awake()
    {
        if (instance == null)
        {
            instance = this;
        }

        this.lastMousePosition = Input.mousePosition;
    }

    public void Update()
    {
        var mouseMoved = Input.mousePosition != this.lastMousePosition;
        this.lastMousePosition = Input.mousePosition;
        var keyboardUsed = mouseMoved || KeyboardAndMouseKeys.Any(Input.GetKey);
        var stickMoved = FindObjectsOfType<Axis>().Any(x => Mathf.Abs(x.XAxis) >= StickDeadZone || Mathf.Abs(x.YAxis) >= StickDeadZone);
        var controllerUsed = JoystickButtons.Any(Input.GetKey) || (stickMoved && !keyboardUsed);

        if (keyboardUsed)
        {
            this.SetControlOption(ControlOption.Keyboard);
        }
        else if (controllerUsed)
        {
            this.SetControlOption(ControlOption.Controller);
        }

        var anyInput = Input.anyKeyDown || (stickMoved && !this.stickMovedBefore);
        this.stickMovedBefore = stickMoved;
        if (anyInput && this.AnyInput != null)
        {
            this.AnyInput();
        }
    }

    private void SetControlOption(ControlOption controlOption)
    {
        if (this.ControlOption == controlOption)
        {
            return;
        }

        this.ControlOption = controlOption;
        var controlChanged = this.ControlChanged;
        if (controlChanged != null)
        {
            controlChanged(controlOption);
        }
    }
}
