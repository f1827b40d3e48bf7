/*
 * Starts the configured process name through the operating system shell, so it can be opened by
 * its default handler.
 */
using Assets.Scripts;
using GameLibrary.Internet;
using System.Diagnostics;
using UnityEngine;

public class ProcessStart : ActionBase
{

    public string ProcessName;

	protected override bool Execute()
	{
        Process.Start(new ProcessStartInfo(ProcessName) { UseShellExecute = true });

        return true;
    }
}
