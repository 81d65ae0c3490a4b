// Stand-in for the Meltdown companion: the plug-in BepInEx loads (it subscribes the battery's handler), its items and its two kinds of irradiation (damage over time), each made once.
using BepInEx;
using Meltdown.Items.Green;
using Mods;
using R2API;
using RoR2;

namespace Meltdown
{
    [BepInPlugin("com.pittabread.Meltdown", "Meltdown", "1.0.0")]
    public class Meltdown : BaseUnityPlugin
    {
        public static readonly ItemSet items = new ItemSet();

        public static readonly Irradiation irradiated = new Irradiation("Irradiated");
        public static readonly Irradiation empoweredIrradiated = new Irradiation("EmpoweredIrradiated");

        private void Awake()
        {
            items.volatileThoriumBattery.Hooks();
        }

        /// <summary>The companion's items.</summary>
        public class ItemSet
        {
            public readonly VolatileThoriumBattery volatileThoriumBattery = new VolatileThoriumBattery();
        }

        /// <summary>A kind of irradiation: its buff, and its damage over time registered with the game (ticking like the game's stock kinds).</summary>
        public class Irradiation
        {
            public readonly BuffDef buffDef;
            public readonly DotController.DotIndex index;

            public Irradiation(string name)
            {
                buffDef = ModContent.Buff(name, canStack: true, isDebuff: true);
                index = DotAPI.RegisterDotDef(0.25f, 0.2f, DamageColorIndex.Item, buffDef);
            }
        }
    }
}
