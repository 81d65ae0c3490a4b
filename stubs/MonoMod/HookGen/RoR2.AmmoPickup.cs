// Stand-in for MonoMod's generated hooks of RoR2.AmmoPickup: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    /// <summary>
    /// Hooks on OnTriggerStay, found by name per add, unlike MonoMod's fixed handle.
    /// </summary>
    public static class AmmoPickup
    {
        public delegate void orig_OnTriggerStay(global::RoR2.AmmoPickup self, global::UnityEngine.Collider other);
        public delegate void hook_OnTriggerStay(orig_OnTriggerStay orig, global::RoR2.AmmoPickup self, global::UnityEngine.Collider other);
        public static event hook_OnTriggerStay OnTriggerStay
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.AmmoPickup), "OnTriggerStay", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.AmmoPickup), "OnTriggerStay", value);
        }
    }
}
