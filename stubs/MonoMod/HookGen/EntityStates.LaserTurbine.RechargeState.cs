// Stand-in for MonoMod's generated hooks of EntityStates.LaserTurbine.RechargeState: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates.LaserTurbine
{
    public static class RechargeState
    {
        public delegate void orig_OnEnter(global::EntityStates.LaserTurbine.RechargeState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.LaserTurbine.RechargeState self);
        public static event hook_OnEnter OnEnter
        {
            // Resolved by name and hook parameter types, so a mismatch throws; HookGen binds the
            // exact method by handle.
            add => HookEndpointManager.Add(typeof(global::EntityStates.LaserTurbine.RechargeState), "OnEnter", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.LaserTurbine.RechargeState), "OnEnter", value);
        }

        public delegate void orig_FixedUpdate(global::EntityStates.LaserTurbine.RechargeState self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::EntityStates.LaserTurbine.RechargeState self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpointManager.Add(typeof(global::EntityStates.LaserTurbine.RechargeState), "FixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.LaserTurbine.RechargeState), "FixedUpdate", value);
        }
    }
}
