using UnityEngine;

public class SetAcitveOnce : MonoBehaviour
{
    /// <summary>
    /// The game object
    /// </summary>
    public GameObject GameObject;
    /// <summary>
    /// The player pref
    /// </summary>
    public string PlayerPref;
    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {
        // The flag is written before activation, so the object is shown only on the first Start
        // for this key, even if the delayed call never runs.
        var value = PlayerPrefs.GetInt(this.PlayerPref,  0);
        if (value == 0)
        {
            PlayerPrefs.SetInt(this.PlayerPref, 1);
            // Activation happens 0.1 s after Start.
            this.Invoke("SetThat", 0.1f);
        }
    }

    /// <summary>
    /// Sets that.
    /// </summary>
    public void SetThat()
    {
        this.GameObject.SetActive(true);
    }
}
