/*
 * Rewires two items from another item mod when their config switches are on. For the bone visor, a
 * server damage event drops bone shards on hit, MonoMod hooks replace the item's on-death handler
 * and the shard's pickup trigger, and the item's language strings are rewritten to match. For the
 * seeping ocean, the other mod's Harmony prefixes on the lunar replacement helpers are removed.
 * The drop table's pickup generation is wrapped instead, so that while any copies are held, item
 * drops may become a shuffled void item of the same tier. Initialize does all the wiring, and the
 * two hook fields hold the bone visor hooks.
 */
using BepInEx;
using BubbetsItems;
using BubbetsItems.Items.BarrierItems;
using BubbetsItems.Items.VoidLunar;
using HarmonyLib;
using MonoMod.RuntimeDetour;
using RoR2;
using RoR2.Items;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using UnityEngine;
using UnityEngine.Networking;
using R2API;

namespace GalvoVel.Changes
{
    public static class BubbetsItemsChanges
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            // This instance is used for the Unpatch calls and for PatchAll, which applies every
            // Harmony patch class found in the calling assembly.
            var harmony = new Harmony("com.Renvirix.GalvoVel");

            if (Main.boneVisorEnable.Value)
            {
                // The handler returns early when not running as server, so subscribing here is
                // harmless on clients.
                GlobalEventManager.onServerDamageDealt += OnBoneDamageDealt;

                var boneKill = AccessTools.Method(typeof(BoneVisor), nameof(BoneVisor.OnDeath));

                // The replacement delegate takes the original as its first parameter; OnBoneKill
                // never invokes it, so the item's original death handling does not run while this
                // hook is in place.
                boneKillHook = new Hook(boneKill, new Action<Action<BoneVisor, DamageReport>, BoneVisor, DamageReport>(OnBoneKill));

                var bonePickup = AccessTools.Method(typeof(BonePickup), nameof(BonePickup.OnTriggerStay));

                // OnBonePickup also never calls the original, so this fully replaces the shard's
                // trigger handling.
                bonePickupHook = new Hook(bonePickup, new Action<Action<BonePickup, Collider>, BonePickup, Collider>(OnBonePickup));

                // These per-stack suffixes are inserted right after the base values in the
                // description, with "%" and "s" as units.
                string boneProcStack = Main.GetStackDesc(Main.boneProcStack.Value, "%");
                string boneDurationStack = Main.GetStackDesc(Main.boneDurationStack.Value, "s");

                var boneDesc = $"<style=cIsUtility>{Main.boneProcChance.Value}%</style>{boneProcStack} chance on hit to " +
                    $"drop a <style=cIsDamage>bone shard</style> that grants <style=cIsHealing>barrier regeneration</style> " +
                    $"for <style=cIsUtility>{Main.boneDuration.Value}s</style>{boneDurationStack}." +
                    $"\r\n\r\n<style=cIsHealing>Barrier regeneration</style> grants <style=cIsHealing>1% barrier</style>" +
                    $" per second, and <style=cIsUtility>prevents barrier decay</style>.";

                // The full and simple description tokens get identical text.
                LanguageAPI.Add("BUB_BONEVISOR_DESC", boneDesc);
                LanguageAPI.Add("BUB_BONEVISOR_DESC_SIMPLE", boneDesc);

                string bonePickupDesc = $"Chance on hit to drop a bone shard that grants barrier regeneration.";

                LanguageAPI.Add("BUB_BONEVISOR_PICKUP", bonePickupDesc);
            }

