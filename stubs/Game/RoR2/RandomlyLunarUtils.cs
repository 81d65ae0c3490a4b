// Stand-in for the game: the check that may turn a dropped pickup into a lunar one.
using System.Collections.Generic;
using System.Runtime.CompilerServices;

namespace RoR2
{
    public static class RandomlyLunarUtils
    {
        // No lunar replacement rule is part of this stand-in, so the pickup stays as it is; the
        // method is kept whole (not inlined) so that Harmony patches on it run.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static UniquePickup CheckForLunarReplacement(UniquePickup uniquePickup, Xoroshiro128Plus rng)
        {
            return uniquePickup;
        }

        // The same check over each pickup of a list, in place.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void CheckForLunarReplacementUniqueArray<TList>(TList uniquePickups, Xoroshiro128Plus rng) where TList : IList<UniquePickup>
        {
            for (int i = 0; i < uniquePickups.Count; i++)
            {
                uniquePickups[i] = CheckForLunarReplacement(uniquePickups[i], rng);
            }
        }
    }
}
