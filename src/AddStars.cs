/*
 * Awards stars for a finished level by comparing how long the level has run with the time limits
 * in TimesForStars. The count goes onto the current player and into the saved entry for the active
 * scene path.
 */
using UnityEngine;
using System.Collections.Generic;
using GameLibrary;
using System;
using System.Linq;
using UnityEngine.SceneManagement;

public class AddStars : ActionBase
{
    public List<float> TimesForStars;

    protected override bool Execute()
    {
        if (TimesForStars != null && TimesForStars.Any())
        {
            // This picks the last limit not yet exceeded, or 0 if there is none. With [60, 30]: at
            // 25 s it gets 30, index 1, so 3 stars; at 45 s it gets 60, so 2 stars; at 70 s it
            // gets 0, so 1 star.
            var starTime = TimesForStars.LastOrDefault(x => Time.timeSinceLevelLoad <= x);

            if (starTime == 0f)
            {
                Player.CurrentPlayer.CurrentStars = 1;
                Player.CurrentPlayer.AddOrUpdateLevel(SceneManager.GetActiveScene().path, 1, true);
            }
            else
            {
                Player.CurrentPlayer.CurrentStars = TimesForStars.IndexOf(starTime) + 2;
                Player.CurrentPlayer.AddOrUpdateLevel(SceneManager.GetActiveScene().path, TimesForStars.IndexOf(starTime) + 2, true);
            }
        }

        return true;

    }
}
