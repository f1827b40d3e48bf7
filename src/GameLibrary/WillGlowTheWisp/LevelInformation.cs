using System;
using GameLibrary.LanvoFenCommunication.DataObjects;

namespace GameLibrary.WillGlowTheWisp
{
    /// <summary>
    /// What is known about one level for one user: progress, best time and the recorded ghost.
    /// Used for the player's progress, the local and online highscores and the ghost data.
    /// </summary>
    public class LevelInformation
    {
        /// <summary>
        /// Scene path of the level, e.g. "Assets/Scenes/The Beginning/Level1.unity".
        /// </summary>
        public string Path { get; set; }

        public bool Finished { get; set; }

        /// <summary>
        /// Stars earned, 0 to 5.
        /// </summary>
        public int Stars { get; set; }

        /// <summary>
        /// Best time in milliseconds; 0 or less means no time yet.
        /// </summary>
        public int BestTime { get; set; }

        /// <summary>
        /// Avatar prefab path the best time was run with.
        /// </summary>
        public string AvatarName { get; set; }

        /// <summary>
        /// The user the entry belongs to.
        /// </summary>
        public User UserName { get; set; }

        /// <summary>
        /// The serialized GhostRecording of the user's run.
        /// </summary>
        public string SerializedGhostInformation { get; set; }

        public int TimesLevelStarted { get; set; }

        /// <summary>
        /// Merges a newer entry of the same level and user into this one: finished stays finished,
        /// the most stars, tries and the best time are kept, and the newer user, avatar and ghost
        /// replace the old ones when given.
        /// </summary>
        public void Update(LevelInformation newer)
        {
            this.Finished = this.Finished || newer.Finished;
            this.Stars = Math.Max(this.Stars, newer.Stars);
            this.TimesLevelStarted = Math.Max(this.TimesLevelStarted, newer.TimesLevelStarted);

            if (newer.BestTime > 0 && (this.BestTime <= 0 || newer.BestTime < this.BestTime))
            {
                this.BestTime = newer.BestTime;
            }

            this.UserName = newer.UserName ?? this.UserName;
            this.AvatarName = newer.AvatarName ?? this.AvatarName;
            this.SerializedGhostInformation = newer.SerializedGhostInformation ?? this.SerializedGhostInformation;
        }
    }
}
