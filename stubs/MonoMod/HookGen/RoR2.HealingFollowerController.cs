// Stand-in for MonoMod's generated hooks of RoR2.HealingFollowerController: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class HealingFollowerController
    {
        public delegate void orig_DoHeal(global::RoR2.HealingFollowerController self, float healFraction);
        public delegate void hook_DoHeal(orig_DoHeal orig, global::RoR2.HealingFollowerController self, float healFraction);
        public static event hook_DoHeal DoHeal
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealingFollowerController), "DoHeal", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealingFollowerController), "DoHeal", value);
        }
    }
}