            if (Main.seepingEnable.Value)
            {
                // The Type array selects the overload that takes a single pickup plus an rng, so
                // the array variant is not matched here.
                var lunRepl = AccessTools.Method(typeof(RandomlyLunarUtils), nameof(RandomlyLunarUtils.CheckForLunarReplacement), new Type[]
                {
                    typeof(UniquePickup), typeof(Xoroshiro128Plus)
                });

                // The array variant is generic, so it is found among the methods by name and
                // closed over IList<UniquePickup> to get a concrete method Harmony can unpatch;
                // First throws if no generic definition has that name.
                var lunReplArray = typeof(RandomlyLunarUtils).GetMethods().First(x => x.IsGenericMethodDefinition && x.Name == nameof(RandomlyLunarUtils.CheckForLunarReplacementUniqueArray)).MakeGenericMethod(typeof(IList<UniquePickup>));

                // Only prefixes registered under the other mod's Harmony id are removed; after
                // this, void replacement goes through the drop table hooks below instead.
                harmony.Unpatch(lunRepl, HarmonyPatchType.Prefix, "bubbet.bubbetsitems");
                harmony.Unpatch(lunReplArray, HarmonyPatchType.Prefix, "bubbet.bubbetsitems");

                On.RoR2.PickupDropTable.GenerateDistinctPickups += OnGenerateDistinctPickups;
                On.RoR2.PickupDropTable.GeneratePickup += OnGeneratePickup;

                // The config values are fractions, so a chance of 0.05 displays as 5%.
                string seepingOceanDesc = $"Item drops have a <style=cIsUtility>{Main.seepingChance.Value * 100}% " +
                    $"<style=cStack>(+{Main.seepingChanceStack.Value * 100}% per stack)</style></style> " +
                    $"chance to become a random <style=cIsVoid>Void</style> item of an equivalent rarity. ";

                LanguageAPI.Add("BUB_SEEPINGOCEAN_DESC", seepingOceanDesc);
                LanguageAPI.Add("BUB_SEEPINGOCEAN_DESC_SIMPLE", seepingOceanDesc);

                string seepingOceanPickup = $"Items have a small chance to transform into a random Void item instead.";

                LanguageAPI.Add("BUB_SEEPINGOCEAN_PICKUP", seepingOceanPickup);
            }

            var decayRate = AccessTools.Method(typeof(HealthComponent), nameof(HealthComponent.GetBarrierDecayRate));

            harmony.PatchAll();

            // GetAllPatchedMethods lists methods patched by any Harmony instance in the process,
            // not only this one.
            var methods = Harmony.GetAllPatchedMethods();

