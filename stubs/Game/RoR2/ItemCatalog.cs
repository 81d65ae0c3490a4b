// Stand-in for the game: the item catalog, which indexes every item def.
using System;
using System.Collections.Generic;

namespace RoR2
{
    public static class ItemCatalog
    {
        private static readonly List<ItemDef> itemDefs = new List<ItemDef>();
        private static readonly Dictionary<string, ItemIndex> indexByName = new Dictionary<string, ItemIndex>();
        private static readonly Dictionary<ItemRelationshipType, ItemDef.Pair[]> relationships = new Dictionary<ItemRelationshipType, ItemDef.Pair[]>();

        public static int itemCount
        {
            get
            {
                StaticContent.EnsureLoaded();
                return itemDefs.Count;
            }
        }

        // The item pairs of each relationship type (e.g. which void item corrupts which item).
        public static Dictionary<ItemRelationshipType, ItemDef.Pair[]> itemRelationships
        {
            get
            {
                StaticContent.EnsureLoaded();
                return relationships;
            }
        }

        public static ItemDef GetItemDef(ItemIndex itemIndex)
        {
            StaticContent.EnsureLoaded();
            int index = (int)itemIndex;
            return index >= 0 && index < itemDefs.Count ? itemDefs[index] : null;
        }

        public static ItemIndex FindItemIndex(string name)
        {
            StaticContent.EnsureLoaded();
            return name != null && indexByName.TryGetValue(name, out ItemIndex itemIndex) ? itemIndex : ItemIndex.None;
        }

        // Gives the def the next index (a def already registered keeps its own) and a pickup.
        internal static void Register(ItemDef itemDef)
        {
            if (itemDefs.Contains(itemDef))
            {
                return;
            }
            itemDef.itemIndex = (ItemIndex)itemDefs.Count;
            itemDefs.Add(itemDef);
            indexByName[itemDef.name] = itemDef.itemIndex;
            PickupCatalog.Register(itemDef);
        }

        internal static void RegisterRelationshipType(ItemRelationshipType relationshipType)
        {
            if (!relationships.ContainsKey(relationshipType))
            {
                relationships[relationshipType] = Array.Empty<ItemDef.Pair>();
            }
        }
    }
}
