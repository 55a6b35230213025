// Stand-in for Unity namespaces the game only imports: one internal placeholder type each so the using directives compile.
namespace TMPro
{
    /// <summary>Keeps the namespace (TextMesh Pro) in existence; nothing from it is used.</summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.SceneManagement
{
    /// <summary>Keeps the namespace in existence; scenes are loaded through Application.</summary>
    internal static class NamespacePlaceholder
    {
    }
}

namespace UnityEngine.SocialPlatforms.GameCenter
{
    /// <summary>Keeps the namespace (iOS Game Center) in existence; nothing from it is used.</summary>
    internal static class NamespacePlaceholder
    {
    }
}
