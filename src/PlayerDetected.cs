/*
 * Holds a single public Detected flag for other components to read or set.
 */
using UnityEngine;

public class PlayerDetected : MonoBehaviour
{
    #region Settup

    public bool Detected;

    #endregion
}
