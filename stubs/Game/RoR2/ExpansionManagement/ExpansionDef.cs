// Stand-in for the game: the expansions (DLCs) and their catalog.
using System.Collections.Generic;
using UnityEngine;

namespace RoR2.ExpansionManagement
{
    /// <summary>
    /// The game's ExpansionDef also holds an icon and required entitlement.
    /// </summary>
    public class ExpansionDef : ScriptableObject
    {
        public string nameToken;
    }

    public static class ExpansionCatalog
    {
        private static readonly List<ExpansionDef> defs = new List<ExpansionDef>();

        public static IReadOnlyList<ExpansionDef> expansionDefs
        {
            get
            {
                StaticContent.EnsureLoaded();
                return defs;
            }
        }

        internal static void Register(ExpansionDef expansionDef) => defs.Add(expansionDef);
    }
}
