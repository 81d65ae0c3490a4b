// Stand-in for the R2API modding library: copies of prefabs made at run time.
using UnityEngine;

namespace R2API
{
    public static class PrefabAPI
    {
        /// <summary>
        /// A copy of the prefab, named as given. registerNetwork asks R2API to register the copy with the
        /// network so clients can spawn it; the run here is a single-player host with no clients, so there
        /// is nothing to register it with. The copy is a prefab kept out of the scene: its behaviours get no
        /// Awake, OnEnable or Start until it is instantiated.
        /// </summary>
        public static GameObject InstantiateClone(this GameObject g, string nameToSet, bool registerNetwork = true)
        {
            GameObject clone = g.CloneHierarchy();
            clone.isAsset = true;
            clone.name = nameToSet;
            return clone;
        }
    }
}
