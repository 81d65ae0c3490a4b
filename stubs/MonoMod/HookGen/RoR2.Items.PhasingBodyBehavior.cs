// Stand-in for MonoMod's generated hooks of RoR2.Items.PhasingBodyBehavior: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2.Items
{
    public static class PhasingBodyBehavior
    {
        public delegate void orig_FixedUpdate(global::RoR2.Items.PhasingBodyBehavior self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::RoR2.Items.PhasingBodyBehavior self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.PhasingBodyBehavior), "FixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.PhasingBodyBehavior), "FixedUpdate", value);
        }
    }
}
