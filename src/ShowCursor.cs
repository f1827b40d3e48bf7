/*
 * Shows or hides the system mouse cursor according to Visible.
 */
using UnityEngine;

public class ShowCursor : ActionBase
{
    public bool Visible;
    protected override bool Execute()
    {
        Cursor.visible = this.Visible;
        return true;
    }
}
