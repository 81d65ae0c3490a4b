// Stand-in for the game: a drop table, which picks the pickups that drop (e.g. a boss's drop).
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2
{
    public class PickupDropTable : ScriptableObject
    {
        // Whether a drop may be replaced after it is picked (RandomlyLunarUtils).
        public bool canDropBeReplaced = true;
        // The pickups the table picks from, each equally likely.
        public List<PickupIndex> entries = new List<PickupIndex>();

        public UniquePickup GeneratePickup(Xoroshiro128Plus rng) =>
            HookEndpointManager.Run<On.RoR2.PickupDropTable.orig_GeneratePickup>(MethodBase.GetCurrentMethod(), GeneratePickupBody)(this, rng);

        // Fills dest with up to desiredCount different pickups; allowLoop lets it start over on the entries once all are taken.
        public void GenerateDistinctPickups(List<UniquePickup> dest, int desiredCount, Xoroshiro128Plus rng, bool allowLoop) =>
            HookEndpointManager.Run<On.RoR2.PickupDropTable.orig_GenerateDistinctPickups>(MethodBase.GetCurrentMethod(), GenerateDistinctPickupsBody)(this, dest, desiredCount, rng, allowLoop);

        private static UniquePickup GeneratePickupBody(PickupDropTable self, Xoroshiro128Plus rng)
        {
            if (self.entries.Count == 0)
            {
                return new UniquePickup(PickupIndex.none);
            }
            var pickup = new UniquePickup(self.entries[Pick(rng, self.entries.Count)]);
            return self.canDropBeReplaced ? RandomlyLunarUtils.CheckForLunarReplacement(pickup, rng) : pickup;
        }

        private static void GenerateDistinctPickupsBody(PickupDropTable self, List<UniquePickup> dest, int desiredCount, Xoroshiro128Plus rng, bool allowLoop)
        {
            var left = new List<PickupIndex>();
            for (int i = 0; i < desiredCount; i++)
            {
                if (left.Count == 0)
                {
                    if (i > 0 && !allowLoop)
                    {
                        break;
                    }
                    left.AddRange(self.entries);
                    if (left.Count == 0)
                    {
                        break;
                    }
                }
                int picked = Pick(rng, left.Count);
                dest.Add(new UniquePickup(left[picked]));
                left.RemoveAt(picked);
            }
            if (self.canDropBeReplaced)
            {
                RandomlyLunarUtils.CheckForLunarReplacementUniqueArray(dest, rng);
            }
        }

        private static int Pick(Xoroshiro128Plus rng, int count) => (int)(rng.nextUlong % (ulong)count);
    }
}
