/*
 * Drives the level-complete panel. On Awake it records the current player's stars for the active
 * scene and builds a star string. If AutoLevelChange is set, it runs a once-per-second countdown
 * that rewrites LevelText and, when the countdown runs out, executes each finished action.
 * LevelText pushes its value into the Text component and raises PropertyChanged.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using GameLibrary;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelFinishedViewModel : MonoBehaviour, INotifyPropertyChanged
{
    public Text Text;

    private string currentGrade;

    private static readonly string LevelTextTemplate = "Level Complete" +
                                                       Environment.NewLine +
                                                       "{0}" +
                                                       Environment.NewLine +
                                                       "Next Level in {1}s";

    /// <summary>
    /// Repeated once per earned star; grade 3 gives "***".
    /// </summary>
    private static readonly string gradeTemplate = "*";

    [SerializeField]
    [HideInInspector]
    private string levelText = LevelTextTemplate;

    public float TimeFor3Stars;

    public float TimeFor2Stars;

    public bool AutoLevelChange;

    public int TimeTillNextLevel;

    private int timeWaited;

    public List<ActionBase> ActionsToInvokeWhenFinished;

    public event PropertyChangedEventHandler PropertyChanged;

    public string LevelText
    {
        get
        {
            return this.levelText;
        }

        set
        {
            this.levelText = value;
            this.NotifyChange("LevelText");
            this.Text.text = this.levelText;
        }
    }

    public int Rating { get; private set; }

    public void Awake()
    {
        this.Initialize(Player.CurrentPlayer.CurrentStars);
    }

    public void Initialize(int grade)
    {
        this.Rating = grade;
        this.currentGrade = string.Empty;
        this.timeWaited = 0;
        for (int i = 0; i < grade; i++)
        {
            this.currentGrade += gradeTemplate;
        }

        Player.CurrentPlayer.AddOrUpdateLevel(SceneManager.GetActiveScene().path, grade, true);

        // Editor runs also show the seconds since the level loaded under the stars.
        if (Application.isEditor)
        {
            this.currentGrade += Environment.NewLine + Time.timeSinceLevelLoad + "s";
        }

        if (this.AutoLevelChange)
        {
            // The first tick runs at once, then one tick follows every second.
            InvokeRepeating("UpdateText", 0, 1);
        }
    }

    public void UpdateText()
    {
        this.LevelText = string.Format(LevelTextTemplate, this.currentGrade, this.TimeTillNextLevel - this.timeWaited);
        this.timeWaited++;
        // With TimeTillNextLevel 3 the text shows 3, 2, 1 and 0 over four ticks, and the actions
        // run on the fourth tick, when timeWaited reaches 4.
        if (this.timeWaited > this.TimeTillNextLevel)
        {
            this.CancelInvoke("UpdateText");

            if (this.ActionsToInvokeWhenFinished != null)
            {
                foreach (var action in this.ActionsToInvokeWhenFinished)
                {
                    action.ExecuteAction();
                }
            }
        }
    }

    public void CancelCountdown()
    {
        this.CancelInvoke("UpdateText");
    }

    private void NotifyChange(string name)
    {
        // The delegate is copied first, so a handler removed between the check and the call cannot
        // cause a null invocation.
        var propertyChanged = this.PropertyChanged;
        if (propertyChanged != null)
        {
            propertyChanged(this, new PropertyChangedEventArgs(name));
        }
    }
}
