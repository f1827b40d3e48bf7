using System.Collections.Generic;
using Localization; using UnityEngine.SceneManagement; using UnityEngine;
using UnityEngine.UI;

public class NextLevelCountdownViewModel : MonoBehaviour
{
    /// <summary>
    /// The waiting time
    /// </summary>
    public int WaitingTime;

    /// <summary>
    /// The actions
    /// </summary>
    public List<ActionBase> Actions;

    /// <summary>
    /// The countdown text
    /// </summary>
    public Text CountdownText;

    /// <summary>
    /// The countdown audio
    /// </summary>
    public AudioSource CountdownAudio;

    /// <summary>
    /// The current waiting time
    /// </summary>
    private int currentWaitingTime;

    /// <summary>
    /// The disabled
    /// </summary>
    private bool disabled;

    /// <summary>
    /// Called when [enable].
    /// </summary>
    public void OnEnable()
    {
        // One above WaitingTime because the first tick fires at once and decrements before
        // displaying. Example: WaitingTime 5 shows 5, 4, 3, 2, 1, 0.
        this.currentWaitingTime = this.WaitingTime + 1;
        InvokeRepeating("UpdateWaitingTime", 0, 1);
    }

    /// <summary>
    /// Updates the waiting time.
    /// </summary>
    public void UpdateWaitingTime()
    {
        this.currentWaitingTime--;
        this.CountdownText.text = string.Format(Localizer.Instance.GetTranslation("Countdown.Explanation"), this.currentWaitingTime);
        // The sound plays on each of the last ticks: 2, 1 and 0.
        if (this.currentWaitingTime <= 2)
        {
            this.CountdownAudio.Play();
        }

        // The repeat is cancelled before the actions run, so they run once per countdown.
        if (this.currentWaitingTime == 0)
        {
            this.CancelInvoke("UpdateWaitingTime");
            foreach (var action in this.Actions)
            {
                action.ExecuteAction();
            }
        }
    }

    /// <summary>
    /// Called when [disable].
    /// </summary>
    public void OnDisable()
    {
        this.DisableWaitingTime();
    }

    /// <summary>
    /// Updates this instance.
    /// </summary>
    public void Update()
    {
        if (Application.isEditor)
        {
            return;
        }
        // Outside the editor, a visible cursor stops the countdown. disabled is never reset, even
        // in OnEnable, so this happens at most once per component lifetime.
        if (!this.disabled && Cursor.visible)
        {
            this.DisableWaitingTime();
            this.disabled = true;
        }
    }

    /// <summary>
    /// Disables the waiting time.
    /// </summary>
    public void DisableWaitingTime()
    {
        this.CancelInvoke("UpdateWaitingTime");
        this.CountdownText.text = string.Empty;
    }
}
