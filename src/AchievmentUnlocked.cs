/*
 * Raises this trigger's actions when AchievmentManager reports an unlocked achievement. It
 * subscribes in Start and unsubscribes in OnDestroy. Only the configured AchievmentType counts,
 * unless ExecuteOnAllTypes is set.
 */
using UnityEngine;

public class AchievmentUnlocked : TriggerBase {
    /// <summary>
    /// When true, an unlock of any type fires the actions and AchievmentType is ignored.
    /// </summary>
    public bool ExecuteOnAllTypes;
    #region Setup

    public AchievementType AchievmentType;

    public void Start()
    {
        AchievmentManager.Instance.AchievementUnlocked += Instance_AchievementUnlocked;
    }

    public void OnDestroy()
    {
        // The manager may already be gone during teardown, so the null check avoids touching a
        // missing instance.
        if (AchievmentManager.Instance != null)
        {
            AchievmentManager.Instance.AchievementUnlocked -= Instance_AchievementUnlocked;
        }
    }

    private void Instance_AchievementUnlocked (Achievement obj)
    {
        if (obj.AchievementType == AchievmentType || ExecuteOnAllTypes)
        {
            ExecuteActions();
        }
    }

    #endregion
}
