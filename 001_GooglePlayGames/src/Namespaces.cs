// Namespaces the game's files import that hold none of the types they use; each needs one type to exist.

namespace Galretix.Framework.Resources
{
    /// <summary>
    /// Keeps the namespace that several files import.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}

namespace com.galretixgame.GoogleMobileAds
{
    /// <summary>
    /// Keeps the namespace that MainMenuScript imports.
    /// </summary>
    internal static class NamespaceMarker
    {
    }
}
