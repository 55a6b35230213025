// Stand-in for plugins the game only imports (PlayMaker, Lion): each namespace needs one type to exist.

namespace HutongGames.PlayMaker
{
    /// <summary>
    /// Keeps the namespace that TeamSelection imports.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace Lion
{
    /// <summary>
    /// Keeps the namespace that StoryModeManager imports.
    /// </summary>
    internal static class NamespacePlaceholder
    {
    }
}
