// Stand-in for MonoMod's generated hooks of RoR2.LaserTurbineController: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class LaserTurbineController
    {
        public delegate void orig_OnOwnerKilledOtherServer(global::RoR2.LaserTurbineController self);
        public delegate void hook_OnOwnerKilledOtherServer(orig_OnOwnerKilledOtherServer orig, global::RoR2.LaserTurbineController self);
        public static event hook_OnOwnerKilledOtherServer OnOwnerKilledOtherServer
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.LaserTurbineController), "OnOwnerKilledOtherServer", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.LaserTurbineController), "OnOwnerKilledOtherServer", value);
        }
    }
}
