using GameLibrary;
using UnityEngine;
using UnityEngine.UI;

public class YouVsThemViewModel : MonoBehaviour
{
    /// <summary>
    /// The you vs thém text element
    /// </summary>
    public Text YouVsThemTextElement;

    /// <summary>
    /// The view parent game object
    /// </summary>
    public GameObject ViewParentGameObject;
    /// <summary>
    /// Starts this instance.
    /// </summary>
    public void Start()
    {
        // With no ghost player name the whole view is hidden. Otherwise it reads "player vs
        // ghost". Both lookups must find the same SetCurrentGhostSession.
        if (string.IsNullOrEmpty(FindObjectOfType<SetCurrentGhostSession>().CurrentPlayerName))
        {
            this.ViewParentGameObject.SetActive(false);
        }
        else
        {
            this.YouVsThemTextElement.text = Player.CurrentPlayer.PlayerName + " vs " + FindObjectOfType<SetCurrentGhostSession>().CurrentPlayerName;
        }
    }
}
