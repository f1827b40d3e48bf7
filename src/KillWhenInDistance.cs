/*
 * Sets the player's Health to zero when the player is closer than Distance to
 * TransformToKeepDistance and still has at least 0.1 life. It then sets a Steam achievement and
 * stores the stats if Steam is initialized.
 */
using UnityEngine;

public class KillWhenInDistance : ActionBase
{
    public float Distance;
    public Transform TransformToKeepDistance;
    private GameObject _player;

    public void Reset()
    {
        // Unity calls Reset when the component is added or reset in the editor, so the watched
        // transform defaults to this object's own.
        this.TransformToKeepDistance = this.gameObject.transform;
    }

    /// <summary>
    /// Returns the player, after it was referenced once
    /// </summary>
    private GameObject player
    {
        get
        {
            if (_player == null)
            {
                // The search repeats on each access while no Player-tagged object is found.
                _player = GameObject.FindGameObjectWithTag("Player");
            }
            return _player;
        }
    }

    protected override bool Execute()
    {
        // Players below 0.1 life are skipped, so the kill and the achievement happen only while
        // the player still has life.
        if (player != null && Vector3.Distance(player.transform.position, this.TransformToKeepDistance.position) < this.Distance && player.GetComponentInChildren<Health>().CurrentLife >= 0.1f)
        {
            player.GetComponentInChildren<Health>().CurrentLife = 0;
            if (SteamManager.Initialized)
            {
                Steamworks.SteamUserStats.SetAchievement("Achievement.OuterSpace");
                Steamworks.SteamUserStats.StoreStats();
            }
        }
        // Returns true whether or not anything was killed.
        return true;
    }
}
