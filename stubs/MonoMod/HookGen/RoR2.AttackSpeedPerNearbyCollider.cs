// Stand-in for MonoMod's generated hooks of RoR2.AttackSpeedPerNearbyCollider: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    /// <summary>
    /// Start and UpdateValues hooks; each add searches by name and parameter types, throwing
    /// MissingMethodException if none matches.
    /// </summary>
    public static class AttackSpeedPerNearbyCollider
    {
        public delegate void orig_Start(global::RoR2.AttackSpeedPerNearbyCollider self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.AttackSpeedPerNearbyCollider self);
        public static event hook_Start Start
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.AttackSpeedPerNearbyCollider), "Start", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.AttackSpeedPerNearbyCollider), "Start", value);
        }

        public delegate void orig_UpdateValues(global::RoR2.AttackSpeedPerNearbyCollider self, int itemCount, out float diameter);
        public delegate void hook_UpdateValues(orig_UpdateValues orig, global::RoR2.AttackSpeedPerNearbyCollider self, int itemCount, out float diameter);
        public static event hook_UpdateValues UpdateValues
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.AttackSpeedPerNearbyCollider), "UpdateValues", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.AttackSpeedPerNearbyCollider), "UpdateValues", value);
        }
    }
}
