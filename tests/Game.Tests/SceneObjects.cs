using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>Scene objects that several test classes build the same way.</summary>
internal static class SceneObjects
{
    /// <summary>Builds an object inactive with the component, sets its fields as a scene would, then activates it.</summary>
    public static T Make<T>(Action<T> set = null) where T : Component
    {
        var go = new GameObject(typeof(T).Name);
        go.SetActive(false);
        var component = go.GetComponent<T>() ?? go.AddComponent<T>();
        set?.Invoke(component);
        go.SetActive(true);
        return component;
    }

    public static Dropdown Dropdown()
    {
        var dropdown = new GameObject("Dropdown").AddComponent<Dropdown>();
        dropdown.captionText = dropdown.gameObject.AddComponent<Text>();
        dropdown.itemText = new GameObject("Item").AddComponent<Text>();
        return dropdown;
    }

    /// <summary>The options panel with its toggles, sliders and dropdowns, started.</summary>
    public static OptionsViewModel Options()
    {
        var go = new GameObject("Options");
        go.SetActive(false);
        var options = go.AddComponent<OptionsViewModel>();
        options.Fullscreen = go.AddComponent<Toggle>();
        options.MusicSlider = go.AddComponent<Slider>();
        options.EffectSlider = new GameObject("Effects").AddComponent<Slider>();
        options.PlayOfflineToogle = new GameObject("Offline").AddComponent<Toggle>();
        options.PlayOfflineTooglePrivacyStatement = new GameObject("Privacy").AddComponent<Toggle>();
        options.Languages = Dropdown();
        options.Resolutions = Dropdown();
        go.SetActive(true);
        EngineHost.Step();
        return options;
    }
}
