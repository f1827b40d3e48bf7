/*
 * Quits the running application when the action executes.
 */
using UnityEngine;
using Assets.Scripts;

public class Quit : ActionBase
{
	protected override bool Execute()
	{
        Application.Quit();
        return true;
    }
}
