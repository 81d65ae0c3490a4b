// Stand-in for MonoMod's generated hooks of EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates.CaptainSupplyDrop
{
    public static class BaseCaptainSupplyDropState
    {
        public delegate void orig_OnEnter(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self);
        public static event hook_OnEnter OnEnter
        {
            // The target is looked up by name and the hook's parameter types, and no match throws
            // MissingMethodException; generated HookGen binds the method by handle instead.
            add => HookEndpointManager.Add(typeof(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState), "OnEnter", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState), "OnEnter", value);
        }

        public delegate void orig_Update(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self);
        public delegate void hook_Update(orig_Update orig, global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self);
        public static event hook_Update Update
        {
            add => HookEndpointManager.Add(typeof(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState), "Update", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState), "Update", value);
        }

        public delegate void orig_OnExit(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self);
        public delegate void hook_OnExit(orig_OnExit orig, global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self);
        public static event hook_OnExit OnExit
        {
            add => HookEndpointManager.Add(typeof(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState), "OnExit", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState), "OnExit", value);
        }
    }
}
