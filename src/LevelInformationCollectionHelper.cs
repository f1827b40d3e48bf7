using GameLibrary;
using GameLibrary.Binding;
using GameLibrary.WillGlowTheWisp;
using System.Linq;
using System.Threading;
using UnityEngine;

/// <summary>
/// Via this two types of play collection and editorcollection are supported
/// </summary>
public class LevelInformationCollectionHelper
{
    /// <summary>
    /// Chosen once in the constructor; it also fixes the storage suffix, so play and editor
    /// collections of the same level land in separate files.
    /// </summary>
    private TypeOfLevelInformations typeOfLevelInformations;
    private string nameAdditionForLocalStorage;
    private object lockObject = new object();

    /// <summary>
    /// Reset while a queued background write is pending; shared, because helpers in several
    /// components save to the same files.
    /// </summary>
    private static ManualResetEventSlim written = new ManualResetEventSlim(true);

    public LevelInformationCollectionHelper(TypeOfLevelInformations typeOfLevelInformations)
    {
        this.nameAdditionForLocalStorage = typeOfLevelInformations.ToString();
        this.typeOfLevelInformations = typeOfLevelInformations;
    }

    /// <summary>
    /// Prefix for saving, because player scene and editor scene are serialized and saved in different
    /// files
    /// </summary>
    public string GetLevelInformationLocalName(string levelPath)
    {
        // The current player's name leads the key, so each player gets a separate file; switching
        // player changes where loads and saves go.
        return Player.CurrentPlayer.PlayerName + "/" + levelPath + this.nameAdditionForLocalStorage;
    }

    /// <summary>
    /// Saves a levelinformation
    /// </summary>
    public void SaveLevelInformation(LevelInformation levelInformation, string levelPath)
    {
        // A collection of one, so a single entry goes through the same merge as a whole
        // collection.
        LevelInformationCollection collection = new LevelInformationCollection();
        collection.LevelInformations = new ObservableList<LevelInformation>() { levelInformation };
        this.SaveLevelInformationCollection(collection, levelPath);
    }

    /// <summary>
    /// Combines the new collection with the old one and saves it to a file, works only if this part of a level-scene is 
    /// running
    /// </summary>
    public void SaveLevelInformationCollection(LevelInformationCollection levelInformationCollection, string levelPath)
    {
        string path = this.GetPath(levelPath);
        // Merge base is the file's current content, read once the previous save's background write
        // has finished and under the same lock the background writer holds.
        written.Wait();
        var currentInformations = LoadLevelInformations(levelPath);

        //should always work since each level has at least one LevelInformation
        if(currentInformations != null)
        {
            //this will update or add the newest informations
            foreach (var newLevelInformation in levelInformationCollection.LevelInformations)
            {
                // An entry counts as the same only when both level path and user name match;
                // otherwise it is appended as a new entry.
                var oldLevelInformation = currentInformations.LevelInformations.FirstOrDefault(x => string.Equals(x.Path, newLevelInformation.Path) && string.Equals(x.UserName.Name, newLevelInformation.UserName.Name));
                if (oldLevelInformation != null)
                {
                    oldLevelInformation.Update(newLevelInformation);
                }
                else
                {
                    currentInformations.LevelInformations.Add(newLevelInformation);
                }
            }
        }
        //for editor benefits, the editor manager only has an temporary collection at the end, the old collection
        //has been destroyed
        else
        {
            // LoadLevelInformations never returns null, so this branch is only reached if that
            // changes.
            currentInformations = levelInformationCollection;
        }
        
        // The write runs on a thread pool thread so the frame is not blocked; the lock keeps two
        // queued saves, or a save and a load, from touching the file at once.
        written.Reset();
        ThreadPool.QueueUserWorkItem((x) =>
        {
            lock (lockObject)
            {
                UnityExtension.Persistence.GameSaveManager.SaveToPath<LevelInformationCollection>(currentInformations, path);
            }
            written.Set();
        }, null);
    }

    /// <summary>
    /// Path to saved file 
    /// </summary>
    private string GetPath(string levelPath)
    {
        return UnityExtension.Persistence.GameSaveManager.GetPath(typeof(LevelInformationCollection), GetLevelInformationLocalName(levelPath));
    }

    /// <summary>
    /// Loads the old information if available
    /// </summary>
    public LevelInformationCollection LoadLevelInformations(string levelPath)
    {
        LevelInformationCollection result;
        lock (lockObject)
        {
            string path = this.GetPath(levelPath);
            result = UnityExtension.Persistence.GameSaveManager.LoadFromPath<LevelInformationCollection>(path);
        }

        // A missing or unreadable file gives an empty collection, so callers never get null.
        if (result == null)
        {
            result = new LevelInformationCollection();
        }

        if(result.LevelInformations == null)//shouldn't happen actually
        {
            result.LevelInformations = new ObservableList<LevelInformation>();
        }
        return result;
    }
}
