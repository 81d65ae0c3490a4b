// Stand-in for the Meltdown companion: the Volatile Thorium Battery item and the controller an irradiated victim carries.
using System.Runtime.CompilerServices;
using Mods;
using RoR2;
using UnityEngine;

namespace Meltdown.Items.Green
{
    public class VolatileThoriumBattery
    {
        public readonly ItemDef itemDef = ModContent.Item("VolatileThoriumBattery", "ITEM_MELTDOWN_VOLATILETHORIUMBATTERY_NAME", "ITEM_MELTDOWN_VOLATILETHORIUMBATTERY_PICKUP", "ITEM_MELTDOWN_VOLATILETHORIUMBATTERY_DESCRIPTION");

        /// <summary>Chance per tick (percent) and damage share of the battery's burst.</summary>
        public float ChanceToProc;
        public float Damage;

        // The battery's burst on a server hit. The companion's own burst rule is not part of the stand-in,
        // and the plug-in only rewrites it by IL, which is not applied here.
        [MethodImpl(MethodImplOptions.NoInlining)]
        private void GlobalEventManager_onServerDamageDealt(DamageReport damageReport)
        {
        }

        /// <summary>Subscribes the battery's handler to the game's events, as the companion does when it loads.</summary>
        internal void Hooks()
        {
            GlobalEventManager.onServerDamageDealt += GlobalEventManager_onServerDamageDealt;
        }
    }

    /// <summary>Carried by an irradiated victim: the battery stacks of the body that irradiated it.</summary>
    public class VolatileThoriumBatteryController : MonoBehaviour
    {
        public int stacks;
        public CharacterBody attackerBody;
    }
}
