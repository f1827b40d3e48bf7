// Placeholder types for namespaces that src files import but that hold none of the game's types
// here; a using of an empty namespace does not compile.

namespace GameLibrary.AttachableObjects
{
    // Only imported (PooledObjectGroup).
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameLibrary.Enums
{
    // Only imported (SychronizedNotifyComponent).
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameLibrary.Extensions
{
    // Only imported (LayerController, TranslationManager, RPCExtended, SychronizedNotifyComponent).
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameLibrary.ErsteKlasse
{
    // Only imported (PlayGhostSession, SetCurrentGhostSession).
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameLibrary.Mathematics
{
    // Only imported (SetCurrentGhostSession).
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameLibrary.Internet
{
    // Only imported (ProcessStart).
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameLibrary.Persistence.Core
{
    // Only imported (ActionBase, LevelSelection, LoadLevel).
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameLibrary.WillGlowTheWisp.Outsourced
{
    // Only imported (PlayGhostSession, SetCurrentGhostSession).
    internal static class NamespacePlaceholder
    {
    }
}

namespace GameLibrary.WillGlowTheWisp.Steam
{
    // Only imported (ActionBase, LevelSelection, LoadLevel).
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityExtension.SceneManagement
{
    // Only imported (PlayGhostSession, SetCurrentGhostSession).
    internal static class NamespacePlaceholder
    {
    }
}
