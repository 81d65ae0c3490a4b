/*
 * Replaces the behaviour of a toxic void item with a new one and rewrites its text. When
 * toxicoEnable is on, the source item behaviour's GetItemDef is detoured to always return null,
 * and a RevivedToxicodendronBrineBehavior is attached on the server whenever a body's inventory
 * changes. While that behaviour is enabled it subscribes to the game's global on-hit and on-kill
 * hooks. A hit dealing at least four times the attacker's base damage poisons the victim, and can
 * start a cooldown buff. Killing a poisoned enemy sends vine orbs that spread poison to nearby
 * unpoisoned enemies and advances the killer's four skill recharges.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using GalvoVel.Modules;
using HarmonyLib;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using RoR2;
using RoR2.Orbs;
using R2API;
using SeekingTheVoid.AwakenedElites;
using SeekingTheVoid.AwakenedElites.Items.Beetle;
using SeekingTheVoid.AwakenedElites.Items.Wisp;
using SeekingTheVoid.Modules.Artifacts;
using UnityEngine;
using UnityEngine.Networking;
using static SeekingTheVoid.ToxicodendronBrine;
using static GalvoVel.Changes.Configs.VoidConfigs;
using static RoR2.DotController;
using Utils = GalvoVel.Modules.Utils;

namespace GalvoVel.Changes {
	public class SeekingTheVoidChanges {
		/// <summary>
		/// Static so the detour object stays referenced after Initialize returns; nothing here
		/// disposes it.
		/// </summary>
		private static Hook toxicHook;
		
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void Initialize() {
			// Every change, including the text overlays, applies only when this option is on.
			if (toxicoEnable.Value) {
				var getItemDefMethod = AccessTools.Method(typeof(ToxicodendronBrineBehavior), "GetItemDef");

				// The replacement never calls orig, so every call to the source behaviour's
				// GetItemDef yields null.
				toxicHook = new Hook(getItemDefMethod, new Func<Func<ItemDef>, ItemDef>(RemoveItemBehaviour));

				On.RoR2.CharacterBody.OnInventoryChanged += AddNewToxicoBehaviour;

				UpdateText();
			}
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private ItemDef RemoveItemBehaviour(Func<ItemDef> orig) {
			return null;
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		private void AddNewToxicoBehaviour(On.RoR2.CharacterBody.orig_OnInventoryChanged orig, CharacterBody self) {
			if (NetworkServer.active) {
				// Runs only on the server, before the original handler, passing the effective item
				// count so the behaviour's stack follows each inventory change.
				self.AddItemBehavior<RevivedToxicodendronBrineBehavior>(self.inventory.GetItemCountEffective(ToxicodendronBrineDef));
			}
			orig(self);
		}

		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public void UpdateText() {
			if (toxicoName.Value) {
				LanguageAPI.AddOverlay("SEEKINTHEVOID_TOXICODENDRONBRINE_NAME", "Toxicodendron Brine");
			}

			LanguageAPI.AddOverlay(
				"SEEKINTHEVOID_TOXICODENDRONBRINE_PICKUP",
				"High damage hits poison enemies. Poisoned enemies spread poison and reduce skill cooldowns on death. " +
				"<style=cIsVoid>Corrupts all Noxious Thorns</style>.");
			
			// A positive cooldown such as 5 gives ", recharging after 5s" in utility style; zero
			// or less gives an empty string.
			string cooldownText = toxicoCooldown.Value > 0 ? ", recharging after " + $"<style=cIsUtility>{toxicoCooldown.Value}s</style>" : "";
			
			string hitStack = Utils.GetStackDesc(toxicoTargetsStack.Value, "");
			string rangeStack = Utils.GetStackDesc(toxicoRangeStack.Value, "m");
			// The per-stack fraction is scaled by 100 so it reads as a percentage, e.g. 0.05
			// becomes 5.
			string rechargeStack = Utils.GetStackDesc(toxicoRechargeStack.Value * 100, "%");
			
			// Built from the same config values the behaviour reads, so the description follows
			// the configured numbers at the time UpdateText runs.
			var text = 
				$"Hits that deal " +
				$"<style=cIsDamage>more than 400% damage</style> also inflict <style=cIsHealing>poison</style>" +
				$" for <style=cIsHealing>spreads the poison to " +
				$"{toxicoTargets.Value}</style>" +
				hitStack +
				$" enemies within " +
				$"<style=cIsUtility>{toxicoRange.Value}m</style>{rangeStack} and " +
				$"reduces all skill cooldowns by <style=cIsUtility>{toxicoRecharge.Value * 100}%</style>{rechargeStack}. " +
				"<style=cIsVoid>Corrupts all Noxious Thorns</style>.";
			LanguageAPI.AddOverlay("SEEKINTHEVOID_TOXICODENDRONBRINE_DESC", text);
		}

		/// <summary>
		/// Added per body by AddNewToxicoBehaviour; its handlers read the item count from the
		/// bodies passed to the global hooks, not from this component's stack.
		/// </summary>
		public class RevivedToxicodendronBrineBehavior : CharacterBody.ItemBehavior {
			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			private int GetStackCount() {
				return stack;
			}

			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			private void OnEnable() {
				// These are game-wide hooks, so each enabled instance adds its own handler for
				// every hit and kill; OnDisable removes exactly these two subscriptions.
				On.RoR2.GlobalEventManager.OnHitEnemy += OnDamageDealt;
				On.RoR2.CharacterBody.OnKilledOtherServer += CharacterBody_OnKilledOtherServer;
			}

			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			private void CharacterBody_OnKilledOtherServer(On.RoR2.CharacterBody.orig_OnKilledOtherServer orig,
				CharacterBody self, DamageReport report) {
				// The original kill handling runs first, so the spread and cooldown changes happen
				// after the game has processed the kill.
				orig(self, report);

				// self is the killer, and only its own behaviour handles the kill; attackerBody
				// must exist because its skills are recharged below.
				if (self == body && self.inventory && report.attackerBody) {
					var count = self.inventory.GetItemCountEffective(ToxicodendronBrineDef);
					if (count > 0) {
						// The victim's buff list is checked at death, so only enemies still
						// poisoned when killed trigger the spread and recharge.
						if (report.victimBody.activeBuffsList.Contains(RoR2Content.Buffs.Poisoned.buffIndex)) {
							TriggerPoisonSpread(self, report);
							UnityEngine.Debug.Log("Enemy has Poison...");

							var skillLocator = report.attackerBody.skillLocator;
							// Visits primary, secondary, utility and special in that order, giving
							// each slot that holds a skill the same share of its own recharge interval.
							for (int i = 0; i < 4; i++) {
								GenericSkill skill = null;
								switch (i) {
									case 0: {
										skill = skillLocator.primary;
										break;
									}
									case 1: {
										skill = skillLocator.secondary;
										break;
									}
									case 2: {
										skill = skillLocator.utility;
										break;
									}
									case 3: {
										skill = skillLocator.special;
										break;
									}
								}
								if (!skill) {
									continue;
								}
								
								// The recharge credit is a fraction of this skill's own interval.
								// For example, a stacked fraction of 0.25 on an 8 s skill gives 2
								// s.
								var rechargeCredit = skill.finalRechargeInterval * Utils.GetStackedStats(toxicoRecharge.Value, toxicoRechargeStack.Value, count);
					
								// Spends the credit across stocks. With an interval of 8,
								// stopwatch 7, credit 2, stock 0 and max 2, the first pass
								// finishes the charge and leaves credit 1. The second pass sets
								// the stopwatch to 1. Any credit left once stocks are full is
								// dropped.
								while (rechargeCredit > 0f && skill.maxStock > skill.stock) {
									if (skill.finalRechargeInterval - skill.rechargeStopwatch < rechargeCredit) {
										rechargeCredit -= skill.finalRechargeInterval - skill.rechargeStopwatch;
										skill.stock += 1;
										skill.rechargeStopwatch = 0f;
									}
									else {
										skill.rechargeStopwatch += rechargeCredit;
										rechargeCredit = 0f;
									}
								}
							}
						}
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			private void TriggerPoisonSpread(CharacterBody self, DamageReport report) {
				// The spread's radius and target count scale with the killer's stack of this item.
				var count = self.inventory.GetItemCountEffective(ToxicodendronBrineDef);
				
				var debuffs = new List<VineOrb.SplitDebuffInformation>();
				var damageInfo = report.damageInfo;
				var dot = DotController.FindDotController(report.victimBody.gameObject);
				// The single debuff each orb carries is a timed Poisoned buff with one stack for
				// 10 s, credited to this object and the killer's master.
				var poisonDebuff = new VineOrb.SplitDebuffInformation {
					attacker = gameObject,
					attackerMaster = self.master,
					index = RoR2Content.Buffs.Poisoned.buffIndex,
					isTimed = true,
					duration = 10f,
					count = 1
				};
				
				debuffs.Add(poisonDebuff);

				var sphereSearch = new SphereSearch();
				// Rented from a shared pool; the loop only breaks, so the return at the end is
				// always reached.
				var hurtBoxes = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
				sphereSearch.mask = LayerIndex.entityPrecise.mask;
				sphereSearch.origin = report.victimBody.gameObject.transform.position;
				sphereSearch.radius = Utils.GetStackedStats(toxicoRange.Value, toxicoRangeStack.Value, count);
				sphereSearch.queryTriggerInteraction = QueryTriggerInteraction.UseGlobal;
				sphereSearch.RefreshCandidates();
				// Keeps enemies of the killer's team, sorts them nearest first, and keeps one
				// hurtbox per entity, so the closest eligible enemies are chosen first.
				sphereSearch.FilterCandidatesByHurtBoxTeam(TeamMask.GetEnemyTeams(self.teamComponent.teamIndex));
				sphereSearch.OrderCandidatesByDistance();
				sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
				sphereSearch.GetHurtBoxes(hurtBoxes);
				sphereSearch.ClearCandidates();
				
				// Each orb sent lowers this budget, and the check comes after the decrement. A
				// budget of 2 reaches the two nearest eligible enemies. A budget of zero or less
				// still sends one orb when any enemy qualifies.
				var targetsLeft = Utils.GetStackedStatsInt(toxicoTargets.Value, toxicoTargetsStack.Value, count);
				for (var i = 0; i < hurtBoxes.Count; i++) {
					var target = hurtBoxes[i];

					if (target && target.healthComponent && target.healthComponent.alive) {
						var targetBody = target.healthComponent.body;
						// Skips the dying victim and enemies that already have Poisoned, so the
						// spread only reaches fresh targets.
						if (targetBody && targetBody != report.victimBody && targetBody != this &&
						    !targetBody.HasBuff(RoR2Content.Buffs.Poisoned)) {
							// The orb chain starts at the dead victim's object and carries the
							// poison entry built above.
							self.CreateVineOrbChain(report.victimBody.gameObject, target, debuffs);

							targetsLeft--;
							if (targetsLeft <= 0) {
								break;
							}
						}
					}
				}

				HG.CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(hurtBoxes);
			}

			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			private void OnDamageDealt(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self,
				DamageInfo damageInfo, GameObject victim) {
				// Original on-hit effects run first; the poison is added afterwards.
				orig(self, damageInfo, victim);

				if (damageInfo.attacker) {
					var attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
					
					// Only the attacker's own behaviour handles the hit. The CrippleOnLargeHitCooldown
					// buff on the attacker acts as the gate, and no poison is applied while it is present.
					if (attackerBody && attackerBody == base.body && !attackerBody.HasBuff(CrippleOnLargeHitCooldown)) {
						var inventory = attackerBody.inventory;
						if (inventory) {
							// The ratio of hit damage to base damage. A base of 12 and a hit of 48
							// give 4, which qualifies; a hit of 47 gives about 3.92, which does
							// not.
							var damageRatio = damageInfo.damage / attackerBody.damage; 
							if (damageRatio >= 4 && inventory.GetItemCountEffective(ToxicodendronBrineDef.itemIndex) > 0) {
								// Poison lasts 10 s at damage multiplier 1, capped at one stack
								// from this attacker.
								InflictDot(victim, attackerBody.gameObject, DotIndex.Poison, 10f, 1f, 1u);
								
								if (toxicoCooldown.Value > 0) {
									// The buff lasts the configured number of seconds; a value of
									// zero or less applies no cooldown.
									attackerBody.AddTimedBuff(CrippleOnLargeHitCooldown, toxicoCooldown.Value);
								}
							}
						}					
					}
				}
			}

			[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
			private void OnDisable() {
				On.RoR2.GlobalEventManager.OnHitEnemy -= OnDamageDealt;
				On.RoR2.CharacterBody.OnKilledOtherServer -= CharacterBody_OnKilledOtherServer;
			}
		}
	}
}
