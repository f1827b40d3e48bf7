// Stand-in for the Steam wrapper's Steamworks namespace: achievements, overlay and gamepad text input, remembered in memory.
using System.Collections.Generic;

namespace Steamworks
{
    /// <summary>The Steam client process.</summary>
    public static class SteamAPI
    {
        /// <summary>True when the host has started Steam (<see cref="SteamManager.Initialized"/>).</summary>
        public static bool IsSteamRunning()
        {
            return SteamManager.Initialized;
        }
    }

    /// <summary>Achievements of the current user.</summary>
    public static class SteamUserStats
    {
        /// <summary>The achievements set, stored or not.</summary>
        public static readonly HashSet<string> Achievements = new HashSet<string>();
        /// <summary>The achievements sent to the server by <see cref="StoreStats"/>.</summary>
        public static readonly HashSet<string> StoredAchievements = new HashSet<string>();

        /// <summary>Unlocks an achievement; false when Steam is not running.</summary>
        public static bool SetAchievement(string name)
        {
            if (!SteamManager.Initialized)
            {
                return false;
            }

            Achievements.Add(name);
            return true;
        }

        /// <summary>Stores the unlocked achievements; false when Steam is not running.</summary>
        public static bool StoreStats()
        {
            if (!SteamManager.Initialized)
            {
                return false;
            }

            StoredAchievements.UnionWith(Achievements);
            return true;
        }
    }

    /// <summary>The Steam overlay.</summary>
    public static class SteamFriends
    {
        /// <summary>The page the overlay was last asked to open, or null.</summary>
        public static string LastOverlayPage;

        /// <summary>Opens <paramref name="url"/> in the overlay's browser.</summary>
        public static void ActivateGameOverlayToWebPage(string url)
        {
            if (SteamManager.Initialized)
            {
                LastOverlayPage = url;
            }
        }
    }

    public enum EGamepadTextInputMode
    {
        k_EGamepadTextInputModeNormal
    }

    public enum EGamepadTextInputLineMode
    {
        k_EGamepadTextInputLineModeSingleLine
    }

    /// <summary>The big-picture text input shown over the game.</summary>
    public static class SteamUtils
    {
        /// <summary>Host side: the text the user typed into the last text input, or null when nothing was entered.</summary>
        public static string HostEnteredText;
        /// <summary>The description of the text input last shown, or null.</summary>
        public static string LastTextInputDescription;
        /// <summary>The text the last shown text input started with.</summary>
        public static string LastTextInputExistingText;

        /// <summary>Shows the text input; false when Steam is not running.</summary>
        public static bool ShowGamepadTextInput(EGamepadTextInputMode inputMode, EGamepadTextInputLineMode lineInputMode, string description, uint charMax, string existingText)
        {
            if (!SteamManager.Initialized)
            {
                return false;
            }

            LastTextInputDescription = description;
            LastTextInputExistingText = existingText;
            return true;
        }

        /// <summary>The text entered in the text input; false when Steam is not running or nothing was entered.</summary>
        public static bool GetEnteredGamepadTextInput(out string text, uint cchText)
        {
            if (!SteamManager.Initialized || HostEnteredText == null)
            {
                text = string.Empty;
                return false;
            }

            text = HostEnteredText.Length >= cchText ? HostEnteredText.Substring(0, (int)cchText - 1) : HostEnteredText;
            return true;
        }
    }
}
