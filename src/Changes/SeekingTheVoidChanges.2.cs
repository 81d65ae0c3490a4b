/*
 * Replaces Seeking the Void's Toxicodendron Brine logic with a config-driven version. Initialize
 * detours the brine behavior's GetItemDef to return null. On the server, it then attaches
 * RevivedToxicodendronBrineBehavior to bodies whenever their inventories change, and it overwrites
 * the item's language strings. Each behavior instance subscribes to global hit and kill hooks
 * while enabled and filters events to its own body. A big hit poisons the victim and may start a
 * cooldown buff. Killing a poisoned enemy spreads poison by vine orbs to nearby unpoisoned enemies
 * and refunds part of each skill's recharge.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LegacyResourcesAPI = On.RoR2.LegacyResourcesAPI;
using EntityStates;
using static RoR2.RoR2Content.Items;
using static RoR2.DLC2Content.Items;
using UnityEngine;
using UnityEngine.Networking;
using RoR2.Networking;
using R2API;
using HarmonyLib;
using RoR2;
using static SeekingTheVoid.ToxicodendronBrine.ToxicodendronBrineBehavior;
using static RoR2.Orbs.VineOrb;
using static SeekingTheVoid.ToxicodendronBrine;
using static RoR2.RoR2Content.Buffs;
using static UnityEngine.Object;
using static RoR2.DotController;
using SearchableAttribute = On.RoR2.SearchableAttribute;
using MonoMod.RuntimeDetour;
using System.Runtime.CompilerServices;

namespace GalvoVel.Changes
{
    public class SeekingTheVoidChanges
    {
        /// <summary>
        /// Holds the GetItemDef detour created in Initialize; nothing in this class disposes it.
        /// </summary>
        static Hook toxicHook;

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void Initialize()
        {
            // When the brine change is off, everything is skipped, including the text overlays.
            if (Main.toxicoEnable.Value)
            {
                var toxicMethod = AccessTools.Method(typeof(ToxicodendronBrineBehavior), "GetItemDef");
                // Every call to the original GetItemDef is routed through RemoveItemBehaviour,
                // which ignores orig.
                toxicHook = new Hook(toxicMethod, new Func<Func<ItemDef>, ItemDef>(RemoveItemBehaviour));
                On.RoR2.CharacterBody.OnInventoryChanged += AddNewToxicoBehaviour;
                UpdateText();
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private ItemDef RemoveItemBehaviour(Func<ItemDef> orig)
        {
            // orig is never invoked, so callers get null instead of an ItemDef.
            return null;
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private void AddNewToxicoBehaviour(On.RoR2.CharacterBody.orig_OnInventoryChanged orig, CharacterBody self)
        {
            // Behaviors are managed only on the server. AddItemBehavior adds or updates the
            // component for a positive brine count and removes it at 0.
            if (NetworkServer.active)
            {
                self.AddItemBehavior<RevivedToxicodendronBrineBehavior>(self.inventory.GetItemCountEffective(SeekingTheVoid.ToxicodendronBrine.ToxicodendronBrineDef));
            }
            // The original inventory handling runs after the behavior has been updated.
            orig(self);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public void UpdateText()
        {
            // The display name is overridden only when toxicoName is set; the pickup and
            // description are always replaced.
            if (Main.toxicoName.Value)
            {
                LanguageAPI.AddOverlay("SEEKINTHEVOID_TOXICODENDRONBRINE_NAME", "Toxicodendron Brine");
            }

            LanguageAPI.AddOverlay("SEEKINTHEVOID_TOXICODENDRONBRINE_PICKUP", "High damage hits poison enemies. Poisoned enemies spread poison and reduce skill cooldowns on death. <style=cIsVoid>Corrupts all Noxious Thorns</style>.");

            // The recharge clause is left out when the cooldown is 0 or less. This matches
            // OnDamageDealt, which only adds the cooldown buff for positive values.
            string cooldownCheck = Main.toxicoCooldown.Value > 0 ? $", recharging after <style=cIsUtility>{Main.toxicoCooldown.Value}s</style>" : "";
            string targetsStackParenthesis = Main.GetStackDesc(Main.toxicoTargetsStack.Value, "");
            string spreadRadiusStackParentheses = Main.GetStackDesc(Main.toxicoRangeStack.Value, "m");
            // Recharge fractions are shown as percentages, so 0.1 becomes 10%.
            string skillCooldownReductionStackParentheses = Main.GetStackDesc(Main.toxicoRechargeStack.Value * 100, "%");
            string brineDesc = $"Hits that deal <style=cIsUtility>more than 400% damage</style> also inflict <style=cIsUtility>poison</style> for <style=cIsUtility>10s</style>{cooldownCheck}. " +
                               $"Killing a <style=cIsUtility>poisoned</style> enemy <style=cIsUtility>spreads the poison spreads to {Main.toxicoTargets.Value}</style>{targetsStackParenthesis} enemies within <style=cIsUtility>{Main.toxicoRange.Value}m</style>{spreadRadiusStackParentheses} and reduces all skill cooldowns by <style=cIsUtility>{Main.toxicoRecharge.Value * 100}%</style>{skillCooldownReductionStackParentheses}. <style=cIsVoid>Corrupts all Noxious Thorns</style>.";
            LanguageAPI.AddOverlay("SEEKINTHEVOID_TOXICODENDRONBRINE_DESC", brineDesc);
        }
        /// <summary>
        /// Per-body component created by AddNewToxicoBehaviour; its stack field carries the brine
        /// count passed there. The hooks it adds are global, so each handler checks that the event
        /// belongs to this component's body.
        /// </summary>
        public class RevivedToxicodendronBrineBehavior : CharacterBody.ItemBehavior
        {
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            private int GetStackCount()
            {
                return stack;
            }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            private void OnEnable()
            {
                // Every enabled instance adds its own handlers to these static events. OnDisable
                // removes them, so the two must stay paired.
                On.RoR2.GlobalEventManager.OnHitEnemy += OnDamageDealt;
                On.RoR2.CharacterBody.OnKilledOtherServer += CharacterBody_OnKilledOtherServer;
            }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            private void CharacterBody_OnKilledOtherServer(On.RoR2.CharacterBody.orig_OnKilledOtherServer orig, CharacterBody self, DamageReport report)
            {
                // The original kill processing runs first, and the spread and refund happen
                // afterwards.
                orig(self, report);
                // Every instance receives every kill, so only the body that owns this component
                // reacts.
                if (self == body && self.inventory && report.attackerBody)
                {
                    int brineCount = self.inventory.GetItemCountEffective(ToxicodendronBrineDef);
                    if (brineCount > 0)
                    {
                        // The victim must still carry the Poisoned buff when the kill is
                        // processed.
                        if (report.victimBody.activeBuffsList.Contains(Poisoned.buffIndex))
                        {
                            TriggerPoisonSpread(self, report);
                            UnityEngine.Debug.Log("Enemy has Poison...");
                            SkillLocator skillLocator = report.attackerBody.skillLocator;
                            // The fraction of each skill's full recharge interval to refund,
                            // scaled by brine count.
                            float recharge = Main.GetStackedStats(Main.toxicoRecharge.Value, Main.toxicoRechargeStack.Value, brineCount);
                            // Walks the primary, secondary, utility and special slots in turn;
                            // empty slots are skipped.
                            for (int i = 0; i < 4; i++)
                            {
                                GenericSkill skillRef = null;
                                switch (i)
                                {
                                    case 0:
                                        skillRef = skillLocator.primary;
                                        break;
                                    case 1:
                                        skillRef = skillLocator.secondary;
                                        break;
                                    case 2:
                                        skillRef = skillLocator.utility;
                                        break;
                                    case 3:
                                        skillRef = skillLocator.special;
                                        break;
                                }
                                if (!skillRef)
                                {
                                    continue;
                                }
                                // Example: an 8s interval with recharge 0.25 gives 2s of refund.
                                // With 7s already on the stopwatch, 1s finishes a charge (stock
                                // +1, stopwatch reset) and the remaining 1s goes onto the next
                                // charge.
                                float rechargeAmount = skillRef.finalRechargeInterval * recharge;
                                // The loop stops once stock reaches maxStock, and any leftover
                                // refund is discarded.
                                while (rechargeAmount > 0f && skillRef.maxStock > skillRef.stock)
                                {
                                    // The current charge needs less than the refund, so it
                                    // completes and the loop continues with what is left.
                                    if (skillRef.finalRechargeInterval - skillRef.rechargeStopwatch < rechargeAmount)
                                    {
                                        rechargeAmount -= skillRef.finalRechargeInterval - skillRef.rechargeStopwatch;
                                        skillRef.stock += 1;
                                        skillRef.rechargeStopwatch = 0f;
                                    }
                                    else
                                    {
                                        skillRef.rechargeStopwatch += rechargeAmount;
                                        rechargeAmount = 0f;
                                    }
                                }
                            }
                        }
                    }
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            private void TriggerPoisonSpread(CharacterBody self, DamageReport report)
            {
                // The brine count drives both the search radius and the target cap.
                int itemCount = self.inventory.GetItemCountEffective(ToxicodendronBrineDef);

                List<SplitDebuffInformation> toxicoOrbs = new List<SplitDebuffInformation>();
                DamageInfo damageInformation = report.damageInfo;
                DotController damageComponent = DotController.FindDotController(report.victimBody.gameObject);
                // One debuff descriptor is shared by every orb: Poisoned for 10 seconds, with this
                // component's GameObject as attacker.
                SplitDebuffInformation splitDebuffInfo = new SplitDebuffInformation
                {
                    attacker = base.gameObject,
                    attackerMaster = self.master,
                    index = Poisoned.buffIndex,
                    isTimed = true,
                    duration = 10,
                    count = 1 //establishes only 1 charge of poison is able to be spread from enemy to enemy
                };
                toxicoOrbs.Add(splitDebuffInfo);
                SphereSearch sphereSearch = new SphereSearch();
                // Pooled list, returned to the pool at the end of this method.
                var results = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                sphereSearch.mask = LayerIndex.entityPrecise.mask;
                sphereSearch.origin = report.victimBody.gameObject.transform.position;
                sphereSearch.radius = Main.GetStackedStats(Main.toxicoRange.Value, Main.toxicoRangeStack.Value, itemCount);
                sphereSearch.queryTriggerInteraction = QueryTriggerInteraction.UseGlobal;
                // Candidates are limited to enemies of the killer's team, sorted nearest first and
                // reduced to one hurtbox per entity, so the closest enemies are chosen first.
                sphereSearch.RefreshCandidates();
                sphereSearch.FilterCandidatesByHurtBoxTeam(TeamMask.GetEnemyTeams(self.teamComponent.teamIndex));
                sphereSearch.OrderCandidatesByDistance();
                sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                sphereSearch.GetHurtBoxes(results);
                sphereSearch.ClearCandidates();

                // Target cap scaled by brine count.
                int maxHit = Main.GetStackedStatsInt(Main.toxicoTargets.Value, Main.toxicoTargetsStack.Value, itemCount);
                for (int i = 0; i < results.Count; i++)
                {
                    HurtBox hurtBox = results[i];
                    if (hurtBox && hurtBox.healthComponent && hurtBox.healthComponent.alive)
                    { 
                        CharacterBody body = hurtBox.healthComponent.body;
                        // Skips the killed victim and enemies already poisoned, so poison only
                        // moves to fresh targets.
                        if (body && body != report.victimBody && body != this && !body.HasBuff(Poisoned))
                        {
                            self.CreateVineOrbChain(report.victimBody.gameObject, hurtBox, toxicoOrbs);
                            maxHit--;
                            // The cap is checked after an orb is sent, so one eligible target
                            // always receives an orb even when the cap is 0 or less.
                            if(maxHit <= 0) break;
                        }
                    }
                }
                HG.CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(results);
            }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            private void OnDamageDealt(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
            {
                // The original hit processing runs before the poison check.
                orig(self, damageInfo, victim);
                if (damageInfo.attacker)
                {
                    CharacterBody attackerCB = damageInfo.attacker.GetComponent<CharacterBody>();
                    // Acts only for this component's body, and only while its cooldown buff is
                    // absent.
                    if (attackerCB && attackerCB == body && !attackerCB.HasBuff(SeekingTheVoid.ToxicodendronBrine.CrippleOnLargeHitCooldown))
                    {
                        Inventory inventory = attackerCB.inventory;
                        if (inventory)
                        {
                            // Compares hit damage with the attacker's damage stat. With 12 damage,
                            // a 48-damage hit gives a ratio of 4 and qualifies, while 47 does not.
                            if (damageInfo.damage / attackerCB.damage >= 4f && inventory.GetItemCountEffective(ToxicodendronBrineDef.itemIndex) > 0)
                            {
                                // Poison for 10 seconds at damage multiplier 1, with at most one
                                // stack from this attacker.
                                InflictDot(victim, attackerCB.gameObject, DotIndex.Poison, 10f, 1f, 1u);
                                // A cooldown of 0 or less adds no buff, so every qualifying hit
                                // poisons.
                                if (Main.toxicoCooldown.Value > 0)
                                {
                                    attackerCB.AddTimedBuff(SeekingTheVoid.ToxicodendronBrine.CrippleOnLargeHitCooldown, Main.toxicoCooldown.Value);
                                }
                            }
                        }
                    }
                }
            }
            [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
            private void OnDisable()
            {
                // Removes exactly the handlers OnEnable added.
                On.RoR2.GlobalEventManager.OnHitEnemy -= OnDamageDealt;
                On.RoR2.CharacterBody.OnKilledOtherServer -= CharacterBody_OnKilledOtherServer;
            }
        }
    }
}
