// Stand-in for the Meltdown companion: a namespace the plug-in imports but takes nothing from, with one internal marker so it exists.
namespace Meltdown.Items.Scrap.Uncommon
{
    internal static class NamespaceMarker
    {
    }
}
