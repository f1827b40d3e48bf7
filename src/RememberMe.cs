/*
 * Stores or clears an encrypted saved user under a fixed name. On start it reads that user back to
 * prefill the login and, if auto login is enabled, runs the login action.
 */
using Assets.Scripts;
using GameLibrary.LanvoFenCommunication.DataObjects;
using UnityEngine;
using UnityEngine.UI;
using UnityExtension.Persistence;

public class RememberMe : ActionBase
{
    private const string defaultUserName = "Default";

    private const string secretKey = "YOUR_SECRET_KEY";

    public Login Login;

    public ActionBase LoginAction;

    public Toggle Remember;

    public bool Skip;

    public void Start()
    {
        // Skip bypasses loading the saved user entirely.
        if(Skip)
        {
            return;
        }

        var user = GameSaveManager.LoadEncrypted<User>(defaultUserName, secretKey);

        // A saved user counts only if it has both a name and a password hash. The empty User
        // written when Remember is off fails this check, which is how forgetting works.
        if(user != null && !string.IsNullOrEmpty(user.Name) && !string.IsNullOrEmpty(user.PasswordHash))
        {
            Login.RememberedUser = user;
            if(GameInformation.Instance.AutoLogIn)
            {
                LoginAction.ExecuteAndForget();
            }
        }
    }

	protected override bool Execute()
	{
        if(Remember.isOn)
        {
            GameSaveManager.SaveEncrypted(Player.CurrentPlayer.User, defaultUserName, secretKey);
        }
        else
        {
            // The record is overwritten with an empty User rather than deleted, so the next Start
            // finds no usable name and hash.
            GameSaveManager.SaveEncrypted(new User(), defaultUserName, secretKey);
        }

        return true;
    }
}
