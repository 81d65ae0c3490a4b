/*
 * Rebalances two items from the other pack by swapping their behaviour at runtime and
 * re-registering their text tokens. Initialize reads the config switches: for the bone shard item
 * it subscribes to server damage events and detours the item's death and pickup handlers; for the
 * seeping item it strips the other pack's Harmony prefixes and hooks distinct pickup generation.
 * CheckForVoidReplacement and its list variant share one flow: count the seeping item across all
 * players, roll a stacked chance per pickup, and map the item's tier to a shuffled copy of the
 * run's matching void drop list. The tier helpers return false on a null def.
 */
using BepInEx.Configuration;
using static GalvoVel.Changes.Configs;
using HarmonyLib;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using RoR2;
using RoR2.Items;
using MonoMod.Cil;
using UnityEngine;
using RoR2.Orbs;
using System.Runtime.CompilerServices;
using GalvoVel.Modules;
using UnityEngine.Networking;
using MonoMod.RuntimeDetour;

namespace GalvoVel.Changes
{
    public static class BubbetsItemsChanges
    {
        /// <summary>
        /// Detour handles are kept in static fields so each Hook object stays referenced after
        /// Initialize returns.
        /// </summary>
        private static Hook boneKillHook;
        private static Hook bonePickupHook;

        /// <summary>
        /// Must run once at load, before runs start, so the detours, event subscriptions and
        /// language overrides are in place when drops and hits happen.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            // The same instance both unpatches the other pack's prefixes and runs PatchAll, so
            // this id marks this mod's own patches.
            var harmony = new Harmony("com.Renvirix.GalvoVel");

            // Everything for the bone item, detours and text alike, sits behind one switch. When
            // it is off, the other pack's original behaviour and text stay untouched.
            if(CommonConfigs.boneVisorEnable.Value)
            {
                // Shard drops now come from every server-side damage event rather than from the
                // item's own death handler.
                GlobalEventManager.onServerDamageDealt += OnBoneDamageDealt;

                var boneDeath = AccessTools.Method(typeof(BubbetsItems.Items.BarrierItems.BoneVisor), nameof(BubbetsItems.Items.BarrierItems.BoneVisor.OnDeath));

                // orig is never invoked in OnBoneKill, so the detoured OnDeath body no longer runs
                // and kills spawn nothing through it.
                boneKillHook = new Hook(boneDeath, OnBoneKill);

                var onTriggerStayMethod = AccessTools.Method(typeof(BubbetsItems.Items.BarrierItems.BonePickup), nameof(BubbetsItems.Items.BarrierItems.BonePickup.OnTriggerStay));

                // Routes every trigger-stay call of a shard through OnBonePickup, which decides
                // alone whether it is collected.
                bonePickupHook = new Hook(onTriggerStayMethod, OnBonePickup);

                // Builds the per-stack suffix texts, one with a percent unit and one with a
                // seconds unit, that follow the base values in the description.
                var procStack = Utils.GetStackDesc(CommonConfigs.boneProcStack.Value, "%");

                var durationStack = Utils.GetStackDesc(CommonConfigs.boneDurationStack.Value, "s");

                // Base values are printed as they are stored: a boneProcChance of 10 shows as
                // "10%" and a boneDuration of 3 as "3s". The barrier figure of 1% per second is
                // fixed text and is not read from config.
                string boneDesc = "<style=cIsUtility>" + $"{CommonConfigs.boneProcChance.Value}%" + "</style>" +
                    $"{procStack}" + " chance on hit to drop a "
                    + "<style=cIsDamage>" + $"bone shard" + "</style>" +
                    " that grants "
                    + "<style=cIsHealing>" + $"barrier regeneration" + "</style>"
                    + " for " + "<style=cIsUtility>" + $"{CommonConfigs.boneDuration.Value}s" + "</style>" + $"{durationStack}" +
                    ".\r\n\r\n"

                    + "<style=cIsHealing>" + $"Barrier regeneration" + "</style>" +
                    " grants " + "<style=cIsHealing>" + $"1% barrier" + "</style>"
                    + " per second, and "
                    + "<style=cIsUtility>" + $"prevents barrier decay" + "</style>"
                    + ".";

                // The full and simple description tokens get identical text, so either display
                // mode shows the rebalanced numbers.
                R2API.LanguageAPI.Add("BUB_BONEVISOR_DESC", boneDesc);
                R2API.LanguageAPI.Add("BUB_BONEVISOR_DESC_SIMPLE", boneDesc);

                string bonePickup = $"Chance on hit to drop a bone shard that grants barrier regeneration.";

                R2API.LanguageAPI.Add("BUB_BONEVISOR_PICKUP", bonePickup);
            }

