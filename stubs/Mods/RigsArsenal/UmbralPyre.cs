// Stand-in for the RigsArsenal companion: the Umbral Pyre void item and its settings.
using Mods;
using RoR2;

namespace RigsArsenal.Items.VoidItems
{
    public class UmbralPyre : Item
    {
        public static Setting<float> baseRange = new Setting<float>();
        public static Setting<float> rangePerStack = new Setting<float>();
        public static Setting<float> explosionDamage = new Setting<float>();
        public static Setting<float> burnDamage = new Setting<float>();
        public static Setting<float> explosionsPerSecond = new Setting<float>();

        /// <summary>A void item that corrupts the game's IgniteOnKill item.</summary>
        public UmbralPyre()
        {
            itemDef = ModContent.Item("UmbralPyre", "ITEM_UMBRALPYRE_NAME", "ITEM_UMBRALPYRE_PICKUP", "ITEM_UMBRALPYRE_DESCRIPTION");
            pureItemDef = RoR2Content.Items.IgniteOnKill;
        }
    }
}
