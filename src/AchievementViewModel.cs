/*
 * Shows one achievement. Initialize sets the localized headline and, for challenges, recolors the
 * text, hides the image and shows the challenge parent; Update then lets a challenge entry load
 * its level.
 */
using UnityEngine;
using UnityEngine.UI;
using Localization;
using Steamworks;
using GameLibrary.WillGlowTheWisp;

public class AchievementViewModel : MonoBehaviour
{
    public Text AchievmentText;
    public Color ChallengeColor;
    public Image AchievementImage;

    public GameObject ChallengeParent;

    private Achievement achievement;

    public void Initialize(Achievement newAchievement)
    {
        AchievmentText.text = Localizer.Instance.GetTranslation(newAchievement.HeadlineKey);
        achievement = newAchievement;

        if (newAchievement.AchievementType == AchievementType.Challenge)
        {
            AchievmentText.color = ChallengeColor;
            AchievementImage.gameObject.SetActive(false);
            ChallengeParent.SetActive(true);
        }
    }

    public void Update()
    {
        // Nothing happens before Initialize has stored an achievement, and only challenge entries
        // react to the button mapped to GameButtons.Second.
        if(achievement != null && achievement.AchievementType == AchievementType.Challenge && Input.GetButtonDown(ButtonInputTriggerBase.ButtonsToButtonName[GameButtons.Second]))
        {
            LoadLevelManager.Instance.LoadLevel(achievement.ChallengeLevelPath, true);
        }
    }
}
