using System.Runtime.CompilerServices;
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
}
