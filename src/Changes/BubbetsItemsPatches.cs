/*
 * Two Harmony patches for items from the BubbetsItems pack, each doing nothing unless that pack is
 * present and its config switch is on. The postfix rewrites the barrier decay rate for bodies that
 * carry BoneVisor buffs. The prefix may swap an item drop for a void item of the matching tier
 * while Seeping Ocean is counted anywhere by Util.GetItemCountGlobal, and it skips the game's own
 * lunar replacement when it does.
 */
using BubbetsItems.Items.Utility;
using HarmonyLib;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using System;
using RoR2;
using System.Runtime.CompilerServices;
using RoR2.UI;
using RoR2.Items;
using UnityEngine;
using Object = UnityEngine.Object;
using BepInEx.Bootstrap;
using MonoMod.RuntimeDetour;
using System.Collections.Generic;
using static GalvoVel.Changes.Configs;
using BubbetsItems;
using BubbetsItems.Items;
using static UnityEngine.UI.GridLayoutGroup;
using static UnityEngine.UI.Image;
using BubbetsItems.Items.Utility.Instakill;
using BubbetsItems.Equipments;
using R2API;
using static LegacyResourcesAPI;
using Random = System.Random;
using BubbetsItems.Items.BarrierItems;
using GalvoVel.Modules;
using BubbetsItems.Items.VoidLunar;
using Unity.Collections;

namespace GalvoVel.Changes
{
    [HarmonyPatch(typeof(HealthComponent), nameof(HealthComponent.GetBarrierDecayRate))]
    internal class BubbetBarrierPatch
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        [HarmonyPostfix]
        public static void Postfix(HealthComponent __instance, ref float __result)
        {
            var body = __instance.body;
            if (!body)
                return;
            var inventory = body.inventory;
            if (!inventory)
                return;
            if (Configs.HasBubbetsItems && CommonConfigs.boneVisorEnable.Value)
            {
                if (!SharedBase.TryGetInstance(out BoneVisor visorClass))
                    return;
                var visorCount = inventory.GetItemCountEffective(visorClass.ItemDef);
                visorCount = visorCount > 0 ? visorCount : 1;
                var visorBuffs = body.GetBuffCount(BoneVisor.BuffDef);
                // Without visor buffs the game's own decay rate is kept.
                if (!(visorBuffs > 0))
                    return;
                var percent = (float)visorBuffs;
                var max = body.maxBarrier;
                // At or above max, the rate equals the overflow, so the excess is removed. Below
                // max, the rate is negative at 1% of max per buff, which the decay step subtracts,
                // so barrier grows; for example, max 200 with 3 buffs gives a rate of -6.
                if (__instance.barrier >= max)
                    __result = (__instance.barrier - max);
                else
                    __result = (-0.01f * max) * percent;
            }
        }
    }
    /// <summary>
    /// Harmony binds uniquePickup and rng by parameter name, so they must keep the patched method's
    /// names. Returning true lets the original run, while returning false keeps the __result set
    /// here.
    /// </summary>
    [HarmonyPatch(typeof(RandomlyLunarUtils), nameof(RandomlyLunarUtils.CheckForLunarReplacement), new Type[] {typeof(UniquePickup), typeof(Xoroshiro128Plus)})]
    internal class SeepingOceanPatch
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        [HarmonyPrefix]
        public static bool Prefix(UniquePickup uniquePickup, Xoroshiro128Plus rng, ref UniquePickup __result)
        {
            if (!Configs.HasBubbetsItems || !LunarConfigs.seepingEnable.Value)
                return true;

            var pickup = PickupCatalog.GetPickupDef(uniquePickup.pickupIndex);
            if (!SharedBase.TryGetInstance(out SeepingOcean seepingClass))
                return true;

            var seepingCount = Util.GetItemCountGlobal(seepingClass.ItemDef.itemIndex, false);

            if (seepingCount <= 0)
                return true;

            // The lists start null on every call, so each matching branch builds and shuffles a
            // fresh copy of the run's void drop list for that tier.
            List<PickupIndex> voidItems1 = null;
            List<PickupIndex> voidItems2 = null;
            List<PickupIndex> voidItems3 = null;
            List<PickupIndex> voidItemsBoss = null;
            
            var replaced = false;

            var chance = Utils.GetStackedStats(LunarConfigs.seepingChance.Value, LunarConfigs.seepingChanceStack.Value, seepingCount);
            // Only items are eligible, never equipment. nextNormalizedFloat lies in [0,1), so a
            // stacked chance of 1 or more always passes.
            if (pickup.equipmentIndex == EquipmentIndex.None && pickup.itemIndex != ItemIndex.None && rng.nextNormalizedFloat < chance)
            {
                List<PickupIndex> voids = null;
                if (BubbetsItemsChanges.CanReplaceTier1(pickup))
                {
                    if (voidItems1 == null)
                    {
                        voidItems1 = new List<PickupIndex>(Run.instance.availableVoidTier1DropList);
                        Util.ShuffleList(voidItems1, rng);
                    }

                    replaced = true;
                    voids = voidItems1;
                }
                else if (BubbetsItemsChanges.CanReplaceTier2(pickup))
                {
                    if (voidItems2 == null)
                    {
                        voidItems2 = new List<PickupIndex>(Run.instance.availableVoidTier2DropList);
                        Util.ShuffleList(voidItems2, rng);
                    }

                    replaced = true;
                    voids = voidItems2;
                }
                else if (BubbetsItemsChanges.CanReplaceTier3(pickup))
                {
                    if (voidItems3 == null)
                    {
                        voidItems3 = new List<PickupIndex>(Run.instance.availableVoidTier3DropList);
                        Util.ShuffleList(voidItems3, rng);
                    }

                    replaced = true;
                    voids = voidItems3;
                }
                else if (BubbetsItemsChanges.CanReplaceBossTier(pickup))
                {
                    if (voidItemsBoss == null)
                    {
                        voidItemsBoss = new List<PickupIndex>(Run.instance.availableVoidBossDropList);
                        Util.ShuffleList(voidItemsBoss, rng);
                    }

                    replaced = true;
                    voids = voidItemsBoss;
                }

                // Index 0 of the freshly shuffled copy is one random void item of the same tier.
                if (voids is {Count: > 0} && replaced)
                    __result = uniquePickup.WithPickupIndex(voids[0 % voids.Count]);
                else
                    replaced = false;
            }

            // Once a void item was chosen, the original lunar check is skipped.
            return !replaced;
        }
    }
}
