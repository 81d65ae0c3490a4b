// Stand-in for the game: the buff catalog, which indexes every buff def (the game's and those content packs add).
using System.Collections.Generic;
using System.Linq;

namespace RoR2
{
    public static class BuffCatalog
    {
        private static readonly List<BuffDef> buffDefs = new List<BuffDef>();

        public static int buffCount
        {
            get
            {
                StaticContent.EnsureLoaded();
                return buffDefs.Count;
            }
        }

        public static BuffIndex[] debuffBuffIndices
        {
            get
            {
                StaticContent.EnsureLoaded();
                return buffDefs.Where(buffDef => buffDef.isDebuff).Select(buffDef => buffDef.buffIndex).ToArray();
            }
        }

        public static BuffDef GetBuffDef(BuffIndex buffIndex)
        {
            StaticContent.EnsureLoaded();
            int index = (int)buffIndex;
            return index >= 0 && index < buffDefs.Count ? buffDefs[index] : null;
        }

        // Gives the def the next index; a def already registered keeps its own.
        internal static void Register(BuffDef buffDef)
        {
            if (buffDefs.Contains(buffDef))
            {
                return;
            }
            buffDef.buffIndex = (BuffIndex)buffDefs.Count;
            buffDefs.Add(buffDef);
        }
    }
}
