/*
 * Builds the ghost picker list and stores the player's choice in it. Start fills the dropdown with
 * the fixed ghost options and then each friend's display name, and reselects the entry whose text
 * matches the saved display name. UpdatePreferedPlayer reads the selection back and turns a friend
 * entry into that friend's Name. When the choice differs from the saved one, it stores both the
 * identifier and the shown text and saves the player. It then reruns the ghost session and ghost
 * start actions found in the scene.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace Assets.ViewModel
{
    public class GhostDropDownViewModel : MonoBehaviour
    {
        public Dropdown GhostDropDown;

        private LevelInformationCollectionHelper helper = new LevelInformationCollectionHelper(TypeOfLevelInformations.GhosData);

        // Use this for initialization
        public void Start()
        {
            var levelInformations = this.helper.LoadLevelInformations(Player.CurrentPlayer.CurrentLevel.Path).LevelInformations;
            this.GhostDropDown.ClearOptions();
            this.GhostDropDown.AddOptions(Constants.AdditionalGhostOptions.ToList());
            if (Player.CurrentPlayer.Friends != null)
            {
                // Friends are added in list order after the fixed entries, so UpdatePreferedPlayer
                // can map a dropdown index straight back into Friends.
                this.GhostDropDown.AddOptions(Player.CurrentPlayer.Friends.Select(x => x.DisplayNameYouTuber).ToList());
            }

            // The selection is restored by matching text, so the stored display name, not the
            // stored identifier, must still appear in the list.
            this.GhostDropDown.TrySetSelectedText(Player.CurrentPlayer.PreferedGhostPlayerDisplayName);
        }

        public void UpdatePreferedPlayer()
        {
            var selectedGhost = this.GhostDropDown.GetSelectedText();
            // This is cleared before the equality check, so reselecting the current ghost also
            // resets it.
            Player.CurrentPlayer.LastLevelGhostDownloaded = string.Empty;
            // Indices 0 to 3 are kept as their shown text. From index 4 on the entry is a friend:
            // value 5 gives Friends[1].Name.
            if (this.GhostDropDown.value > 3)
            {
                selectedGhost = Player.CurrentPlayer.Friends[this.GhostDropDown.value - 4].Name;
            }

            // If the choice is the same as the saved one, nothing is saved and the ghost is not
            // reloaded.
            if (string.Equals(Player.CurrentPlayer.PreferedGhostPlayer, selectedGhost))
            {
                return;
            }
            
            Player.CurrentPlayer.PreferedGhostPlayer = selectedGhost;
            Player.CurrentPlayer.PreferedGhostPlayerDisplayName = this.GhostDropDown.GetSelectedText();
            Player.CurrentPlayer.Save();

            // The ghost session is set before the ghost is started, and both go through objects
            // found in the current scene.
            FindObjectOfType<SetCurrentGhostSession>().ExecuteAction();
            FindObjectOfType<StartGhost>().ExecuteAction();
        }
    }
}
