// Stand-in for MonoMod's generated hooks of RoR2.ZiplineVehicle: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class ZiplineVehicle
    {
        public delegate void orig_OnPassengerExit(global::RoR2.ZiplineVehicle self, global::UnityEngine.GameObject passenger);
        public delegate void hook_OnPassengerExit(orig_OnPassengerExit orig, global::RoR2.ZiplineVehicle self, global::UnityEngine.GameObject passenger);
        public static event hook_OnPassengerExit OnPassengerExit
        {
            // The target is given by a name string here, while MonoMod's generated hook passes a
            // MethodBase.
            add => HookEndpointManager.Add(typeof(global::RoR2.ZiplineVehicle), "OnPassengerExit", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.ZiplineVehicle), "OnPassengerExit", value);
        }
    }
}
