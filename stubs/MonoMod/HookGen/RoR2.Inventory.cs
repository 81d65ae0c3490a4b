// Stand-in for MonoMod's generated hooks of RoR2.Inventory: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.RoR2
{
    public static class Inventory
    {
        public static event ILContext.Manipulator CalculateEquipmentCooldownScale
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.Inventory), "CalculateEquipmentCooldownScale", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.Inventory), "CalculateEquipmentCooldownScale", value);
        }
    }
}
