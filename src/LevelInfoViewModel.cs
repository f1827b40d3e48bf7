/*
 * Writes a localized description of the active scene into Text once, at start. Scenes whose name
 * begins with "Demo", scenes whose path contains "Challenges", and all remaining level scenes each
 * use their own translation key and arguments.
 */
using GameLibrary.WillGlowTheWisp;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class LevelInfoViewModel : MonoBehaviour
{
    public Text Text;

    private void Start()
    {
        var currentScene = SceneManager.GetActiveScene();
        if (currentScene.name.StartsWith("Demo"))
        {
            Text.text = Localization.Localizer.Instance.GetTranslation("DemoInfo", currentScene.buildIndex - 65,5);
        }
        else if (currentScene.path.Contains("Challenges"))
        {
            // The first character of the scene name is passed as a char, not as a number.
            Text.text = Localization.Localizer.Instance.GetTranslation("ChallengeInfo", currentScene.name[0], 5);
        }
        else
        {
            // Level N sits at build index N + 5. World 1 has 12 levels, later worlds 15
            // each; for example build index 22 gives 17, then 5 in world 2.
            int buildIndex = currentScene.buildIndex - 5;
            int world = 1;
            int startValue = 12;
            // The strict comparison keeps level 12 in world 1, and from level 13 on the count
            // restarts in world 2.
            if(buildIndex > 12)
            {
                buildIndex -= 12;
                world++;
                // Worlds after the first hold 15 levels, so that count replaces 12 as the third
                // argument.
                startValue = 15;
            }
            while (buildIndex > 15)
            {
                buildIndex -= 15;
                world++;
            }
            Text.text = Localization.Localizer.Instance.GetTranslation("LevelInfo",world,buildIndex,startValue);
        }
        
    }
}
