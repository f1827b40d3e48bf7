/*
 * Groups a user's id with their achievement records and per-level information.
 */
using System.Collections.Generic;
using GameLibrary.WillGlowTheWisp;

public class UserStatistics
{
    public string Id { get; set; }

    public List<AchievementInformation> AchievementInformations { get; set; }

    public List<LevelInformation> LevelInformations { get; set; }
}
