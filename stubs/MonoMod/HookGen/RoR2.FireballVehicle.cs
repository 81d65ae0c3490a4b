// Stand-in for MonoMod's generated hooks of RoR2.FireballVehicle: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class FireballVehicle
    {
        public delegate void orig_Awake(global::RoR2.FireballVehicle self);
        public delegate void hook_Awake(orig_Awake orig, global::RoR2.FireballVehicle self);
        public static event hook_Awake Awake
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.FireballVehicle), "Awake", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.FireballVehicle), "Awake", value);
        }

        public delegate void orig_FixedUpdate(global::RoR2.FireballVehicle self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::RoR2.FireballVehicle self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.FireballVehicle), "FixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.FireballVehicle), "FixedUpdate", value);
        }

        public delegate void orig_DetonateServer(global::RoR2.FireballVehicle self);
        public delegate void hook_DetonateServer(orig_DetonateServer orig, global::RoR2.FireballVehicle self);
        public static event hook_DetonateServer DetonateServer
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.FireballVehicle), "DetonateServer", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.FireballVehicle), "DetonateServer", value);
        }
    }
}