            // Everything for the seeping item sits behind one switch. When it is off, the other
            // pack's Harmony prefixes stay and this mod adds no replacement of its own.
            if(Configs.LunarConfigs.seepingEnable.Value)
            {
                // The parameter type array selects the single-pickup overload, so a same-named
                // overload cannot be matched by mistake.
                var randomlyLunarUtilsCheckForLunarReplacementMethod = AccessTools.Method(typeof(RandomlyLunarUtils), nameof(RandomlyLunarUtils.CheckForLunarReplacement), new[] { typeof(UniquePickup), typeof(Xoroshiro128Plus) });

                // First throws if no generic definition with this name exists. The found
                // definition is closed over IList<UniquePickup> so that Unpatch targets that
                // concrete instantiation.
                var uniqueArrayMethod = typeof(RandomlyLunarUtils).GetMethods().First((MethodInfo x) => x.IsGenericMethodDefinition && x.Name == "CheckForLunarReplacementUniqueArray").MakeGenericMethod

        (typeof(IList<UniquePickup>));


                // Only prefixes registered under the "bubbet.bubbetsitems" id are removed, which
                // stops that pack's replacement logic from running here. Other owners' patches on
                // these methods stay.
                harmony.Unpatch(randomlyLunarUtilsCheckForLunarReplacementMethod, HarmonyPatchType.Prefix, "bubbet.bubbetsitems");
                harmony.Unpatch(uniqueArrayMethod, HarmonyPatchType.Prefix, "bubbet.bubbetsitems");

                // Void replacement is applied here instead, after the table has generated its
                // distinct pickups.
                On.RoR2.PickupDropTable.GenerateDistinctPickups += OnGenerateDistinctPickups;

                // The chance configs are fractions and are scaled for display, so seepingChance
                // 0.05 and seepingChanceStack 0.025 read as "5% (+2.5% per stack)".
                string seepingDesc = $"Item drops have a " + $"<style=cIsUtility>" + $"{Configs.LunarConfigs.seepingChance.Value * 100f}% <style=cStack>(+{Configs.LunarConfigs.seepingChanceStack.Value * 100f}% per stack)" + "</style></style> chance to become a random " + "<style=cIsVoid>" + "Void" + "</style>" + " item of an equivalent rarity. ";

                R2API.LanguageAPI.Add("BUB_SEEPINGOCEAN_DESC", seepingDesc);
                R2API.LanguageAPI.Add("BUB_SEEPINGOCEAN_DESC_SIMPLE", seepingDesc);

                string seepingPickup = $"Items have a small chance to transform into a random Void item instead.";

                R2API.LanguageAPI.Add("BUB_SEEPINGOCEAN_PICKUP", seepingPickup);
            }

            // Applies the attribute-declared Harmony patches in this assembly. It runs after the
            // unpatching above, so those removals cannot undo this mod's own prefixes.
            harmony.PatchAll();

            // Lists every method patched by any Harmony instance, not only this one, and logs each
            // to show the final patch state.
            var patchedMethods = Harmony.GetAllPatchedMethods();

            foreach(var patchedMethod in patchedMethods)
            {
                Log.Message(patchedMethod);
            }
        }

        /// <summary>
        /// Passes through the table's single generated pickup and rolls for void replacement only
        /// when the table's canDropBeReplaced flag allows it.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static UniquePickup OnGeneratePickup(On.RoR2.PickupDropTable.orig_GeneratePickup orig, PickupDropTable self, Xoroshiro128Plus rng)
        {
            UniquePickup uniquePickup = orig(self, rng);

            if (self.canDropBeReplaced)
            {
                uniquePickup = CheckForVoidReplacement(uniquePickup, rng);
            }
            return uniquePickup;
        }

        /// <summary>
        /// orig must run first because it fills dest; the replacement pass then edits those entries
        /// in place, and the caller sees the edited list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnGenerateDistinctPickups(On.RoR2.PickupDropTable.orig_GenerateDistinctPickups orig, PickupDropTable self, List<UniquePickup> dest, int desiredCount, Xoroshiro128Plus rng, bool allowLoop = false)
        {
            orig(self, dest, desiredCount, rng, allowLoop);
            if (self.canDropBeReplaced)
            {
                CheckForVoidReplacementUniqueArray<List<UniquePickup>>(dest, rng);
            }
        }

