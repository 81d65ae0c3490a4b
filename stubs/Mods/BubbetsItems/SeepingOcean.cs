// Stand-in for the BubbetsItems companion: the Seeping Ocean item.
using Mods;
using RoR2;

namespace BubbetsItems.Items.VoidLunar
{
    public class SeepingOcean : SharedBase
    {
        public readonly ItemDef ItemDef = ModContent.Item("SeepingOcean", "BUB_SEEPINGOCEAN_NAME", "BUB_SEEPINGOCEAN_PICKUP", "BUB_SEEPINGOCEAN_DESC");
    }
}
