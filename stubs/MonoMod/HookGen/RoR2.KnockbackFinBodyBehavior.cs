// Stand-in for MonoMod's generated hooks of RoR2.KnockbackFinBodyBehavior: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class KnockbackFinBodyBehavior
    {
        public delegate void orig_FixedUpdate(global::RoR2.KnockbackFinBodyBehavior self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::RoR2.KnockbackFinBodyBehavior self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.KnockbackFinBodyBehavior), "FixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.KnockbackFinBodyBehavior), "FixedUpdate", value);
        }
    }
}
