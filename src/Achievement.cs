/*
 * Serializable data for one achievement entry: its localization key, trigger level path, type and
 * challenge level.
 */
using Com.LuisPedroFonseca.ProCamera2D;
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public class Achievement
{
    public string HeadlineKey;
    public string PathToLevelForTrigger;
    public AchievementType AchievementType;
    public string ChallengeLevelPath;
}
