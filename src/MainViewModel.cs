using System;
using UnityEngine;

/// <summary>
/// The main menu's view model: holds the view being shown. One per menu scene; it sets Instance
/// when it wakes and clears it when destroyed.
/// </summary>
public class MainViewModel : MonoBehaviour
{
    private View view;

    public static MainViewModel Instance { get; private set; }

    /// <summary>
    /// Raised with the new view when View changes.
    /// </summary>
    public event Action<View> ViewChanged;

    public View View
    {
        get
        {
            return this.view;
        }

        set
        {
            if (this.view == value)
            {
                return;
            }

            this.view = value;
            var viewChanged = this.ViewChanged;
            if (viewChanged != null)
            {
                viewChanged(value);
            }
        }
    }

    /// <summary>
    /// Scene path of the level the player selected.
    /// </summary>
    public string SelectedLevel
    {
        get { return Player.CurrentPlayer.CurrentSelectedLevel; }
    }

    private void Awake()
    {
        Instance = this;
    }

    private void OnDestroy()
    {
        if (Instance == this)
        {
            Instance = null;
        }
    }
}
