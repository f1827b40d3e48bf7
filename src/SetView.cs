/*
 * Switches the shared MainViewModel to the configured View.
 */
using UnityEngine;

public class SetView : ActionBase
{
    public View View;

    protected override bool Execute()
    {
        MainViewModel.Instance.View = this.View;
        return true;
    }
}
