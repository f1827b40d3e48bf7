using UnityEngine.SceneManagement;

namespace GameLibrary.WillGlowTheWisp
{
    /// <summary>
    /// Loads level scenes by name or by scene path.
    /// </summary>
    public class LoadLevelManager
    {
        private static LoadLevelManager instance;

        /// <summary>
        /// Created at the first read.
        /// </summary>
        public static LoadLevelManager Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = new LoadLevelManager();
                }

                return instance;
            }
        }

        /// <summary>
        /// Loads the scene with that name (e.g. "Level3") or path (e.g.
        /// "Assets/Scenes/Challenges/2 - Reversed (2-4).unity"), in the background when async.
        /// </summary>
        public void LoadLevel(string nameOrPath, bool async)
        {
            if (async)
            {
                SceneManager.LoadSceneAsync(nameOrPath);
            }
            else
            {
                SceneManager.LoadScene(nameOrPath);
            }
        }
    }
}
