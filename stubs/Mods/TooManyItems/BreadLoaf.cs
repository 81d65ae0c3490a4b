// Stand-in for the TooManyItems companion: the Loaf of Bread item.
using Mods;
using RoR2;

namespace TooManyItems.Items.Tier1
{
    public static class BreadLoaf
    {
        public static readonly ItemDef itemDef = ModContent.Item("BreadLoaf", "ITEM_BREADLOAF_NAME", "ITEM_BREADLOAF_PICKUP", "ITEM_BREADLOAF_DESC");
    }
}
