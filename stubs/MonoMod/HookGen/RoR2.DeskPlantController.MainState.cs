// Stand-in for MonoMod's generated hooks of RoR2.DeskPlantController.MainState: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    /// <summary>
    /// Hooks for the nested MainState's OnEnter and FixedUpdate, each found by name and signature
    /// rather than by MonoMod's fixed handle.
    /// </summary>
    public static class DeskPlantController
    {
        public static class MainState
        {
            public delegate void orig_OnEnter(global::RoR2.DeskPlantController.MainState self);
            public delegate void hook_OnEnter(orig_OnEnter orig, global::RoR2.DeskPlantController.MainState self);
            public static event hook_OnEnter OnEnter
            {
                add => HookEndpointManager.Add(typeof(global::RoR2.DeskPlantController.MainState), "OnEnter", value);
                remove => HookEndpointManager.Remove(typeof(global::RoR2.DeskPlantController.MainState), "OnEnter", value);
            }

            public delegate void orig_FixedUpdate(global::RoR2.DeskPlantController.MainState self);
            public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::RoR2.DeskPlantController.MainState self);
            public static event hook_FixedUpdate FixedUpdate
            {
                add => HookEndpointManager.Add(typeof(global::RoR2.DeskPlantController.MainState), "FixedUpdate", value);
                remove => HookEndpointManager.Remove(typeof(global::RoR2.DeskPlantController.MainState), "FixedUpdate", value);
            }
        }
    }
}
