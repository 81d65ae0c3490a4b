// Stand-in for the RigsArsenal companion: its item list and the setup of its void items' corruptions.
using System;
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour;
using RigsArsenal.Items;
using RigsArsenal.Items.VoidItems;
using RoR2;
using RoR2.Items;

namespace RigsArsenal
{
    public static class RigsArsenal
    {
        /// <summary>The companion's items, made once each.</summary>
        public static readonly List<Item> ItemList = new List<Item> { new UmbralPyre() };

        /// <summary>
        /// Hooks the game's start of item corruption so that, before it reads the pairs, each void item of the
        /// list is paired with the item it corrupts. (The game stand-in's ContagiousItemManager.Init runs no
        /// hook chain, so the hook is kept but not run there.)
        /// </summary>
        public static void SetupVoidItem()
        {
            new Hook(typeof(ContagiousItemManager).GetMethod(nameof(ContagiousItemManager.Init), BindingFlags.Public | BindingFlags.Static),
                (Action<On.RoR2.Items.ContagiousItemManager.orig_Init>)(orig =>
                {
                    foreach (Item item in ItemList)
                    {
                        if (item.pureItemDef == null)
                        {
                            continue;
                        }
                        ItemDef.Pair[] pairs = ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem];
                        Array.Resize(ref pairs, pairs.Length + 1);
                        pairs[pairs.Length - 1] = new ItemDef.Pair { itemDef1 = item.pureItemDef, itemDef2 = item.itemDef };
                        ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem] = pairs;
                    }
                    orig();
                }));
        }
    }
}
