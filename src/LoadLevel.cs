/*
 * Loads a scene chosen by the first setting that applies, in this order: the current scene, the
 * player's selected level, the first unfinished level, the level after the active scene,
 * LevelPath, LevelInt when LevelName is empty, and otherwise LevelName. Paths are cut down to a
 * bare scene name first. Names load through LoadLevelManager, build indices through SceneManager,
 * and LoadAsynchron picks the asynchronous variant in both cases.
 */
using GameLibrary;
using GameLibrary.Persistence;
using GameLibrary.Persistence.Core;
using GameLibrary.WillGlowTheWisp;
using GameLibrary.WillGlowTheWisp.Steam;
using Steamworks;
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;

public class LoadLevel : ActionBase
{
    public string LevelName;
    public int LevelInt;
    public string LevelPath;
    public bool CurrentLevel;
    public bool LevelSelectedByplayer;
    public bool LoadAsynchron;
    public bool NextLevel;
    public bool LastLevel;
    
    
    protected override bool Execute()
    {
        if (CurrentLevel)
        {
            // Application.loadedLevel is the build index of the loaded scene, so this reloads it.
            this.Load(Application.loadedLevel);
        }
        else if(this.LevelSelectedByplayer)
        {
            // Keeps the last '/' segment and cuts it at the first dot, so
            // "Assets/Scenes/Forest.unity" becomes "Forest".
            Load(Player.CurrentPlayer.CurrentSelectedLevel.Split('/').Last().Split('.')[0]);
        }
        else if (this.LastLevel)
        {
            // The first unfinished level; once every level is finished, the campaign's last level.
            var level = Player.CurrentPlayer.Levels.FirstOrDefault(x => x.Finished == false) ?? LevelProgressionManager.Instance.LevelProgressionDataObject.LevelsOrdered.Last();
            Load(level.Path.Split('/').Last().Split('.')[0]);
        }
        else if (this.NextLevel)
        {
            var level = LevelProgressionManager.Instance.LevelProgressionDataObject.NextLevel(SceneManager.GetActiveScene().path);
            // The next level is not loaded directly. Its path is stored as the selection, and the
            // "LevelPreloading" scene is loaded instead.
            Player.CurrentPlayer.CurrentSelectedLevel = level.Path;
            Load("LevelPreloading");
        } 
        else if (!string.IsNullOrEmpty(this.LevelPath))
        {
            Load(this.LevelPath.Split('/').Last().Split('.')[0]);
        }
        else if (string.IsNullOrEmpty(LevelName))
        {
            Load(LevelInt);
        } else 
        {
            Load(LevelName);
        }
        return true;
    }

    /// <summary>
    /// This overload is used by the current-scene and LevelInt cases.
    /// </summary>
    private void Load(int levelNumber)
    {
        if (this.LoadAsynchron)
        {
            SceneManager.LoadSceneAsync(levelNumber);
        }
        else
        {
            SceneManager.LoadScene(levelNumber);
        }
    }

    private void Load(string name)
    {
        if (this.LoadAsynchron)
        {
            LoadLevelManager.Instance.LoadLevel(name, true);
        }
        else
        {
            LoadLevelManager.Instance.LoadLevel(name, false);
        }
    }
}
