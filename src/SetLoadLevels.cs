/*
 * Rewrites the scene path of every active LoadLevel in the scene from its LevelInt.
 */
using UnityEngine;
public class SetLoadLevels : ActionBase
{
    private string levelPattern = "Assets/Scenes/The Beginning/Level{0}.unity";
    protected override bool Execute()
    {
        foreach (var loadLevel in Object.FindObjectsOfType<LoadLevel>())
        {
            // The index is shifted down by one, so LevelInt 3 yields the Level2 scene path.
            loadLevel.LevelPath = string.Format(this.levelPattern, loadLevel.LevelInt - 1);
        }

        return true;
    }
}
