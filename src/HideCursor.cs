/*
 * Hides the system cursor in built players but leaves it visible in the editor; Stop shows it
 * again.
 */
using GameLibrary;
using UnityEngine;

/// <summary>Hides the cursor in the game</summary>
public class HideCursor : ActionBase
{
    #region Action Overrides

    protected override bool Execute()
    {
        // In the editor, Execute still reports success.
        if (Application.isEditor)
        {
            return true;
        }
        Cursor.visible = false;
        return true;
    }

    #endregion

    #region Action Overrides

    protected override bool Stop()
    {
        Cursor.visible = true;
        return true;
    }

    #endregion
}