        /// <summary>
        /// Returns the pickup unchanged unless the seeping item instance exists, someone holds it,
        /// the pickup is a non-equipment item, the roll succeeds and its tier maps to a non-empty
        /// void list.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static UniquePickup CheckForVoidReplacement(UniquePickup uniquePickup, Xoroshiro128Plus rng)
        {
            PickupDef pickupDef = PickupCatalog.GetPickupDef(uniquePickup.pickupIndex);

            // Without a registered seeping item there is no ItemDef to count, so no replacement
            // can happen.
            if (!BubbetsItems.SharedBase.TryGetInstance<BubbetsItems.Items.VoidLunar.SeepingOcean>(out BubbetsItems.Items.VoidLunar.SeepingOcean seepingOcean))
            {
                Log.Message("OOPS!!!");
                return uniquePickup;
            }

            // Counts copies held by every player, so one holder raises the chance for drops that
            // anyone sees.
            var count = Util.GetItemCountGlobal(seepingOcean.ItemDef.itemIndex, false);

            if (count <= 0)
            {
                Log.Message("OOPS!!! 2!!!!");
                return uniquePickup;
            }

            Log.Message("HI!!!");
            List<PickupIndex> availableReplacementCommon = null;
            List<PickupIndex> availableReplacementUncommon = null;
            List<PickupIndex> availableReplacementRare = null;
            List<PickupIndex> availableReplacementBoss = null;

            // The chance grows with the global count through GetStackedStats. It is a fraction
            // compared directly against nextNormalizedFloat.
            float seepingChance = Utils.GetStackedStats(LunarConfigs.seepingChance.Value, LunarConfigs.seepingChanceStack.Value, count);

            // Short-circuiting means the rng is only advanced for item pickups, so equipment drops
            // do not shift later random draws.
            if (pickupDef.equipmentIndex == EquipmentIndex.None && pickupDef.itemIndex != ItemIndex.None && rng.nextNormalizedFloat < seepingChance)
            {
                List<PickupIndex> replacement = null;
                bool replacementFound = false;

                // Tier1, Tier2, Tier3 and Boss map to the matching void drop lists. Any other
                // tier, lunar included, leaves replacementFound false and the pickup unchanged.
                if (CanReplaceTier1(pickupDef))
                {

                    if (availableReplacementCommon == null)
                    {
                        // The run's list is copied before shuffling, so Run.instance's own drop
                        // list keeps its order, and the shuffle uses the same rng as the roll.
                        availableReplacementCommon = new List<PickupIndex>(Run.instance.availableVoidTier1DropList);
                        Util.ShuffleList(availableReplacementCommon, rng);
                    }

                    replacementFound = true;
                    replacement = availableReplacementCommon;
                }
                else if (CanReplaceTier2(pickupDef))
                {
                    if (availableReplacementUncommon == null)
                    {
                        availableReplacementUncommon = new List<PickupIndex>(Run.instance.availableVoidTier2DropList);
                        Util.ShuffleList(availableReplacementUncommon, rng);
                    }
                    replacementFound = true;
                    replacement = availableReplacementUncommon;
                }
                else if (CanReplaceTier3(pickupDef))
                {
                    if (availableReplacementRare == null)
                    {
                        availableReplacementRare = new List<PickupIndex>(Run.instance.availableVoidTier3DropList);
                        Util.ShuffleList(availableReplacementRare, rng);
                    }
                    replacementFound = true;
                    replacement = availableReplacementRare;
                }
                else if (CanReplaceBossTier(pickupDef))
                {
                    if (availableReplacementBoss == null)
                    {
                        availableReplacementBoss = new List<PickupIndex>(Run.instance.availableVoidBossDropList);
                        Util.ShuffleList(availableReplacementBoss, rng);
                    }
                    replacementFound = true;
                    replacement = availableReplacementBoss;
                }

                // An empty void list for that tier, for example when none are available this run,
                // skips replacement instead of indexing an empty list.
                if (replacement != null && replacement.Count > 0 && replacementFound)
                {
                    Log.Message("HI!!!!" + replacement[0]);
                    // 0 % Count is always 0, so the first entry of the freshly shuffled list is
                    // taken, which gives a random void item of that tier.
                    uniquePickup = uniquePickup.WithPickupIndex(replacement[0 % replacement.Count]);
                }
            }

            return uniquePickup;
        }




