// Stand-in for the Seeking the Void companion: namespaces the plug-in imports but takes nothing from, each with one internal marker so it exists.
namespace SeekingTheVoid.AwakenedElites.Items.Beetle
{
    internal static class NamespaceMarker
    {
    }
}

namespace SeekingTheVoid.AwakenedElites.Items.Wisp
{
    internal static class NamespaceMarker
    {
    }
}

namespace SeekingTheVoid.Modules.Artifacts
{
    internal static class NamespaceMarker
    {
    }
}
