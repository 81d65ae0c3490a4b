// Stand-in for the Starstorm 2 companion: its item and buff defs that the plug-in names, each made once.
using Mods;
using RoR2;

namespace SS2
{
    public static class SS2Content
    {
        public static class Items
        {
            public static readonly ItemDef UraniumHorseshoe = ModContent.Item("UraniumHorseshoe", "SS2_ITEM_URANIUMHORSESHOE_NAME", "SS2_ITEM_URANIUMHORSESHOE_PICKUP", "SS2_ITEM_URANIUMHORSESHOE_DESC");
            public static readonly ItemDef CoffeeBag = ModContent.Item("CoffeeBag", "SS2_ITEM_COFFEEBAG_NAME", "SS2_ITEM_COFFEEBAG_PICKUP", "SS2_ITEM_COFFEEBAG_DESC");
            public static readonly ItemDef ShackledLamp = ModContent.Item("ShackledLamp", "SS2_ITEM_SHACKLEDLAMP_NAME", "SS2_ITEM_SHACKLEDLAMP_PICKUP", "SS2_ITEM_SHACKLEDLAMP_DESC");
        }

        public static class Buffs
        {
            /// <summary>One stack per coffee bean collected.</summary>
            public static readonly BuffDef BuffCoffeeBag = ModContent.Buff("BuffCoffeeBag", canStack: true);
        }
    }
}
