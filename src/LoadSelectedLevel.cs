/*
 * Copies the level selected in MainViewModel into a LoadLevel action's LevelPath and runs it. That
 * path is loaded only when LoadLevel's earlier flags are all off.
 */
using GameLibrary;
using GameLibrary.WillGlowTheWisp;
using UnityEngine;

public class LoadSelectedLevel : ActionBase
{
    public LoadLevel LoadLevel;

    protected override bool Execute()
    {
        this.LoadLevel.LevelPath = MainViewModel.Instance.SelectedLevel;
        this.LoadLevel.ExecuteAction();
        return true;
    }
}
