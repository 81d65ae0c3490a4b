// Stand-in for MonoMod's generated hooks of RoR2.EquipmentSlot: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class EquipmentSlot
    {
        public delegate void orig_Execute(global::RoR2.EquipmentSlot self);
        public delegate void hook_Execute(orig_Execute orig, global::RoR2.EquipmentSlot self);

        public static event hook_Execute Execute
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.EquipmentSlot), "Execute", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.EquipmentSlot), "Execute", value);
        }

        public delegate bool orig_PerformEquipmentAction(global::RoR2.EquipmentSlot self, global::RoR2.EquipmentDef equipmentDef);
        public delegate bool hook_PerformEquipmentAction(orig_PerformEquipmentAction orig, global::RoR2.EquipmentSlot self, global::RoR2.EquipmentDef equipmentDef);

        public static event hook_PerformEquipmentAction PerformEquipmentAction
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.EquipmentSlot), "PerformEquipmentAction", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.EquipmentSlot), "PerformEquipmentAction", value);
        }

        public delegate bool orig_FireCleanse(global::RoR2.EquipmentSlot self);
        public delegate bool hook_FireCleanse(orig_FireCleanse orig, global::RoR2.EquipmentSlot self);

        public static event hook_FireCleanse FireCleanse
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.EquipmentSlot), "FireCleanse", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.EquipmentSlot), "FireCleanse", value);
        }

        public delegate bool orig_FireGainArmor(global::RoR2.EquipmentSlot self);
        public delegate bool hook_FireGainArmor(orig_FireGainArmor orig, global::RoR2.EquipmentSlot self);

        public static event hook_FireGainArmor FireGainArmor
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.EquipmentSlot), "FireGainArmor", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.EquipmentSlot), "FireGainArmor", value);
        }

        public delegate bool orig_FireGateway(global::RoR2.EquipmentSlot self);
        public delegate bool hook_FireGateway(orig_FireGateway orig, global::RoR2.EquipmentSlot self);

        public static event hook_FireGateway FireGateway
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.EquipmentSlot), "FireGateway", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.EquipmentSlot), "FireGateway", value);
        }

        public delegate bool orig_FireHealAndRevive(global::RoR2.EquipmentSlot self);
        public delegate bool hook_FireHealAndRevive(orig_FireHealAndRevive orig, global::RoR2.EquipmentSlot self);

        public static event hook_FireHealAndRevive FireHealAndRevive
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.EquipmentSlot), "FireHealAndRevive", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.EquipmentSlot), "FireHealAndRevive", value);
        }

        public delegate bool orig_FirePassiveHealing(global::RoR2.EquipmentSlot self);
        public delegate bool hook_FirePassiveHealing(orig_FirePassiveHealing orig, global::RoR2.EquipmentSlot self);

        public static event hook_FirePassiveHealing FirePassiveHealing
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.EquipmentSlot), "FirePassiveHealing", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.EquipmentSlot), "FirePassiveHealing", value);
        }

        public delegate bool orig_FireRecycle(global::RoR2.EquipmentSlot self);
        public delegate bool hook_FireRecycle(orig_FireRecycle orig, global::RoR2.EquipmentSlot self);

        public static event hook_FireRecycle FireRecycle
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.EquipmentSlot), "FireRecycle", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.EquipmentSlot), "FireRecycle", value);
        }

        /// <summary>
        /// Unlike MonoMod's generated hooks, this stub declares this orig delegate with no matching
        /// hook delegate or event.
        /// </summary>
        public delegate void orig_OnEquipmentExecuted_byte_byte_EquipmentIndex(global::RoR2.EquipmentSlot self, byte slot, byte set, global::RoR2.EquipmentIndex equipmentIndex);
    }
}

namespace IL.RoR2
{
    public static class EquipmentSlot
    {
        public static event ILContext.Manipulator FireMissile
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.EquipmentSlot), "FireMissile", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.EquipmentSlot), "FireMissile", value);
        }
    }
}