        /// <summary>
        /// Works like CheckForVoidReplacement but over a whole list. The generic constraint lets
        /// any IList of UniquePickup be edited in place through its indexer.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void CheckForVoidReplacementUniqueArray<TList>(TList pickups, Xoroshiro128Plus rng) where TList : IList<UniquePickup>
        {
            if (!BubbetsItems.SharedBase.TryGetInstance<BubbetsItems.Items.VoidLunar.SeepingOcean>(out BubbetsItems.Items.VoidLunar.SeepingOcean seepingOcean))
            {
                return;
            }
            var count = Util.GetItemCountGlobal(seepingOcean.ItemDef.itemIndex, false);

            if (count <= 0)
            {
                return;
            }

            List<PickupIndex> availableReplacementCommon = null;
            List<PickupIndex> availableReplacementUncommon = null;
            List<PickupIndex> availableReplacementRare = null;
            List<PickupIndex> availableReplacementBoss = null;

            // The instance lookup, global count and chance are resolved once per call and shared
            // by every pickup in the list.
            float seepingChance = Utils.GetStackedStats(LunarConfigs.seepingChance.Value, LunarConfigs.seepingChanceStack.Value, count);

            // Each pickup gets its own independent roll, so several entries in one list can be
            // replaced.
            for (int i = 0; i < pickups.Count; i++)
            {
                PickupDef pickupDef = PickupCatalog.GetPickupDef(pickups[i].pickupIndex);

                if (pickupDef.equipmentIndex == EquipmentIndex.None && pickupDef.itemIndex != ItemIndex.None && rng.nextNormalizedFloat < seepingChance)
                {
                    List<PickupIndex> replacement = null;
                    bool replacementFound = false;

                    if (CanReplaceTier1(pickupDef))
                    {

                        if (availableReplacementCommon == null)
                        {
                            availableReplacementCommon = new List<PickupIndex>(Run.instance.availableVoidTier1DropList);
                            Util.ShuffleList(availableReplacementCommon, rng);
                        }

                        replacementFound = true;
                        replacement = availableReplacementCommon;
                    }
                    else if (CanReplaceTier2(pickupDef))
                    {
                        if (availableReplacementUncommon == null)
                        {
                            availableReplacementUncommon = new List<PickupIndex>(Run.instance.availableVoidTier2DropList);
                            Util.ShuffleList(availableReplacementUncommon, rng);
                        }
                        replacementFound = true;
                        replacement = availableReplacementUncommon;
                    }
                    else if (CanReplaceTier3(pickupDef))
                    {
                        if (availableReplacementRare == null)
                        {
                            availableReplacementRare = new List<PickupIndex>(Run.instance.availableVoidTier3DropList);
                            Util.ShuffleList(availableReplacementRare, rng);
                        }
                        replacementFound = true;
                        replacement = availableReplacementRare;
                    }
                    else if (CanReplaceBossTier(pickupDef))
                    {
                        if (availableReplacementBoss == null)
                        {
                            availableReplacementBoss = new List<PickupIndex>(Run.instance.availableVoidBossDropList);
                            Util.ShuffleList(availableReplacementBoss, rng);
                        }
                        replacementFound = true;
                        replacement = availableReplacementBoss;
                    }

                    if (replacement != null && replacement.Count > 0 && replacementFound)
                    {
                        // Indexing by i % Count spreads entries across the shuffled list. With
                        // three pickups and two void items, positions 0, 1 and 2 take entries 0, 1
                        // and 0.
                        pickups[i] = pickups[i].WithPickupIndex(replacement[i % replacement.Count]);
                    }
                }
            }
        }

        /// <summary>
        /// These tier predicates only compare itemTier, so callers must check for equipment
        /// separately, as both replacement methods do.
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

        /// <summary>
        /// Same test for the lunar tier. Neither replacement method calls it, so lunar pickups keep
        /// their identity.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool CanReplaceLunarTier(PickupDef pickupDef)
        {
            return pickupDef != null && pickupDef.itemTier == ItemTier.Lunar;
        }












