// Stand-in for the Nautilus companion: the Observer's Eye item and the hooks it registers.
using System;
using System.Reflection;
using Mods;
using MonoMod.RuntimeDetour;
using RoR2;

namespace Nautilus.Items
{
    public class ObserversEye
    {
        public readonly ItemDef ItemDef = ModContent.Item("ObserversEye", "NT_ITEM_OBSERVERSEYE_NAME", "NT_ITEM_OBSERVERSEYE_PICKUP", "NT_ITEM_OBSERVERSEYE_DESC");

        // The item's stack count in an inventory.
        private Func<Inventory, float> stacksIn;

        /// <summary>
        /// The companion's hooks for the item, as lambdas (the plug-in finds them by position and rewrites
        /// them by IL, which is not applied here). The companion's own rules in them are not part of the
        /// stand-in: each hook passes the game's call on unchanged. The game stand-in has no
        /// EquipmentSlot.OnEquipmentExecuted, so registering the second hook throws.
        /// </summary>
        public void RegisterHooks()
        {
            On.RoR2.CharacterBody.OnInventoryChanged += (orig, self) => orig(self);
            new Hook(typeof(EquipmentSlot).GetMethod("OnEquipmentExecuted", BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, new[] { typeof(byte), typeof(byte), typeof(EquipmentIndex) }, null),
                (Action<On.RoR2.EquipmentSlot.orig_OnEquipmentExecuted_byte_byte_EquipmentIndex, EquipmentSlot, byte, byte, EquipmentIndex>)((orig, self, slot, set, index) => orig(self, slot, set, index)));
            stacksIn = inventory =>
            {
                float stacks = inventory.GetItemCountEffective(ItemDef);
                return stacks;
            };
            On.RoR2.CharacterMaster.GetDeployableSameSlotLimit += (orig, self, slot) => orig(self, slot);
        }
    }
}
