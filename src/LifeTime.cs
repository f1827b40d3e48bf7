using UnityEngine;

/// <summary>
/// Lifetime gives back how long the gameobject is running
/// </summary>
public class LifeTime : MonoBehaviour
{
    private float startLifeTime;

    public float LifeTimeValue
    {
        get
        {
            // Seconds since the last Start or OnEnable, measured against the scene clock, so it
            // restarts when a level loads.
            return Time.timeSinceLevelLoad - startLifeTime;
        }
    }
    
    // Use this for initialization
    void Start()
    {
        startLifeTime = Time.timeSinceLevelLoad;
    }

    /// <summary>
    /// Resets lifetime, it begins again at zero
    /// </summary>
    void OnEnable()
    {
        // Runs again on every re-enable, so a pooled object counts from zero each time it is
        // activated.
        startLifeTime = Time.timeSinceLevelLoad;
    }
}
