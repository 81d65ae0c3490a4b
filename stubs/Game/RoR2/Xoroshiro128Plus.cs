// Stand-in for the game: its seeded random generator, a xoroshiro128+ seeded through splitmix64.
namespace RoR2
{
    public class Xoroshiro128Plus
    {
        private ulong state0;
        private ulong state1;

        public Xoroshiro128Plus(ulong seed)
        {
            ulong x = seed;
            state0 = SplitMix64(ref x);
            state1 = SplitMix64(ref x);
        }

        private static ulong SplitMix64(ref ulong x)
        {
            x += 0x9E3779B97F4A7C15ul;
            ulong z = x;
            z = (z ^ (z >> 30)) * 0xBF58476D1CE4E5B9ul;
            z = (z ^ (z >> 27)) * 0x94D049BB133111EBul;
            return z ^ (z >> 31);
        }

        private static ulong RotateLeft(ulong x, int k) => (x << k) | (x >> (64 - k));

        public ulong nextUlong
        {
            get
            {
                ulong s0 = state0;
                ulong s1 = state1;
                ulong result = s0 + s1;
                s1 ^= s0;
                state0 = RotateLeft(s0, 24) ^ s1 ^ (s1 << 16);
                state1 = RotateLeft(s1, 37);
                return result;
            }
        }

        /// <summary>A float in [0, 1).</summary>
        public float nextNormalizedFloat => (nextUlong >> 40) * (1f / (1 << 24));

        /// <summary>An int in [min, max); min when the range is empty.</summary>
        public int RangeInt(int minInclusive, int maxExclusive)
        {
            if (maxExclusive <= minInclusive)
            {
                return minInclusive;
            }
            ulong span = (ulong)((long)maxExclusive - minInclusive);
            return (int)(minInclusive + (long)(nextUlong % span));
        }
    }
}
