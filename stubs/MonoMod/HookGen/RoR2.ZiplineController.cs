// Stand-in for MonoMod's generated hooks of RoR2.ZiplineController: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class ZiplineController
    {
        public delegate void orig_RebuildZiplineVehicle(global::RoR2.ZiplineController self);
        public delegate void hook_RebuildZiplineVehicle(orig_RebuildZiplineVehicle orig, global::RoR2.ZiplineController self);
        public static event hook_RebuildZiplineVehicle RebuildZiplineVehicle
        {
            // The target is named by a string here, where MonoMod's generated code passes a
            // MethodBase.
            add => HookEndpointManager.Add(typeof(global::RoR2.ZiplineController), "RebuildZiplineVehicle", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.ZiplineController), "RebuildZiplineVehicle", value);
        }
    }
}
