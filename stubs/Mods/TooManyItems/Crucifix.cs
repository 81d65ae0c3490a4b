// Stand-in for the TooManyItems companion: the Crucifix item and its tuning settings.
using Mods;
using RoR2;

namespace TooManyItems.Items.Lunar
{
    public static class Crucifix
    {
        public static readonly ItemDef itemDef = ModContent.Item("Crucifix", "ITEM_CRUCIFIX_NAME", "ITEM_CRUCIFIX_PICKUP", "ITEM_CRUCIFIX_DESC");

        /// <summary>Share of damage taken that the item removes.</summary>
        public static float percentDamageReduction;

        /// <summary>Share of max health the burn deals, and how much each extra stack takes off that share.</summary>
        public static float percentMaxHealthBurnAmount;
        public static float percentMaxHealthBurnAmountReduction;
    }
}