            foreach (var method in methods) {
                Log.Message(method);
            }
        }

        /// <summary>
        /// These fields hold the two bone visor hooks; they are only assigned when the bone visor
        /// is enabled.
        /// </summary>
        private static Hook boneKillHook;
        private static Hook bonePickupHook;

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static UniquePickup OnGeneratePickup(On.RoR2.PickupDropTable.orig_GeneratePickup orig, PickupDropTable self, Xoroshiro128Plus rng)
        {
            // The game's own pick runs first, so replacement only ever rewrites its result, and
            // only for tables that allow their drops to be replaced.
            UniquePickup result = orig(self, rng);
            if (self.canDropBeReplaced)
            {
                result = CheckForVoidReplacement(result, rng);
            }
            return result;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnGenerateDistinctPickups(On.RoR2.PickupDropTable.orig_GenerateDistinctPickups orig, PickupDropTable self, List<UniquePickup> dest, int desiredCount, Xoroshiro128Plus rng, bool allowLoop)
        {
            // The original fills dest in place; the replacement pass then rewrites entries of that
            // same list.
            orig(self, dest, desiredCount, rng, allowLoop);
            if (self.canDropBeReplaced)
            {
                CheckForVoidReplacementUniqueArray(dest, rng);
            }
        }

        /// <summary>
        /// Returns the pickup unchanged when the item instance is missing, no copies are held by
        /// anyone, the pickup is equipment or not an item, the roll fails, or its tier is not
        /// Tier1, Tier2, Tier3 or Boss (so lunar drops stay). Otherwise it takes the first entry of
        /// a freshly shuffled copy of the run's matching void drop list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static UniquePickup CheckForVoidReplacement(UniquePickup uniquePickup, Xoroshiro128Plus rng)
        {
            PickupDef pickupDef = PickupCatalog.GetPickupDef(uniquePickup.pickupIndex);
            if (!SharedBase.TryGetInstance<SeepingOcean>(out SeepingOcean item)) {
                Log.Message("OOPS!!!");
                return uniquePickup;
            }
            int itemCount = Util.GetItemCountGlobal(item.ItemDef.itemIndex, false, false);
            if (itemCount <= 0)
            {
                Log.Message("OOPS!!! 2!!!!");
                return uniquePickup;
            }
            Log.Message("HI!!!");
            // Tier lists are built lazily; in this single-pickup path at most one of them is ever
            // built per call.
            List<PickupIndex> voidTier1List = null;
            List<PickupIndex> voidTier2List = null;
            List<PickupIndex> voidTier3List = null;
            List<PickupIndex> voidBossList = null;
            // The chance comes from the base and per-stack config values for itemCount copies and
            // is compared against nextNormalizedFloat, which lies in [0, 1).
            var itemChance = Main.GetStackedStats(Main.seepingChance.Value, Main.seepingChanceStack.Value, itemCount);
            bool result;
            if (pickupDef.equipmentIndex == EquipmentIndex.None && pickupDef.itemIndex != ItemIndex.None)
            {
                // The rng is only advanced for item pickups; equipment and empty pickups take the
                // else branch without consuming a roll.
                result = rng.nextNormalizedFloat < itemChance;
            }
            else
            {
                result = false;
            }
            if (result)
            {
                List<PickupIndex> list = null;
                var itemFound = false;
                if (CanReplaceTier1(pickupDef))
                {
                    if (voidTier1List == null)
                    {
                        // The run's list is copied before shuffling so the shuffle never reorders
                        // the run's own drop list.
                        voidTier1List = new List<PickupIndex>(Run.instance.availableVoidTier1DropList);
                        Util.ShuffleList(voidTier1List, rng);
                    }
                    itemFound = true;
                    list = voidTier1List;
                } 
                
                else if (CanReplaceTier2(pickupDef))
                {
                    if (voidTier2List == null)
                    {
                        voidTier2List = new List<PickupIndex>(Run.instance.availableVoidTier2DropList);
                        Util.ShuffleList(voidTier2List, rng);
                    }
                    itemFound = true;
                    list = voidTier2List;
                }

                else if (CanReplaceTier3(pickupDef))
                {
                    if (voidTier3List == null)
                    {
                        voidTier3List = new List<PickupIndex>(Run.instance.availableVoidTier3DropList);
                        Util.ShuffleList(voidTier3List, rng);
                    }
                    itemFound = true;
                    list = voidTier3List;
                }

                else if (CanReplaceBossTier(pickupDef))
                {
                    if (voidBossList == null)
                    {
                        voidBossList = new List<PickupIndex>(Run.instance.availableVoidBossDropList);
                        Util.ShuffleList(voidBossList, rng);
                    }
                    itemFound = true;
                    list = voidBossList;
                }

                // The Count check leaves the pickup as is when the run has no void items of that
                // tier available.
                if (list != null && list.Count > 0 && itemFound)
                {
                    Log.Message("HI!!!!" + list[0].ToString());
                    // The index is 0 % Count, which is always 0, so the result is the first
                    // element of the shuffled list.
                    uniquePickup = uniquePickup.WithPickupIndex(list[0 % list.Count]);
                }
            }
            return uniquePickup;
        }

        /// <summary>
        /// Applies the same rules as CheckForVoidReplacement to every entry, rewriting the list in
        /// place. Here each tier list is shuffled at most once per call and shared by all entries,
        /// and entry i takes element i modulo the list length. For example, with three void tier-1
        /// items available, a replaced tier-1 entry at index 4 takes element 1.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void CheckForVoidReplacementUniqueArray<TList>(TList pickups, Xoroshiro128Plus rng) where TList : IList<UniquePickup>
        {
            if (!SharedBase.TryGetInstance<SeepingOcean>(out SeepingOcean item))
            {
                return;
            }
            int itemCount = Util.GetItemCountGlobal(item.ItemDef.itemIndex, false, false);
            if (itemCount <= 0)
            {
                return;
            }
            List<PickupIndex> voidTier1List = null;
            List<PickupIndex> voidTier2List = null;
            List<PickupIndex> voidTier3List = null;
            List<PickupIndex> voidBossList = null;
            var itemChance = Main.GetStackedStats(Main.seepingChance.Value, Main.seepingChanceStack.Value, itemCount);
            // Entries are rolled in order, and the first time a tier is needed its shuffle also
            // consumes rng in the middle of the loop.
            for (int i = 0; i < pickups.Count; i++)
            {
                PickupDef pickupDef = PickupCatalog.GetPickupDef(pickups[i].pickupIndex);
                // Because of short-circuiting, entries that are equipment or empty consume no
                // roll.
                if (pickupDef.equipmentIndex == EquipmentIndex.None && pickupDef.itemIndex != ItemIndex.None && rng.nextNormalizedFloat < itemChance)
                {
                    List<PickupIndex> list = null;
                    var itemFound = false;
                    if (CanReplaceTier1(pickupDef))
                    {
                        if (voidTier1List == null)
                        {
                            voidTier1List = new List<PickupIndex>(Run.instance.availableVoidTier1DropList);
                            Util.ShuffleList(voidTier1List, rng);
                        }
                        itemFound = true;
                        list = voidTier1List;
                    }

                    else if (CanReplaceTier2(pickupDef))
                    {
                        if (voidTier2List == null)
                        {
                            voidTier2List = new List<PickupIndex>(Run.instance.availableVoidTier2DropList);
                            Util.ShuffleList(voidTier2List, rng);
                        }
                        itemFound = true;
                        list = voidTier2List;
                    }

                    else if (CanReplaceTier3(pickupDef))
                    {
                        if (voidTier3List == null)
                        {
                            voidTier3List = new List<PickupIndex>(Run.instance.availableVoidTier3DropList);
                            Util.ShuffleList(voidTier3List, rng);
                        }
                        itemFound = true;
                        list = voidTier3List;
                    }

                    else if (CanReplaceBossTier(pickupDef))
                    {
                        if (voidBossList == null)
                        {
                            voidBossList = new List<PickupIndex>(Run.instance.availableVoidBossDropList);
                            Util.ShuffleList(voidBossList, rng);
                        }
                        itemFound = true;
                        list = voidBossList;
                    }

                    if (list != null && list.Count > 0 && itemFound)
                    {
                        int index = i;
                        UniquePickup uniquePickup = pickups[i];
                        // Writing back through the indexer is what changes the caller's list,
                        // since UniquePickup is read out as a copy before WithPickupIndex is
                        // applied.
                        pickups[index] = uniquePickup.WithPickupIndex(list[i % list.Count]);
                    }
                }
            }
        }

        /// <summary>
        /// The tier predicates treat a null def as not replaceable and match exactly one ItemTier
        /// each.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool CanReplaceTier1(PickupDef pickupDef)
        {
            return pickupDef != null && pickupDef.itemTier == ItemTier.Tier1;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool CanReplaceTier2(PickupDef pickupDef)
        {
            return pickupDef != null && pickupDef.itemTier == ItemTier.Tier2;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool CanReplaceTier3(PickupDef pickupDef)
        {
            return pickupDef != null && pickupDef.itemTier == ItemTier.Tier3;
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool CanReplaceBossTier(PickupDef pickupDef)
        {
            return pickupDef != null && pickupDef.itemTier == ItemTier.Boss;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool CanReplaceLunarTier(PickupDef pickupDef)
        {
            return pickupDef != null && pickupDef.itemTier == ItemTier.Lunar;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBoneDamageDealt(DamageReport report)
        {
            // Shards are spawned only on the server and only when the bone visor item exists.
            if (!NetworkServer.active || !BubbetsItems.SharedBase.TryGetInstance<BoneVisor>(out var item))
            {
                return;
            }

            // An attacker with no body or no inventory counts as holding zero copies, which ends
            // the handler.
            var count = !report.attackerBody || !report.attackerBody.inventory ? 0 : report.attackerBody.inventory.GetItemCountEffective(item.ItemDef);

            if (count <= 0)
            {
                return;
            }
            
            // Multiplication binds tighter than addition, so the proc coefficient scales only the
            // converted stack bonus while the base chance applies in full; the stack bonus grows
            // with count - 1, so a single copy adds
            // ConvertAmplificationPercentageIntoReductionPercentage of zero.
            if (Util.CheckRoll(Main.boneProcChance.Value + Util.ConvertAmplificationPercentageIntoReductionPercentage(Main.boneProcStack.Value * (count - 1f)) * report.damageInfo.procCoefficient, report.attackerMaster))
            {
                // Each shard lands at a random horizontal offset of up to 2 units on each axis
                // from the victim, with a random rotation.
                var range = UnityEngine.Random.Range(-2f, 2f);
                var range2 = UnityEngine.Random.Range(-2f, 2f);

                var val = new Vector3(range, 0, range2);

                var prefab = UnityEngine.Object.Instantiate(BoneVisor.ShardPrefab, report.victim.transform.position + val, UnityEngine.Random.rotation);


                if (!prefab)
                {
                    return;
                }

                var teamFilter = prefab.GetComponent<TeamFilter>();

                if (teamFilter)
                {
                    // The shard takes the attacker's team, and OnBonePickup only accepts colliders
                    // of that team.
                    teamFilter.teamIndex = report.attackerTeamIndex;
                }

                // Spawned only after its team is set, so the networked object already carries the
                // team when it spawns.
                NetworkServer.Spawn(prefab);
            }     
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBonePickup(Action<BonePickup, Collider> orig, BonePickup self, Collider other)
        {
            // Rejects non-server calls, shards already consumed, and colliders on another team
            // before looking at the body.
            if (!NetworkServer.active || !self.alive || TeamComponent.GetObjectTeam(other.gameObject) != self.teamFilter.teamIndex || !BubbetsItems.SharedBase.TryGetInstance<BoneVisor>(out var item))
            {
                return;
            }

            var cBody = other.GetComponent<CharacterBody>();

            if (!cBody)
            {
                return;
            }

            var inv = cBody.inventory;

            if (!inv)
            {
                return;
            }

            var count = inv.GetItemCountEffective(item.ItemDef);

            // A same-team body holding no copies still gets the one-stack duration rather than
            // nothing.
            if (count <= 0)
            {
                count = 1;
            }

            // Cleared first so that later trigger-stay calls return at the alive check; Unity's
            // Destroy only takes effect at the end of the frame, so the shard can still receive
            // them.
            self.alive = false;

            cBody.OnPickup(CharacterBody.PickupClass.Base);
            // Each shard grants a flat 5 barrier on top of the timed buff.
            cBody.healthComponent.AddBarrier(5);

            var dur = Main.GetStackedStats(Main.boneDuration.Value, Main.boneDurationStack.Value, count);

            // The stacked duration is passed with 5 as the third argument, capping the buff at
            // five stacks.
            cBody.AddTimedBuff(BoneVisor.BuffDef, dur, 5);

            // The shard's base object is destroyed, which removes the whole pickup rather than
            // only its trigger.
            UnityEngine.Object.Destroy(self.baseObject);
        }

        /// <summary>
        /// The empty body replaces the item's death handling outright; in this mod, shards come
        /// only from OnBoneDamageDealt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBoneKill(Action<BoneVisor, DamageReport> orig, BoneVisor self, DamageReport report)
        {
        }
    }
}
