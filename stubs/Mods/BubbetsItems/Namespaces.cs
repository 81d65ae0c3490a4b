// Stand-in for the BubbetsItems companion: namespaces the plug-in imports but takes nothing from, each with one internal marker so it exists.
namespace BubbetsItems.Equipments
{
    internal static class NamespaceMarker
    {
    }
}

namespace BubbetsItems.Items.Utility.Instakill
{
    internal static class NamespaceMarker
    {
    }
}
