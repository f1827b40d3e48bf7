using System;
using System.IO;
using System.Runtime.CompilerServices;
using System.Threading;
using Xunit;

// The engine stand-in keeps one scene per process, so test classes run one after another.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

internal static class TestSetup
{
    /// <summary>No test sends to the server addresses written in the code: requests go to a closed local port unless a test starts a server.</summary>
    [ModuleInitializer]
    internal static void PointServerAtThisMachine()
    {
        GameLibrary.UrlHelper.Server = "127.0.0.1:9";
    }

    /// <summary>Puts a recording xdg-open first on PATH, so that no browser opens; the returned call waits for the address it was handed.</summary>
    internal static Func<string> RecordSystemOpener()
    {
        var script = Path.Combine(Directory.CreateTempSubdirectory("opener").FullName, "xdg-open");
        File.WriteAllText(script, "#!/bin/sh\necho \"$1\" > \"$0.tmp\" && mv \"$0.tmp\" \"$0.log\"\n");
        File.SetUnixFileMode(script, UnixFileMode.UserRead | UnixFileMode.UserWrite | UnixFileMode.UserExecute);
        Environment.SetEnvironmentVariable("PATH", Path.GetDirectoryName(script) + ":" + Environment.GetEnvironmentVariable("PATH"));
        return () => SpinWait.SpinUntil(() => File.Exists(script + ".log"), 5000) ? File.ReadAllText(script + ".log").Trim() : null;
    }
}
