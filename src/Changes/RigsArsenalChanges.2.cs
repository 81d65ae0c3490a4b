/*
 * When the pyre option is enabled, this hooks a method found inside RigsArsenal's SetupVoidItem
 * and replaces its body with one that registers void-corruption pairs before calling the orig
 * delegate it receives. It then overlays the Umbral Pyre description and pickup text with values
 * from the config. Pure items whose name token contains IGNITEONKILL are paired with
 * AttackSpeedPerNearbyAllyOrEnemy instead of themselves. OnRigsSetupVoidItem runs the same pairing
 * over a list it is passed, without calling orig.
 */
using BepInEx.Configuration;
using Mono.Cecil.Cil;
using On.RoR2.Items;
using R2API;
using RigsArsenal;
using RigsArsenal.Items;
using RigsArsenal.Items.VoidItems;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using static RigsArsenal.Items.VoidItems.DistantComms;
using static RigsArsenal.Items.VoidItems.UmbralPyre;
using static RigsArsenal.Items.VoidItems.UnstableLuggage;
using Console = System.Console;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using MonoMod.Utils;
using System.Reflection;
using RoR2.ExpansionManagement;
using RoR2;
using UnityEngine;
using RoR2.Projectile;
using HarmonyLib;

namespace GalvoVel.Changes
{
    public static class RigsArsenalChanges
    {

        private static ILHook rigsVoidHook;
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize() 
        {

            if (Main.pyreEnable.Value)
            {
                
                // Each method Main.GetAnonymousMethods returns for SetupVoidItem is logged with
                // its parameters, and the first one in the list becomes the hook target.
                List<MethodInfo> allFoobar = Main.GetAnonymousMethods(typeof(RigsArsenal.RigsArsenal), "SetupVoidItem");
            foreach (var foobar in allFoobar)
                    Log.Message(foobar + " " + foobar.GetParameters());
                MethodInfo original = allFoobar[0];
            if (original != null)
                {
                    // The hook object is kept in a static field so it stays referenced after
                    // Initialize returns.
                    rigsVoidHook = new ILHook(original, IL_RigsSetupVoidItem);
                    Log.Message("Success!");
                }

                string burnStack = Main.GetStackDesc(Main.coreDurationStack.Value, "s");
                // The range shown is the base plus one stack, so a base of 10 with 5 per stack
                // reads "15m (+5m per stack)". Damage values are scaled by 100, so 0.5 reads 50%,
                // and "time" is singular only when explosions per second equals 1.
                string text = string.Format("<style=cDeath>Burn</style> all enemies within <style=cIsUtility>{0}m</style> <style=cStack>(+{1}m per stack)</style> for <style=cIsDamage>{2}%</style> base damage, and <style=cIsDamage>ignite</style> them for <style=cIsDamage>{3}%</style> <style=cStack>(+{4}% per stack)</style> base damage. Triggers <style=cIsUtility>{5} ", (UmbralPyre.baseRange.Value + UmbralPyre.rangePerStack.Value), UmbralPyre.rangePerStack.Value, UmbralPyre.explosionDamage.Value * 100, UmbralPyre.burnDamage.Value * 100, UmbralPyre.burnDamage.Value * 100, UmbralPyre.explosionsPerSecond.Value) + ((UmbralPyre.explosionsPerSecond.Value == 1) ? "time" : "times") + " per second</style>. <style=cIsVoid>Corrupts all Bolstering Lanterns</style>.";
                LanguageAPI.AddOverlay("ITEM_UMBRALPYRE_DESCRIPTION", text);

                string pickupText = string.Format("Periodically damage and burn all nearby enemies. <style=cIsVoid>Corrupts all Bolstering Lanterns</style>.", new object[0]);
                LanguageAPI.AddOverlay("ITEM_UMBRALPYRE_PICKUP", pickupText);




            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RigsSetupVoidItem(ILContext il)
        {

            // The cursor starts at the top of the body, so the emitted code runs first and the Ret
            // emitted below returns before any original instructions run.
            ILCursor c = new ILCursor(il);
            // Argument 1 of the hooked method is pushed here and taken by the delegate as orig.
            c.Emit(OpCodes.Ldarg_1);

            c.EmitDelegate<Action<ContagiousItemManager.orig_Init>>((orig) =>
            {
                foreach (Item item in RigsArsenal.RigsArsenal.ItemList)
                {
                    if (item.pureItemDef == null) continue;
                    // This is null if no expansion has the DLC1_NAME token.
                    item.itemDef.requiredExpansion = ExpansionCatalog.expansionDefs.FirstOrDefault(x => x.nameToken == "DLC1_NAME");
                    var t = item.pureItemDef.nameToken.Contains("IGNITEONKILL") ? DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy : item.pureItemDef;
                    if (item.pureItemDef.nameToken.Contains("IGNITEONKILL")) Log.Message("Success!");
                    ItemDef.Pair contagiousItemPair = new ItemDef.Pair
                    {
                        itemDef1 = t,
                        itemDef2 = item.itemDef
                    };

                    // AddToArray gives back a new array with the pair appended, so the catalog
                    // entry must be reassigned. Each call appends, and nothing checks for a pair
                    // already present.
                    ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem] = ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem].AddToArray(contagiousItemPair);
                }
                // orig is called only after every pair is added, so its initialization sees them.
                orig();
            });


            c.Emit(OpCodes.Ret);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnRigsSetupVoidItem(Action<ContagiousItemManager.orig_Init, List<Item>> orig, List<Item> items)
        {
            foreach (Item item in items)
            {
                if (item.pureItemDef == null) continue;
                item.itemDef.requiredExpansion = ExpansionCatalog.expansionDefs.FirstOrDefault(x => x.nameToken == "DLC1_NAME");

                var t = item.pureItemDef.nameToken.Contains("IGNITEONKILL") ? DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy : item.pureItemDef;
                if (item.pureItemDef.nameToken.Contains("IGNITEONKILL")) Log.Message("Success!");
                ItemDef.Pair contagiousItemPair = new ItemDef.Pair
                {
                    itemDef1 = t,
                    itemDef2 = item.itemDef
                };

                ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem] = ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem].AddToArray(contagiousItemPair);
            }
        }

    }
}
