using System.Collections;
using UnityEngine;
using UnityEngine.Events;

/// <summary>
/// Saves the player's user and, when online, sends it to the server; ErrorReachingServer runs
/// when the server cannot be reached.
/// </summary>
public class UpdateUser : ActionBase
{
    /// <summary>
    /// Address of the server's user update.
    /// </summary>
    public string Url = "http://203.0.113.1:9080/updateuser/";

    /// <summary>
    /// Raised when the request fails (the form shows its error).
    /// </summary>
    public UnityEvent ErrorReachingServer = new UnityEvent();

    protected override bool Execute()
    {
        Player.CurrentPlayer.Save();

        if (Player.Online)
        {
            this.StartCoroutine(this.Send());
        }

        return true;
    }

    private IEnumerator Send()
    {
        WWWForm form = new WWWForm();
        form.AddField("User", Player.CurrentPlayer.UserEncrypted);

        using (WWWExtended www = new WWWExtended(3, GameLibrary.UrlHelper.ToServer(this.Url), form))
        {
            yield return www.Get();

            if (!www.Successful)
            {
                this.ErrorReachingServer.Invoke();
            }
        }
    }
}
