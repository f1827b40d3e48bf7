using UnityEngine;

/// <summary>
/// The player's consent to send data to the server, kept in the PlayerPrefs; playing offline is
/// its opposite.
/// </summary>
public static class GDPR
{
    private const string TransmitDataKey = "GDPR.TransmitData";

    /// <summary>
    /// Whether data may be sent; yes until the player chooses to play offline.
    /// </summary>
    public static bool TransmitData
    {
        get
        {
            return PlayerPrefs.GetInt(TransmitDataKey, 1) == 1;
        }

        set
        {
            PlayerPrefs.SetInt(TransmitDataKey, value ? 1 : 0);
            PlayerPrefs.Save();
        }
    }
}
