/*
 * Records this run's time in milliseconds as the player's current best time. It also saves the
 * time as the level's best when it beats the stored one, then raises OnNewHighscore.
 */
using UnityEngine;
using System;
using UnityEngine.Events;

public class UpdateHighscore : ActionBase
{
    public UnityEvent OnNewHighscore;

    protected override bool Execute()
    {
        // Convert.ToInt32 rounds, so 12.3456 s becomes 12346 ms.
        int highscore = Convert.ToInt32(Time.timeSinceLevelLoad * 1000);
        Player.CurrentPlayer.CurrentBestTime = highscore;

        // Clearing an unfinished level's stored time makes its first finish count as a record.
        if (!Player.CurrentPlayer.CurrentLevel.Finished)
        {
            Player.CurrentPlayer.CurrentLevel.BestTime = 0;
        }

        if (Player.CurrentPlayer.CurrentLevel.BestTime <= 0 || Player.CurrentPlayer.CurrentLevel.BestTime > highscore)
        {
            Player.CurrentPlayer.CurrentLevel.BestTime = highscore;
            Player.CurrentPlayer.CurrentLevel.Finished = true;
            Player.CurrentPlayer.CurrentLevel.AvatarName = Player.CurrentPlayer.SelectedAvatar;

            var newHighscoreAction = OnNewHighscore;

            if (newHighscoreAction != null)
            {
                newHighscoreAction.Invoke();
            }
        }

        return true;

    }
}
