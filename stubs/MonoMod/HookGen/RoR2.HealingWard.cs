// Stand-in for MonoMod's generated hooks of RoR2.HealingWard: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class HealingWard
    {
        public delegate void orig_HealOccupants(global::RoR2.HealingWard self);
        public delegate void hook_HealOccupants(orig_HealOccupants orig, global::RoR2.HealingWard self);
        public static event hook_HealOccupants HealOccupants
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealingWard), "HealOccupants", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealingWard), "HealOccupants", value);
        }

        /// <summary>
        /// Unlike MonoMod's generated hooks, this stub gives orig_Update no hook delegate or event.
        /// </summary>
        public delegate void orig_Update(global::RoR2.HealingWard self);
    }
}