        /// <summary>
        /// Runs for every damage event on the server. It rolls once per hit, and on success spawns
        /// one networked shard near the victim, owned by the attacker's team.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBoneDamageDealt(DamageReport report)
        {
            if (!NetworkServer.active || !BubbetsItems.SharedBase.TryGetInstance<BubbetsItems.Items.BarrierItems.BoneVisor>(out BubbetsItems.Items.BarrierItems.BoneVisor boneVisor))
            {
                return;
            }

            // Damage without an attacker body or inventory, such as environmental damage, counts
            // as zero items and never drops a shard.
            int boneCount = report.attackerBody && report.attackerBody.inventory ? report.attackerBody.inventory.GetItemCountEffective(boneVisor.ItemDef) : 0;

            // Only the stacking term, the converted boneProcStack times boneCount minus one, is
            // scaled by procCoefficient. The base chance applies in full even to low-coefficient
            // hits. CheckRoll takes the attacker master, so luck-style modifiers on it apply.
            if (boneCount > 0 && Util.CheckRoll(CommonConfigs.boneProcChance.Value + Util.ConvertAmplificationPercentageIntoReductionPercentage(CommonConfigs.boneProcStack.Value * (boneCount - 1)) * report.damageInfo.procCoefficient, report.attackerMaster))
            {
                // The shard lands up to 2 units away on X and Z at the victim's height, so several
                // shards from rapid hits do not stack on one point.
                float randX = UnityEngine.Random.Range(-2f, 2f);
                float randZ = UnityEngine.Random.Range(-2f, 2f);

                Vector3 spawnOffset = new Vector3(randX, 0f, randZ);

                GameObject shardObject = UnityEngine.Object.Instantiate(BubbetsItems.Items.BarrierItems.BoneVisor.ShardPrefab, report.victim.transform.position + spawnOffset, UnityEngine.Random.rotation);

                if (!shardObject)
                {
                    return;
                }

                // The team is set before spawning, and OnBonePickup accepts only colliders on this
                // team, so only the attacker's side can collect the shard.
                TeamFilter teamFilter = shardObject.GetComponent<TeamFilter>();
                if (teamFilter)
                {
                    teamFilter.teamIndex = report.attackerTeamIndex;
                }
                // The shard is created on the server and replicated to clients through
                // NetworkServer.Spawn.
                NetworkServer.Spawn(shardObject);
            }
        }

        /// <summary>
        /// Replaces the shard's trigger logic entirely, since orig is never called. A valid
        /// same-team body collects the shard once and receives barrier and a timed buff.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBonePickup(Action<BubbetsItems.Items.BarrierItems.BonePickup, Collider> orig, BubbetsItems.Items.BarrierItems.BonePickup self, Collider other)
        {
            // The shard must be alive, the contact must be server-side and the collider's team
            // must match the shard's filter. Otherwise the call returns and the shard stays for
            // later contacts.
            if (!(NetworkServer.active && self.alive && (TeamComponent.GetObjectTeam(other.gameObject) == self.teamFilter.teamIndex)) || !BubbetsItems.SharedBase.TryGetInstance<BubbetsItems.Items.BarrierItems.BoneVisor>(out BubbetsItems.Items.BarrierItems.BoneVisor boneVisor))
            {
                return;
            }

            CharacterBody characterBody = other.GetComponent<CharacterBody>();

            if (!characterBody)
            {
                return;
            }

            Inventory inventory = characterBody.inventory;

            if (!inventory)
            {
                return;
            }

            int visorCount = inventory.GetItemCountEffective(boneVisor.ItemDef);

            // A same-team body with no copies of the item still collects the shard and gets the
            // single-stack duration.
            if (!(visorCount > 0))
            {
                visorCount = 1;
            }


            // alive is cleared before any effect is granted. Further trigger-stay calls before
            // Destroy takes effect then fail the guard, so one shard never grants twice.
            self.alive = false;

            characterBody.OnPickup(CharacterBody.PickupClass.InBarrier);

            // The barrier granted on pickup is a fixed 5, independent of stack count.
            characterBody.healthComponent.AddBarrier(5f);

            // Duration stacks with the collector's own item count, not the dropper's.
            float buffDuration = Utils.GetStackedStats(Configs.CommonConfigs.boneDuration.Value, Configs.CommonConfigs.boneDurationStack.Value, visorCount);


            // The last argument caps the buff at 5 stacks, so collecting more shards past that
            // refreshes timers rather than adding stacks.
            characterBody.AddTimedBuff(BubbetsItems.Items.BarrierItems.BoneVisor.BuffDef, buffDuration, 5);

            // The shard's baseObject is destroyed, so the whole shard object goes away, not only
            // this trigger.
            UnityEngine.Object.Destroy(self.baseObject);
        }
        /// <summary>
        /// The empty body replaces the item's OnDeath handler, so kills do nothing through it and
        /// shards come only from OnBoneDamageDealt.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBoneKill(Action<BubbetsItems.Items.BarrierItems.BoneVisor, DamageReport> orig, BubbetsItems.Items.BarrierItems.BoneVisor self, DamageReport report)
        {
        }





    }
}
