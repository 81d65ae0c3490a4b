// Stand-in for the game: the catalog of master prefabs (the AI or player "brains" that spawn bodies).
using System.Collections.Generic;
using System.Linq;
using RoR2.CharacterAI;
using UnityEngine;

namespace RoR2
{
    public static class MasterCatalog
    {
        public readonly struct MasterIndex
        {
            // Kept one above the index, so that a default MasterIndex is none.
            private readonly int valuePlusOne;

            internal MasterIndex(int value) => valuePlusOne = value + 1;

            internal int value => valuePlusOne - 1;

            public override bool Equals(object obj) => obj is MasterIndex other && other.valuePlusOne == valuePlusOne;

            public override int GetHashCode() => valuePlusOne;
        }

        private static readonly List<GameObject> masterPrefabs = new List<GameObject>();

        // The masters of every registered master prefab.
        public static IEnumerable<CharacterMaster> allMasters => masterPrefabs.Select(prefab => prefab.GetComponent<CharacterMaster>());

        // Those of them that an AI drives.
        public static IEnumerable<CharacterMaster> allAiMasters => allMasters.Where(master => master.GetComponent<BaseAI>());

        public static GameObject GetMasterPrefab(MasterIndex masterIndex)
        {
            int index = masterIndex.value;
            return index >= 0 && index < masterPrefabs.Count ? masterPrefabs[index] : null;
        }

        // Each prefab's master takes the next index.
        internal static void Register(GameObject masterPrefab)
        {
            masterPrefab.GetComponent<CharacterMaster>().masterIndex = new MasterIndex(masterPrefabs.Count);
            masterPrefabs.Add(masterPrefab);
        }
    }
}
