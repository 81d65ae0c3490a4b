// Stand-in for the game: the catalog of body prefabs.
using System.Collections.Generic;

namespace RoR2
{
    public static class BodyCatalog
    {
        private static readonly List<UnityEngine.GameObject> bodyPrefabs = new List<UnityEngine.GameObject>();

        // The prefab the body was made from: the registered prefab of the same name, less the "(Clone)" that copies add.
        public static UnityEngine.GameObject FindBodyPrefab(CharacterBody body)
        {
            StaticContent.EnsureLoaded();
            if (!body)
            {
                return null;
            }
            string name = body.gameObject.name;
            while (name.EndsWith("(Clone)"))
            {
                name = name.Substring(0, name.Length - "(Clone)".Length);
            }
            return bodyPrefabs.Find(prefab => prefab.name == name);
        }

        // A prefab already registered is kept once.
        internal static void Register(UnityEngine.GameObject bodyPrefab)
        {
            if (!bodyPrefabs.Contains(bodyPrefab))
            {
                bodyPrefabs.Add(bodyPrefab);
            }
        }
    }
}
