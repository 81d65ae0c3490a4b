// Stand-in for MonoMod's generated hooks of EntityStates.LaserTurbine.AimState: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates.LaserTurbine
{
    public static class AimState
    {
        public delegate void orig_OnEnter(global::EntityStates.LaserTurbine.AimState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.LaserTurbine.AimState self);
        public static event hook_OnEnter OnEnter
        {
            // No matching method throws MissingMethodException at subscription here; HookGen binds
            // by handle.
            add => HookEndpointManager.Add(typeof(global::EntityStates.LaserTurbine.AimState), "OnEnter", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.LaserTurbine.AimState), "OnEnter", value);
        }
    }
}
