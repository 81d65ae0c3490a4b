// Stand-in for MonoMod's generated hooks of RoR2.Items.WardOnLevelManager: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2.Items
{
    public static class WardOnLevelManager
    {
        public delegate void orig_Init();
        public delegate void hook_Init(orig_Init orig);
        public static event hook_Init Init
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.WardOnLevelManager), "Init", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.WardOnLevelManager), "Init", value);
        }
    }
}
