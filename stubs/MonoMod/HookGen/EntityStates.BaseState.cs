// Stand-in for MonoMod's generated hooks of EntityStates.BaseState: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates
{
    public static class BaseState
    {
        public delegate bool orig_RollCrit(global::EntityStates.BaseState self);
        public delegate bool hook_RollCrit(orig_RollCrit orig, global::EntityStates.BaseState self);
        public static event hook_RollCrit RollCrit
        {
            // Target found by name and parameter types; HookGen binds it by handle.
            add => HookEndpointManager.Add(typeof(global::EntityStates.BaseState), "RollCrit", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.BaseState), "RollCrit", value);
        }
    }
}
