// Stand-in for MonoMod's generated hooks of RoR2.HealthPickup: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class HealthPickup
    {
        public delegate void orig_OnTriggerStay(global::RoR2.HealthPickup self, global::UnityEngine.Collider other);
        public delegate void hook_OnTriggerStay(orig_OnTriggerStay orig, global::RoR2.HealthPickup self, global::UnityEngine.Collider other);
        public static event hook_OnTriggerStay OnTriggerStay
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealthPickup), "OnTriggerStay", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealthPickup), "OnTriggerStay", value);
        }
    }
}
