// Stand-in for MonoMod's generated hooks of RoR2.Orbs.LightningStrikeOrb: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2.Orbs
{
    public static class LightningStrikeOrb
    {
        public delegate void orig_Begin(global::RoR2.Orbs.LightningStrikeOrb self);
        public delegate void hook_Begin(orig_Begin orig, global::RoR2.Orbs.LightningStrikeOrb self);
        public static event hook_Begin Begin
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Orbs.LightningStrikeOrb), "Begin", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Orbs.LightningStrikeOrb), "Begin", value);
        }
    }
}
