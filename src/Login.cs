using GameLibrary.LanvoFenCommunication.DataObjects;
using UnityEngine;

/// <summary>
/// The login view; it holds the credentials remembered from the last login.
/// </summary>
public class Login : MonoBehaviour
{
    /// <summary>
    /// The user saved by "remember me", for the login action.
    /// </summary>
    public User RememberedUser { get; set; }
}
