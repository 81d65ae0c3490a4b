// Stand-in for the BubbetsItems companion: the base of its items, each made once, and the lookup of the one made.
using System.Collections.Generic;

namespace BubbetsItems
{
    public abstract class SharedBase
    {
        // The companion's items, made once each when the companion is first used.
        private static readonly List<SharedBase> instances = new List<SharedBase>
        {
            new Items.BarrierItems.BoneVisor(),
            new Items.VoidLunar.SeepingOcean()
        };

        /// <summary>The companion's one instance of T; false (and null) when it has none.</summary>
        public static bool TryGetInstance<T>(out T instance) where T : SharedBase
        {
            foreach (SharedBase shared in instances)
            {
                if (shared is T found)
                {
                    instance = found;
                    return true;
                }
            }
            instance = null;
            return false;
        }
    }
}
