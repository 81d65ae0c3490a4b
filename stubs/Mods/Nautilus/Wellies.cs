// Stand-in for the Nautilus companion: the Waterlogged Wellies item and the hook it registers.
using Mods;
using RoR2;

namespace Nautilus.Items
{
    public class Wellies
    {
        public readonly ItemDef ItemDef = ModContent.Item("Wellies", "NT_ITEM_WELLIES_NAME", "NT_ITEM_WELLIES_PICKUP", "NT_ITEM_WELLIES_DESC");

        /// <summary>
        /// The companion's hook for the item, as a lambda (the plug-in finds it by position and rewrites it
        /// by IL, which is not applied here). The companion's own rule in it is not part of the stand-in:
        /// the hook passes the game's call on unchanged.
        /// </summary>
        public void RegisterHooks()
        {
            On.RoR2.HealthComponent.TakeDamageProcess += (orig, self, damageInfo) => orig(self, damageInfo);
        }
    }
}
