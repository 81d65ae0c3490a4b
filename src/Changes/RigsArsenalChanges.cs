/*
 * Re-registers the void corruption pairs for RigsArsenal items and rewrites Umbral Pyre's
 * description. When pyreEnable is set, Initialize replaces the first lambda found in
 * RigsArsenal.SetupVoidItem with IL_RigsSetupVoidItem. The delegate from that hook adds each void
 * item's contagion pair to the item catalog before letting ContagiousItemManager.Init run.
 * OnRigsSetupVoidItem does the same pairing over a given list but does not call any original.
 */
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using HarmonyLib;
using MonoMod;
using R2API;
using RigsArsenal;
using RigsArsenal.Items;
using RigsArsenal.Items.VoidItems;
using RoR2;
using RoR2.ExpansionManagement;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using Mono.Cecil.Cil;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using UnityEngine;
using System.Runtime.CompilerServices;

namespace GalvoVel.Changes
{
    public static class RigsArsenalChanges
    {
        /// <summary>
        /// Does nothing unless pyreEnable is set. The hook targets entry 0 of the anonymous method
        /// list, so that list must not be empty.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            if (VoidConfigs.pyreEnable.Value)
            {
                List<MethodInfo> anonMethods = Utils.GetAnonymousMethods(typeof(RigsArsenal.RigsArsenal), "SetupVoidItem");
                foreach (var method in anonMethods)
                {
                    Log.Message(method?.ToString() + " " + method.GetParameters()?.ToString());
                }
                MethodInfo setupLambda = anonMethods[0];
                if (setupLambda != null)
                {
                    rigsVoidHook = new ILHook(setupLambda, IL_RigsSetupVoidItem);
                    Log.Message("Success!");
                }
                string stackDesc = Utils.GetStackDesc(VoidConfigs.coreDurationStack.Value, "s");
                // The shown range is the base range plus one stack's range, which is the range at
                // one stack. Example: baseRange 10 and rangePerStack 2.5 display 12.5m. The word
                // "time" is used only when explosionsPerSecond is exactly 1.
                string umbralDesc = string.Format($"<style=cDeath>Burn</style> all enemies within <style=cIsUtility>{UmbralPyre.baseRange.Value + UmbralPyre.rangePerStack.Value}m</style> <style=cStack>(+{UmbralPyre.rangePerStack.Value}m per stack)</style> " +
                    $"for <style=cIsDamage>{UmbralPyre.explosionDamage.Value * 100}%</style> base damage, and <style=cIsDamage>ignite</style> them for <style=cIsDamage>{UmbralPyre.burnDamage.Value * 100}%</style> <style=cStack>(+{UmbralPyre.burnDamage.Value * 100}% per stack)</style> base damage. Triggers " +
                    $"<style=cIsUtility>{UmbralPyre.explosionsPerSecond.Value} ") + ((UmbralPyre.explosionsPerSecond.Value == 1) ? "time" : "times") + " per second</style>. <style=cIsVoid>Corrupts all Bolstering Lanterns</style>.";
                LanguageAPI.AddOverlay("ITEM_UMBRALPYRE_DESCRIPTION", umbralDesc);
                string umbralPickup = string.Format($"Periodically damage and burn all nearby enemies. <style=cIsVoid>Corrupts all Bolstering Lanterns</style>.", Array.Empty<object>());
                LanguageAPI.AddOverlay("ITEM_UMBRALPYRE_PICKUP", umbralPickup);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RigsSetupVoidItem(ILContext il)
        {
            // replace Rigs var with lambda
            ILCursor c = new ILCursor(il);
            // Loads orig, the ContagiousItemManager.Init callback in argument 1, for the delegate.
            // The return emitted after it means the lambda's own body never runs.
            c.Emit(OpCodes.Ldarg_1);
            c.EmitDelegate<Action<On.RoR2.Items.ContagiousItemManager.orig_Init>>((orig) =>
            {
                foreach (var item in RigsArsenal.RigsArsenal.ItemList)
                {
                    // Items without a pure counterpart are skipped, so they get no pair and their
                    // requiredExpansion is left unchanged.
                    if (item.pureItemDef == null)
                    {
                        continue;
                    }
                    // This becomes null if no expansion has the nameToken DLC1_NAME.
                    item.itemDef.requiredExpansion = ExpansionCatalog.expansionDefs.FirstOrDefault((x) => { return (x.nameToken == "DLC1_NAME"); });
                    ItemDef pureItem = item.pureItemDef;
                    // Any pure item whose nameToken contains IGNITEONKILL is paired with
                    // DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy instead of its own pure
                    // item.
                    if (item.pureItemDef.nameToken.Contains("IGNITEONKILL"))
                    {
                        pureItem = DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy;
                        Log.Message("Success!");
                    }
                    ItemDef.Pair addedContagion = new ItemDef.Pair()
                    {
                        itemDef1 = pureItem,
                        itemDef2 = item.itemDef
                    };
                    // Replaces the relationship array with a copy that has one more pair, so each
                    // run of the loop appends again.
                    ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem] = ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem].AddToArray(addedContagion);
                }
                // orig is called only after every pair is in place, so Init reads the extended
                // relationship list.
                orig.Invoke();
            });
            c.Emit(OpCodes.Ret);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnRigsSetupVoidItem(Action<On.RoR2.Items.ContagiousItemManager.orig_Init, List<Item>> orig, List<Item> items)
        {
            foreach (var item in items)
            {
                if (item.pureItemDef == null)
                {
                    continue;
                }
                item.itemDef.requiredExpansion = ExpansionCatalog.expansionDefs.FirstOrDefault((x) => { return (x.nameToken == "DLC1_NAME"); });
                ItemDef pureItem = item.pureItemDef;
                if (item.pureItemDef.nameToken.Contains("IGNITEONKILL"))
                {
                    pureItem = DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy;
                    Log.Message("Success!");
                }
                ItemDef.Pair addedContagion = new ItemDef.Pair()
                {
                    itemDef1 = pureItem,
                    itemDef2 = item.itemDef
                };
                ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem] = ItemCatalog.itemRelationships[DLC1Content.ItemRelationshipTypes.ContagiousItem].AddToArray(addedContagion);
            }
        }

        
        /// <summary>
        /// Holds the Umbral Pyre setup hook; it stays null if the target entry was null or
        /// pyreEnable was off.
        /// </summary>
        private static MonoMod.RuntimeDetour.ILHook rigsVoidHook;
    }
}
