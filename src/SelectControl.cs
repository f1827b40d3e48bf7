/*
 * Moves UI selection to the assigned selectable control.
 */
using UnityEngine;
using Assets.Scripts;
using UnityEngine.UI;

public class SelectControl : ActionBase
{

    public Selectable Selectable;

	protected override bool Execute()
	{
        Selectable.Select();

        return true;
    }
}
