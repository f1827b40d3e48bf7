// Stand-in for Unity's UnityEngine.UI: widgets hold their values; setting value/isOn/text raises onValueChanged as Unity
// does, and onClick.Invoke() is a click. Nothing is drawn.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine.Events;
using UnityEngine.EventSystems;

namespace UnityEngine.UI;

/// <summary>Base of drawn UI elements.</summary>
public class Graphic : UIBehaviour
{
    public Color color { get; set; } = Color.white;
}

/// <summary>A Graphic that a mask can clip.</summary>
public class MaskableGraphic : Graphic
{
}

/// <summary>A text label.</summary>
public class Text : MaskableGraphic
{
    public string text { get; set; } = string.Empty;
}

/// <summary>An image.</summary>
public class Image : MaskableGraphic
{
}

/// <summary>Explicit or automatic neighbours for keyboard/gamepad navigation.</summary>
public struct Navigation
{
    public enum Mode
    {
        None = 0,
        Horizontal = 1,
        Vertical = 2,
        Automatic = 3,
        Explicit = 4
    }

    public Mode mode { get; set; }
    public Selectable selectOnUp { get; set; }
    public Selectable selectOnDown { get; set; }
}

/// <summary>Base of the interactive widgets.</summary>
public class Selectable : UIBehaviour
{
    public bool interactable { get; set; } = true;
    public Navigation navigation { get; set; } = new Navigation { mode = Navigation.Mode.Automatic };

    /// <summary>Makes this the current EventSystem's selected object.</summary>
    public virtual void Select() => EventSystem.current?.SetSelectedGameObject(this.gameObject);
}

/// <summary>A button; onClick.Invoke() is a click.</summary>
public class Button : Selectable
{
    [Serializable]
    public class ButtonClickedEvent : UnityEvent
    {
    }

    public ButtonClickedEvent onClick { get; set; } = new ButtonClickedEvent();
}

/// <summary>An on/off switch.</summary>
public class Toggle : Selectable
{
    [Serializable]
    public class ToggleEvent : UnityEvent<bool>
    {
    }

    private bool on;

    public ToggleEvent onValueChanged { get; set; } = new ToggleEvent();

    public bool isOn
    {
        get { return this.on; }
        set
        {
            if (this.on == value)
                return;
            this.on = value;
            this.onValueChanged.Invoke(value);
        }
    }
}

/// <summary>A value between minValue and maxValue.</summary>
public class Slider : Selectable
{
    [Serializable]
    public class SliderEvent : UnityEvent<float>
    {
    }

    private float min;
    private float max = 1f;
    private float current;

    public SliderEvent onValueChanged { get; set; } = new SliderEvent();

    public float minValue
    {
        get { return this.min; }
        set { this.min = value; this.value = this.current; }
    }

    public float maxValue
    {
        get { return this.max; }
        set { this.max = value; this.value = this.current; }
    }

    public float value
    {
        get { return this.current; }
        set
        {
            // The value is only clamped, never rounded. Unity's Slider also rounds when
            // wholeNumbers is on, and this stub has no such setting.
            var clamped = Mathf.Clamp(value, this.min, this.max);
            if (this.current == clamped)
                return;
            this.current = clamped;
            this.onValueChanged.Invoke(clamped);
        }
    }
}

/// <summary>An editable text field.</summary>
public class InputField : Selectable
{
    [Serializable]
    public class OnChangeEvent : UnityEvent<string>
    {
    }

    private string content = string.Empty;

    public OnChangeEvent onValueChanged { get; set; } = new OnChangeEvent();

    public string text
    {
        get { return this.content; }
        set
        {
            value = value ?? string.Empty;
            if (this.content == value)
                return;
            this.content = value;
            this.onValueChanged.Invoke(value);
        }
    }
}

/// <summary>A pick list of options.</summary>
public class Dropdown : Selectable
{
    [Serializable]
    public class OptionData
    {
        public OptionData(string text) => this.text = text;

        public string text { get; set; }
    }

    [Serializable]
    public class DropdownEvent : UnityEvent<int>
    {
    }

    private int current;

    public List<OptionData> options { get; set; } = new List<OptionData>();
    public Text captionText { get; set; }
    public Text itemText { get; set; }
    public DropdownEvent onValueChanged { get; set; } = new DropdownEvent();

    /// <summary>The selected index; a change refreshes the caption and raises onValueChanged.</summary>
    public int value
    {
        get { return this.current; }
        set
        {
            if (value == this.current || this.options.Count == 0)
                return;
            this.current = Mathf.Clamp(value, 0, this.options.Count - 1);
            this.RefreshShownValue();
            this.onValueChanged.Invoke(this.current);
        }
    }

    public void AddOptions(List<string> options) => this.AddOptions(options.Select(o => new OptionData(o)).ToList());

    public void AddOptions(List<OptionData> options)
    {
        this.options.AddRange(options);
        this.RefreshShownValue();
    }

    public void ClearOptions()
    {
        this.options.Clear();
        this.current = 0;
        this.RefreshShownValue();
    }

    public void RefreshShownValue()
    {
        if (this.captionText != null)
            this.captionText.text = this.current < this.options.Count ? this.options[this.current].text ?? string.Empty : string.Empty;
    }
}
