// Stand-in for MonoMod's generated hooks of EntityStates.VagrantNovaItem.RechargeState: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates.VagrantNovaItem
{
    public static class RechargeState
    {
        public delegate void orig_FixedUpdate(global::EntityStates.VagrantNovaItem.RechargeState self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::EntityStates.VagrantNovaItem.RechargeState self);
        public static event hook_FixedUpdate FixedUpdate
        {
            // Runs only where the stubbed method calls HookEndpointManager.Run; MonoMod detours
            // the method.
            add => HookEndpointManager.Add(typeof(global::EntityStates.VagrantNovaItem.RechargeState), "FixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.VagrantNovaItem.RechargeState), "FixedUpdate", value);
        }
    }
}
