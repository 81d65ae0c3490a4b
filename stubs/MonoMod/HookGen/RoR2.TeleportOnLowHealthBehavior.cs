// Stand-in for MonoMod's generated hooks of RoR2.TeleportOnLowHealthBehavior: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    /// <summary>
    /// Only four events are given here, while MonoMod's generated class has one for most methods of
    /// the type. Each event names its target by a string rather than by the MethodBase that MonoMod
    /// passes.
    /// </summary>
    public static class TeleportOnLowHealthBehavior
    {
        public delegate void orig_Start(global::RoR2.TeleportOnLowHealthBehavior self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.TeleportOnLowHealthBehavior self);
        public static event hook_Start Start
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.TeleportOnLowHealthBehavior), "Start", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.TeleportOnLowHealthBehavior), "Start", value);
        }

        public delegate void orig_TryAdd(global::RoR2.TeleportOnLowHealthBehavior self);
        public delegate void hook_TryAdd(orig_TryAdd orig, global::RoR2.TeleportOnLowHealthBehavior self);
        public static event hook_TryAdd TryAdd
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.TeleportOnLowHealthBehavior), "TryAdd", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.TeleportOnLowHealthBehavior), "TryAdd", value);
        }

        public delegate void orig_Update(global::RoR2.TeleportOnLowHealthBehavior self);
        public delegate void hook_Update(orig_Update orig, global::RoR2.TeleportOnLowHealthBehavior self);
        public static event hook_Update Update
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.TeleportOnLowHealthBehavior), "Update", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.TeleportOnLowHealthBehavior), "Update", value);
        }

        public delegate void orig_OnDisable(global::RoR2.TeleportOnLowHealthBehavior self);
        public delegate void hook_OnDisable(orig_OnDisable orig, global::RoR2.TeleportOnLowHealthBehavior self);
        public static event hook_OnDisable OnDisable
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.TeleportOnLowHealthBehavior), "OnDisable", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.TeleportOnLowHealthBehavior), "OnDisable", value);
        }
    }
}
