using UnityEngine;

/// <summary>
/// A gate for one button: holds while the button is not blocked. BlockInput blocks and unblocks
/// every gate of its button.
/// </summary>
public class IsInputBlocked : ConditionBase
{
    public ButtonNames ButtonName;
    public bool IsBlocked;

    public override bool Check()
    {
        return !this.IsBlocked;
    }
}
