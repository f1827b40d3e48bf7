using GameLibrary.Persistence;
using UnityEngine;

namespace GameLibrary.WillGlowTheWisp
{
    /// <summary>
    /// Holds the campaign's level order, read once from the resource "LevelProgression".
    /// </summary>
    public class LevelProgressionManager
    {
        /// <summary>
        /// Name of the resource holding the serialized LevelProgressionDataObject.
        /// </summary>
        public const string ResourceName = "LevelProgression";

        private static LevelProgressionManager instance;

        private LevelProgressionManager()
        {
            this.LevelProgressionDataObject = ClassSerializer.Deserialize<LevelProgressionDataObject>(Resources.Load<TextAsset>(ResourceName).text);
        }

        /// <summary>
        /// Created at the first read.
        /// </summary>
        public static LevelProgressionManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LevelProgressionManager();
                }

                return instance;
            }
        }

        public LevelProgressionDataObject LevelProgressionDataObject { get; private set; }
    }
}
