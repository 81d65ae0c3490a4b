// Stand-in for MonoMod's generated hooks of EntityStates.VagrantNovaItem.ReadyState: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates.VagrantNovaItem
{
    public static class ReadyState
    {
        public delegate void orig_OnDamaged(global::EntityStates.VagrantNovaItem.ReadyState self, global::RoR2.DamageReport report);
        public delegate void hook_OnDamaged(orig_OnDamaged orig, global::EntityStates.VagrantNovaItem.ReadyState self, global::RoR2.DamageReport report);
        public static event hook_OnDamaged OnDamaged
        {
            // Found by name plus hook parameter types; HookGen binds the method by handle.
            add => HookEndpointManager.Add(typeof(global::EntityStates.VagrantNovaItem.ReadyState), "OnDamaged", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.VagrantNovaItem.ReadyState), "OnDamaged", value);
        }
    }
}
