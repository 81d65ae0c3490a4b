// Stand-in for MonoMod's generated hooks of RoR2.PickupDropTable: its On events.
using System.Collections.Generic;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class PickupDropTable
    {
        /// <summary>
        /// GeneratePickup has only an orig delegate here, without the hook delegate and event that
        /// HookGen generates alongside it.
        /// </summary>
        public delegate global::RoR2.UniquePickup orig_GeneratePickup(global::RoR2.PickupDropTable self, global::RoR2.Xoroshiro128Plus rng);

        public delegate void orig_GenerateDistinctPickups(global::RoR2.PickupDropTable self, List<global::RoR2.UniquePickup> dest, int desiredCount, global::RoR2.Xoroshiro128Plus rng, bool allowLoop);
        public delegate void hook_GenerateDistinctPickups(orig_GenerateDistinctPickups orig, global::RoR2.PickupDropTable self, List<global::RoR2.UniquePickup> dest, int desiredCount, global::RoR2.Xoroshiro128Plus rng, bool allowLoop);
        public static event hook_GenerateDistinctPickups GenerateDistinctPickups
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.PickupDropTable), "GenerateDistinctPickups", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.PickupDropTable), "GenerateDistinctPickups", value);
        }
    }
}
