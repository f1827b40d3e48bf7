/*
 * Calls the button view's select or deselect handler, depending on the SelectButton flag.
 */
using UnityEngine;
using Assets.Scripts;

public class SelectButtonView : ActionBase
{
    public ButtonView ButtonView;
    public bool SelectButton;

    protected override bool Execute()
    {
        if(SelectButton)
        {
            ButtonView.OnSelected();
        }
        else
        {
            ButtonView.OnDeselect();
        }

        return true;
    }
}
