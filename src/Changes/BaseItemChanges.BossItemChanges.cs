/*
 * Rebalances several boss-tier items by hooking game code and replacing their description and
 * pickup text, one block per config switch in Initialize. IL hooks search a game method for an
 * instruction pattern with TryGotoNext and splice in new instructions or C# delegates right after
 * it. If a pattern is not found, nothing is emitted for that step and only an error is logged, so
 * the method keeps its vanilla behaviour. On hooks and event handlers replace or extend whole
 * methods. Description text reads config values once at setup, while the delegates read them each
 * time they run.
 */
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using RoR2.Orbs;
using System.Collections.Generic;
using EntityStates.VagrantNovaItem;
using RoR2.Audio;
using System.Linq;
using System;
using RoR2BepInExPack;
using Mono.Cecil.Cil;
using RoR2.Projectile;
using HG;
using System.Reflection;
using HarmonyLib;
using GalvoVel.Modules;

namespace GalvoVel.Changes
{
	public partial class BaseItemChanges
	{
		#region Bosses
		public partial class BossItemChanges
		{

			/// <summary>
			/// Each block runs only when its enable switch is on; otherwise this method neither
			/// hooks nor retexts that item. Every += adds another subscription, so calling this
			/// twice would apply each hook twice.
			/// </summary>
			public void Initialize()
			{
				if (Configs.BossConfigs.knurlEnable.Value)
				{
					IL.RoR2.CharacterBody.RecalculateStats += IL_RemoveKnurlStats;

					//item - Gives <style=cIsHealing>20 <style=cStack>(+20 per stack)</style> maximum health</style> and <style=cIsHealing>2.5hp/s <style=cStack>(+2.5hp/s per stack)</style> health regeneration</style> per level.
					string knurldesc = $"Gain <style=cIsHealing>{Configs.BossConfigs.knurlHP.Value} <style=cStack>(+{Configs.BossConfigs.knurlHP.Value} per stack)</style> maximum health</style> and <style=cIsHealing>{Configs.BossConfigs.knurlRegen.Value} hp/s <style=cStack>(+{Configs.BossConfigs.knurlRegen.Value} hp/s per stack)</style> health regeneration</style> per level.";
					// LanguageAPI.Add overrides the token with a string built now, so a config
					// value changed later is not reflected in the tooltip.
					LanguageAPI.Add("ITEM_KNURL_DESC", knurldesc);

					//pickup - Gives <style=cIsHealing>20 <style=cStack>(+20 per stack)</style> maximum health</style> and <style=cIsHealing>2.5hp/s <style=cStack>(+2.5hp/s per stack)</style> health regeneration</style> per level.
					string knurlpickup = "Increases health and regeneration per level.";
					LanguageAPI.Add("ITEM_KNURL_PICKUP", knurlpickup);
				}

				if (Configs.BossConfigs.genesisEnable.Value)
				{
					// WaitForCompletion blocks until the asset is loaded; the if below skips the
					// tag edit when the load yields nothing.
					var nova = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_Base_NovaOnLowHealth.NovaOnLowHealth_asset).WaitForCompletion();
					if (nova)
					{
						List<ItemTag> tags = nova.tags.ToList();
						// List.Remove drops only the first matching tag and does nothing if it is
						// absent; the edited list is written back as a new array.
						tags.Remove(ItemTag.WorldUnique);
						nova.tags = tags.ToArray();
					}

					On.EntityStates.VagrantNovaItem.RechargeState.FixedUpdate += OnGenesisRechargeUpdate;
					On.EntityStates.VagrantNovaItem.ReadyState.OnDamaged += OnGenesisReadyDamaged;

					//item - Whenever you take damage, gain <style=cIsUtility>50% <style=cStack>(+50% per stack)</style> charge</style> for every <style=cIsHealth>1% total health lost</style>. Once <style=cIsUtility>100% charged</style>, release a massive nova that deals <style=cIsDamage>6000% base damage</style>.
					string genesdesc = $"Whenever you take damage, gain <style=cIsUtility>{Configs.BossConfigs.genesisCharge.Value}% <style=cStack>(+{Configs.BossConfigs.genesisChargeStack.Value}% per stack)</style> charge</style> for every <style=cIsHealth>1% total health lost</style>. Once <style=cIsUtility>fully charged</style>, release a massive nova that deals <style=cIsDamage>6000% base damage</style>.";
					LanguageAPI.Add("ITEM_NOVAONLOWHEALTH_DESC", genesdesc);

					//pickup - Fire an electric nova after taking enough damage.
					string genespickup = "Fire an electric nova after taking enough damage.";
					LanguageAPI.Add("ITEM_NOVAONLOWHEALTH_PICKUP", genespickup);
				}

				if (Configs.BossConfigs.glandEnable.Value)
				{
					// IL_BeetleUpdate does not change the spawn timing or count; it only attaches
					// OnBeetleSpawn to each spawn request.
					IL.RoR2.Items.BeetleGlandBodyBehavior.FixedUpdate += IL_BeetleUpdate;

					//item - Every 30s, summon an <style=cIsUtility>Elite Beetle Guard</style>. Can have up to <style=cIsUtility>1</style> <style=cStack>(+1 per stack)</style> Guards at a time.
					string glanddesc = "Every 30s, summon an <style=cIsUtility>Elite Beetle Guard</style>. Can have up to <style=cIsUtility>1</style> <style=cStack>(+1 per stack)</style> Guards at a time.";
					LanguageAPI.Add("ITEM_BEETLEGLAND_DESC", glanddesc);

					//pickup - Recruit an Elite Beetle Guard.
					string glandpickup = "Recruit an Elite Beetle Guard.";
					LanguageAPI.Add("ITEM_BEETLEGLAND_PICKUP", glandpickup);
				}

				if (Configs.BossConfigs.planulaEnable.Value)
				{
					IL.RoR2.HealthComponent.TakeDamageProcess += IL_PlanulaDamageProcess;
					string maxdesc = Utils.GetStackDesc(Configs.BossConfigs.planulaMaxStack.Value, "");
					// The per-stack fraction is scaled by -100, so a value of 0.15 is passed as
					// -15 with a "%" suffix.
					string intervaldesc = Utils.GetStackDesc(Configs.BossConfigs.planulaIntervalStack.Value * -100f, "%");

					//item - Gain <style=cIsHealing>1 embryo stack</style> every <style=cIsUtility>30s</style><style=cStack> (-15% per stack)</style>, up to a maximum of <style=cIsHealing>5</style><style=cStack> (+5 per stack)</style>. Whenever you're about to take damage, all of your <style=cIsHealing>embryo stacks</style> are consumed to instantly restore <style=cIsHealing>15 health</style> plus <style=cIsHealing>10% of your maximum health</style>, multiplied by the number of stacks consumed.
					string planuladesc = $"Gain <style=cIsHealing>1 embryo stack</style> every <style=cIsUtility>{Configs.BossConfigs.planulaInterval.Value}s</style>{intervaldesc}, up to a maximum of <style=cIsHealing>{Configs.BossConfigs.planulaMax.Value}</style>{maxdesc}. Whenever you're about to take damage, all of your <style=cIsHealing>embryo stacks</style> are consumed to instantly restore <style=cIsHealing>{Configs.BossConfigs.planulaFlatHeal.Value} health</style> plus <style=cIsHealing>{Configs.BossConfigs.planulaPercentHeal.Value * 100f}% of your maximum health</style>, multiplied by the number of stacks consumed.";
					LanguageAPI.Add("ITEM_PARENTEGG_DESC", planuladesc);

					//pickup - Heal immediately before taking damage.
					string planulapickup = "Heal immediately before taking damage.";
					LanguageAPI.Add("ITEM_PARENTEGG_PICKUP", planulapickup);
				}

				if (Configs.BossConfigs.conductorEnable.Value)
				{
					IL.RoR2.CharacterBody.RecalculateStats += IL_ConductorRecalcStats;
					IL.RoR2.HealthComponent.TakeDamageProcess += IL_ConductorDamageProcess;

					// nameof keeps the target name checked at compile time; AccessTools resolves
					// the MethodInfo at run time.
					MethodInfo original = AccessTools.Method(typeof(RoR2.Items.DroneShockDamageBodyBehavior), nameof(RoR2.Items.DroneShockDamageBodyBehavior.GetItemDef));
					
					// The Hook object is held in Main.hooks; RemoveItemBehaviour receives the
					// original getter as its first argument.
					Main.hooks.Add(new Hook(original, new Func<Func<ItemDef>, ItemDef>(RemoveItemBehaviour)));


					string durdesc = Utils.GetStackDesc(Configs.BossConfigs.conductorDurationStack.Value, "s");
					// The boost is a fraction, so 0.2 is shown as 20; the duration step is shown
					// in seconds unscaled.
					string boostdesc = Utils.GetStackDesc(Configs.BossConfigs.conductorBoostStack.Value * 100f, "%");

					//item - Activating a non-primary skill has a <style=cIsDamage>30%</style> chance per <style=cIsUtility>1s</style> of the skill’s base cooldown to release a wave of electricity that <style=cIsDamage>energizes</style> you and nearby allies for <style=cIsUtility>4.5s</style> <style=cStack>(-10% per stack)</style>. Energized allies gain <style=cIsDamage>20% <style=cStack>(+20% per stack)</style></style> increased <style=cIsDamage>attack speed</style>, <style=cIsUtility>movement speed</style>, and <style=cIsDamage>electrical damage</style>.
					string conductordesc = $"Activating a non-primary skill has a <style=cIsDamage>{Configs.BossConfigs.conductorChance.Value}%</style> chance per <style=cIsUtility>1s</style> of the skill’s base cooldown to release a wave of electricity that <style=cIsDamage>energizes</style> you and nearby allies for <style=cIsUtility>{Configs.BossConfigs.conductorDuration.Value}s</style>{durdesc}. Energized allies gain <style=cIsDamage>{Configs.BossConfigs.conductorBoost.Value * 100f}%</style>{boostdesc} increased <style=cIsDamage>attack speed</style>, <style=cIsUtility>movement speed</style>, and <style=cIsDamage>electrical damage</style>.";
					LanguageAPI.Add("ITEM_SHOCKDAMAGEAURA_DESC", conductordesc);


					//pickup - Activating a skill has a chance to energize nearby allies with increased speed and electrical damage.
					string conductorpickup = "Activating a skill has a chance to energize nearby allies with increased speed and electrical damage.";
					LanguageAPI.Add("ITEM_SHOCKDAMAGEAURA_PICKUP", conductorpickup);

				}

				if (Configs.BossConfigs.spleenEnable.Value)
				{
					IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_SpleenDeath;


					//item - <style=cIsDamage>Critical Strikes bleed</style> enemies for <style=cIsDamage>360% base damage</style>. <style=cIsDamage>Bleeding</style> enemies <style=cIsDamage>explode</style> on death for <style=cIsDamage>240%</style><style=cStack>(+240% per stack)</style> damage, plus an additional <style=cIsDamage>15%</style> of their maximum health.
					string spleendesc = "<style=cIsDamage>Critical Strikes bleed</style> enemies for <style=cIsDamage>240%</style> base damage. <style=cIsDamage>Bleeding</style> enemies <style=cIsDamage>explode</style> on death for <style=cIsDamage>400%</style> <style=cStack>(+400% per stack)</style> damage, plus an additional <style=cIsDamage>15%</style> of their maximum health.";
					LanguageAPI.Add("ITEM_BLEEDONHITANDEXPLODE_DESC", spleendesc);


				}

				if (Configs.BossConfigs.discipleEnable.Value)
				{
					IL.RoR2.Items.SprintWispBodyBehavior.Fire += IL_DiscipleFire;


					//item - Fire a <style=cIsDamage>tracking wisp</style> for <style=cIsDamage>250% <style=cStack>(+125% per stack)</style> damage</style> at up to <style=cIsUtility>5</style> <style=cStack>(+5 per stack)</style> nearby enemies. Fires every <style=cIsUtility>1.6</style> seconds while sprinting. Fire rate increases with <style=cIsUtility>movement speed</style>.
					string discdesc = $"Fire a <style=cIsDamage>tracking wisp</style> for <style=cIsDamage>{Configs.BossConfigs.discipleDamage.Value * 100f}% <style=cStack>(+{Configs.BossConfigs.discipleDamageStack.Value * 100f}% per stack)</style> damage</style>. Fires every <style=cIsUtility>1.6</style> seconds while sprinting. Fire rate increases with <style=cIsUtility>movement speed</style>.";
					LanguageAPI.Add("ITEM_SPRINTWISP_DESC", discdesc);

				}
				if (Configs.BossConfigs.nucleusEnable.Value)
				{

					On.RoR2.CharacterMaster.GetDeployableSameSlotLimit += OnGetConstructLimit;
					// Fires on the server after an equipment use; OnNucleusActivate checks for the
					// item itself.
					EquipmentSlot.onServerEquipmentActivated += OnNucleusActivate;

					var telekit = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_DLC1_MinorConstructOnKill.MinorConstructOnKill_asset).WaitForCompletion();
					if (telekit)
					{
						List<ItemTag> tags = telekit.tags.ToList();
						tags.Remove(ItemTag.OnKillEffect);
						// Add appends even if the tag is already present, and the edited list
						// replaces the tags array.
						tags.Add(ItemTag.Healing);
						tags.Add(ItemTag.EquipmentRelated);
						telekit.tags = tags.ToArray();
					}

					string lessdesc = Utils.GetStackDesc(Configs.BossConfigs.nucleusConstructStack.Value * -100f, "%");
					// Health and speed values are scaled by 10, not 100, so a config value of 2 is
					// shown as 20%.
					string healthdesc = Utils.GetStackDesc(Configs.BossConfigs.nucleusConstructHealthStack.Value * 10f, "%");
					string speeddesc = Utils.GetStackDesc(Configs.BossConfigs.nucleusConstructSpeedStack.Value * 10f, "%");

					//item - Increases your movement speed by <style=cIsUtility>15%</style> after using your equipment and causes that equipment to recharge <style=cIsUtility>70%</style> faster <style=cStack>(+15% movement speed and -15% cooldown per stack)</style>. Recharging your equipment spawns an allied <style=cIsDamage>Alpha Construct</style> nearby for up to <style=cIsUtility>5s</style>. <style=cIsDamage>Alpha Constructs</style> created by this item have <style=cIsHealing>+20% health</style> and <style=cIsDamage>+20% attack speed</style>.
					string nucledesc = $"Activating your equipment causes you to gain <style=cIsHealing>{Configs.BossConfigs.nucleusBarrier.Value * 100f}% barrier per second</style>, lasting for <style=cIsUtility>{Configs.BossConfigs.nucleusBarrierScale.Value * 100f}%</style> of the equipment’s base cooldown time <style=cStack>(minimum of {Configs.BossConfigs.nucleusBarrierDuration.Value} seconds)</style>.\r\n\r\nFor every <style=cIsHealing>{Configs.BossConfigs.nucleusConstruct.Value * 100f}% barrier</style> that you gain{lessdesc}, summon an allied <style=cIsDamage>Alpha Construct</style> nearby for up to <style=cIsUtility>{Configs.BossConfigs.nucleusConstructDuration.Value}s</style>. <style=cIsDamage>Alpha Constructs</style> created by this item have <style=cIsHealing>+{Configs.BossConfigs.nucleusConstructHealth.Value * 10f}%{healthdesc} health</style> and <style=cIsDamage>+{Configs.BossConfigs.nucleusConstructSpeed.Value * 10f}%{speeddesc} attack speed</style>.";
					LanguageAPI.Add("ITEM_MINORCONSTRUCTONKILL_DESC", nucledesc);

					//pickup - <color=#FF7F7F>Recharging your equipment spawns an allied construct nearby. Constructs fight for you.</color>
					string nucleuspickup = "Rapidly gain barrier on equipment use. Gaining barrier spawns allied constructs to fight for you.";
					LanguageAPI.Add("ITEM_MINORCONSTRUCTONKILL_PICKUP", nucleuspickup);
				}
			}

			/// <summary>
			/// Applies only when the slot has a body, inventory, health component and at least one
			/// effective stack. Buff duration is max(scale × base cooldown, minimum): scale 0.5 and
			/// a 45s cooldown give 22.5s over a 5s minimum, while a 0s cooldown falls back to the
			/// minimum. Each activation adds another timed buff.
			/// </summary>
			public void OnNucleusActivate(EquipmentSlot self, EquipmentIndex index)
			{
				if ((bool)self.characterBody && (bool)self.inventory && self.inventory.GetItemCountEffective(DLC1Content.Items.MinorConstructOnKill) > 0 && (bool)self.healthComponent)
				{
					float barrierDuration = Mathf.Max(Configs.BossConfigs.nucleusBarrierScale.Value * EquipmentCatalog.GetEquipmentDef(index).cooldown, Configs.BossConfigs.nucleusBarrierDuration.Value);

					self.characterBody.AddTimedBuff(Buffs.NucleusShieldBuff, barrierDuration);
				}
			}

			/// <summary>
			/// Returns a limit of 0 for the MinorConstruct slot for every master, whatever its
			/// items; all other slots defer to the original method.
			/// </summary>
			public int OnGetConstructLimit(On.RoR2.CharacterMaster.orig_GetDeployableSameSlotLimit orig, CharacterMaster self, DeployableSlot slot)
			{
				if (slot == DeployableSlot.MinorConstruct)
				{
					return 0;
				}
				else
				{
					return orig(self, slot);
				}
			}


			/// <summary>
			/// The first local store in SprintWispBodyBehavior.Fire is taken as the DevilOrb local.
			/// The delegate runs right after it, and the original code continues afterwards.
			/// </summary>
			public void IL_DiscipleFire(ILContext il)
			{
				ILCursor c = new(il);

				int devilLoc = -1;

				if (c.TryGotoNext(MoveType.After,
					x => x.MatchStloc(out devilLoc)))
				{
					c.Emit(OpCodes.Ldarg_0);

					// Ldloca pushes the local's address, matching the ref parameter of the
					// delegate; the orb itself is not read or changed inside.
					c.Emit(OpCodes.Ldloca, devilLoc);

					c.EmitDelegate<RefAction<RoR2.Items.SprintWispBodyBehavior, DevilOrb>>((RoR2.Items.SprintWispBodyBehavior self, ref DevilOrb orb) =>
					{
						// Only when Utils.GetTarget, called with 1000f, yields a transform is an
						// object made from projectilePrefab and its ProjectileTargetComponent
						// aimed at that target's GameObject.
						if (Utils.GetTarget(self.body, out var targetTransform, 1000f))
						{
							GameObject ghost = Util.TryToCreateGhost(self.projectilePrefab, self.gameObject, self.teamIndex, 1);
							if ((bool)ghost)
								ghost.GetComponent<ProjectileTargetComponent>().target = targetTransform.gameObject;
						}
					});
				}
				else
				{
					// On a failed match nothing is emitted and Fire keeps its vanilla behaviour.
					Log.Error(il.Method.Name + " Hook 1 failed!");
				}
			}

			public void IL_SpleenDeath(ILContext il)
			{
				ILCursor c = new(il);

				MoveType move = MoveType.After;

				int spleenLoc = -1;
				int fractionLoc = -1;

				// First finds the local holding the effective BleedOnHitAndExplode count. The
				// second search runs only if this one matched, so spleenLoc is set before it is
				// used.
				if (c.TryGotoNext(move,
					x => x.MatchLdloc(out _),
					x => x.MatchLdsfld(typeof(RoR2Content.Items), nameof(RoR2Content.Items.BleedOnHitAndExplode)),
					x => x.MatchCallvirt(typeof(Inventory), nameof(Inventory.GetItemCountEffective)),
					x => x.MatchStloc(out spleenLoc)))
				{
					// Matches the vanilla fraction 0.15 × (1 + (count − 1)) stored to a local. For
					// 3 stacks this is 0.45.
					if (c.TryGotoNext(move,
						x => x.MatchLdcR4(0.15f),
						x => x.MatchLdcI4(1),
						x => x.MatchLdloc(spleenLoc),
						x => x.MatchLdcI4(1),
						x => x.MatchSub(),
						x => x.MatchAdd(),
						x => x.MatchConvR4(),
						x => x.MatchMul(),
						x => x.MatchStloc(out fractionLoc)))
					{
						// Overwrites that local right after the vanilla store, so the fraction
						// stays 0.15 at any stack count; the 0.45 for 3 stacks becomes 0.15.
						c.Emit(OpCodes.Ldc_R4, 0.15f);
						c.Emit(OpCodes.Stloc, fractionLoc);
					}
					else
					{
						Log.Error(il.Method.Name + " Hook 1.2 failed!");
					}
				}
				else
				{
					Log.Error(il.Method.Name + " Hook 1.1 failed!");
				}
			}



			public void IL_PlanulaDamageProcess(ILContext il)
			{
				ILCursor c = new(il);

				ILLabel nextInstr = il.DefineLabel();
				// Matches the test itemCounts.parentEgg <= 0 and captures its branch target. The
				// cursor lands on the path taken when the item is held.
				if (c.TryGotoNext(MoveType.After,
					 x => x.MatchLdfld(typeof(HealthComponent.ItemCounts), nameof(HealthComponent.ItemCounts.parentEgg)),
					 x => x.MatchLdcI4(0),
					 x => x.MatchBle(out nextInstr)))
				{
					c.Emit(OpCodes.Ldarg_0);
					// Heals only with at least one EmbryoBuff stack and health below 99% of
					// fullHealth; otherwise the stacks are kept. Heal = stacks × flat + stacks ×
					// percent × fullHealth: 3 stacks, flat 15, percent 0.1 and 500 max health give
					// 45 + 150 = 195. All stacks are then cleared at once.
					c.EmitDelegate<Action<HealthComponent>>((self) => 
					{
						CharacterBody body = self.body;
						if (body != null)
						{
							int buffCount = body.GetBuffCount(Buffs.EmbryoBuff);
							if (buffCount > 0 && self.health < self.fullHealth * 0.99f)
							{
								float flatHeal = buffCount * Configs.BossConfigs.planulaFlatHeal.Value;
								float percentHeal = buffCount * Configs.BossConfigs.planulaPercentHeal.Value * self.fullHealth;
								self.Heal(flatHeal + percentHeal, default, true);
								body.SetBuffCount(Buffs.EmbryoBuff.buffIndex, 0);
								EntitySoundManager.EmitSoundServer(LegacyResourcesAPI.Load<NetworkSoundEventDef>("NetworkSoundEventDefs/nseParentEggHeal").index, self.gameObject);
							}
						}
					});
					// The unconditional jump to the captured target skips the whole vanilla
					// parentEgg block whenever the item is held, so only the delegate's heal
					// applies.
					c.Emit(OpCodes.Br, nextInstr);
				}
				else
				{
					Log.Error(il.Method.Name + " Hook 1 failed!");
				}

			}

			public void IL_ConductorDamageProcess(ILContext il)
			{
				ILCursor c = new(il);

				MoveType move = MoveType.After;

				int damageLoc = -1;

				// Matches the load of DamageInfo.damage into a local. The emitted code reloads it,
				// multiplies it by the delegate's result and stores it back before any later use.
				if (c.TryGotoNext(move,
					x => x.MatchLdloc(out _),
					x => x.MatchLdfld(out _),
					x => x.MatchLdfld(typeof(DamageInfo), nameof(DamageInfo.damage)),
					x => x.MatchStloc(out damageLoc)))
				{
					c.Emit(OpCodes.Ldloc, damageLoc);
					// Argument 1 of TakeDamageProcess is the DamageInfo the delegate inspects.
					c.Emit(OpCodes.Ldarg_1);
					// Returns 1, leaving damage unchanged, unless the attacker has a
					// CharacterBody, the extended damage type matches, and it holds at least one
					// ShockDamageEnergized stack. Without a stack the multiplier stays 1.
					// Otherwise the multiplier is 1 plus Utils.GetStackedStats of the configured
					// boost values.
					c.EmitDelegate<Func<DamageInfo, float>>((info) =>
					{
						if (info.attacker != null)
						{
							CharacterBody attacker = info.attacker.GetComponent<CharacterBody>();
							if (attacker != null && info.damageType.damageTypeExtended == (DamageTypeExtended)512) // (RoR2.DLC3Content.DamageTypes.ShockDamage) should be correct but checking against it doesnt work
							{
								int buffCount = attacker.GetBuffCount(RoR2.DLC3Content.Buffs.ShockDamageEnergized);
								if (buffCount > 0)
								{
									return Utils.GetStackedStats(Configs.BossConfigs.conductorBoost.Value, Configs.BossConfigs.conductorBoostStack.Value, buffCount) + 1;
								}
							}
						}
						return 1;
					});
					c.Emit(OpCodes.Mul);
					c.Emit(OpCodes.Stloc, damageLoc);
				}
				else
				{
					Log.Error(il.Method.Name + " Hook 1 failed!");
				}



				if (c.TryGotoNext(move,
					 x => x.MatchLdsfld(typeof(RoR2.DLC3Content.Buffs), nameof(RoR2.DLC3Content.Buffs.ShockDamageEnergized))))
				{
					// Matches the store of true into DamageInfo.crit that follows the
					// ShockDamageEnergized check.
					if (c.TryGotoNext(move,
						x => x.MatchLdloc(out _),
						x => x.MatchLdfld(out _),
						x => x.MatchLdcI4(1),
						x => x.MatchStfld(typeof(DamageInfo), nameof(DamageInfo.crit))))
					{
						// c.Next is the instruction after the crit store, which is where the
						// branch resumes.
						Instruction returnOrigin = c.Next;

						// Stepping back over the four matched instructions places the branch
						// before them, so the crit assignment is jumped over.
						c.Index -= 4;

						c.Emit(OpCodes.Br, returnOrigin);
					}
					else
					{
						Log.Error(il.Method.Name + " Hook 2.2 failed!");
					}

				}
				else
				{
					Log.Error(il.Method.Name + " Hook 2.1 failed!");
				}
			}

			public void IL_ConductorRecalcStats(ILContext il)
			{
				ILCursor c = new(il);

				int buffTimeLoc = -1;

				// Only the first 0.3f after the ShockDamageEnergized load is changed, so other
				// 0.3f constants in RecalculateStats stay intact.
				if (c.TryGotoNext(MoveType.After,
					x => x.MatchLdsfld(typeof(RoR2.DLC3Content.Buffs), nameof(RoR2.DLC3Content.Buffs.ShockDamageEnergized))))
				{
					// This search uses the default move type, so the cursor stops before the match
					// and c.Next is the constant itself, whose operand is replaced by 0.
					if (c.TryGotoNext(x => x.MatchLdcR4(0.3f)))
					{
						c.Next.Operand = 0f;
					}
					else
					{
						Log.Error(il.Method.Name + " Hook 1.2 failed!");
					}

				}
				else
				{
					Log.Error(il.Method.Name + " Hook 1.1 failed!");
				}
			}
			public void IL_BeetleUpdate(ILContext il)
			{
				ILCursor c = new(il);

				MoveType move = MoveType.After;

				int requestLocal = -1;

				//item - Every 30s, summon an <style=cIsUtility>Elite Beetle Guard</style>. Can have up to <style=cIsUtility>1</style> <style=cStack>(+1 per stack)</style> Guards at a time.
				if (c.TryGotoNext(move,
					x => x.MatchLdsfld(out _),
					x => x.MatchNewobj(out _),
					x => x.MatchStloc(out requestLocal)))
				{
					// The handler is added after the game's own store into onSpawnedServer; added
					// earlier, that store would replace it. With += it runs alongside the game's
					// handler.
					if (c.TryGotoNext(move,
						x => x.MatchStfld(typeof(DirectorSpawnRequest), nameof(DirectorSpawnRequest.onSpawnedServer))))
					{
						c.Emit(OpCodes.Ldloc, requestLocal);
						c.EmitDelegate<Action<DirectorSpawnRequest>>((spawnRequest) =>
						{
							spawnRequest.onSpawnedServer += OnBeetleSpawn;
						});

					}
					else
					{
						Log.Error(il.Method.Name + " Hook 1.2 failed!");
					}
				}
				else
				{
					Log.Error(il.Method.Name + " Hook 1.1 failed!");
				}
			}

			/// <summary>
			/// Runs on the server for each successful spawn from the gland. Failed spawns and
			/// instances without a CharacterMaster or inventory are left untouched.
			/// </summary>
			public void OnBeetleSpawn(SpawnCard.SpawnResult result)
			{
				if (result.success)
				{
					
					CharacterMaster beetle = result.spawnedInstance.GetComponent<CharacterMaster>();
					if (beetle)
					{
						Inventory beetleInv = beetle.inventory;
						if (beetleInv)
						{
							//Set elite
							List<EquipmentIndex> eliteList = new List<EquipmentIndex>()
							{
								RoR2Content.Elites.Ice.eliteEquipmentDef.equipmentIndex,
								RoR2Content.Elites.Fire.eliteEquipmentDef.equipmentIndex,
								RoR2Content.Elites.Lightning.eliteEquipmentDef.equipmentIndex
							};
							// RandomRangeInt excludes its upper bound, so the result is 0, 1 or 2
							// with equal chance, one per listed elite.
							var eliteIndex = UnityEngine.Random.RandomRangeInt(0, eliteList.Count);

							beetleInv.SetEquipmentIndex(eliteList[eliteIndex], true);


							//Give bonus items
							if (Configs.BossConfigs.glandBonus.Value > 0)
							{
								beetleInv.GiveItemPermanent(RoR2Content.Items.BoostHp, Configs.BossConfigs.glandBonus.Value);
								beetleInv.GiveItemPermanent(RoR2Content.Items.BoostDamage, Configs.BossConfigs.glandBonus.Value);
							}
						}
					}
				}
			}

			public void IL_RemoveKnurlStats(ILContext il)
			{
				ILCursor c = new(il);

				MoveType move = MoveType.After;

				//item - Gives <style=cIsHealing>20 <style=cStack>(+20 per stack)</style> maximum health</style> and <style=cIsHealing>2.5hp/s <style=cStack>(+2.5hp/s per stack)</style> health regeneration</style> per stack.
				if (c.TryGotoNext(move,
				 x => x.MatchLdsfld(typeof(RoR2Content.Items), nameof(RoR2Content.Items.Knurl))))
				{
					int healthLoc = -1;
					if (c.TryGotoNext(move,
						 x => x.MatchStloc(out healthLoc)))
					{
						// The zero is written right after the vanilla store, so the vanilla
						// computation still runs but its result is discarded.
						c.Emit(OpCodes.Ldc_I4_0);
						c.Emit(OpCodes.Stloc, healthLoc);
					}
					else
					{
						Log.Error(il.Method.Name + " Hook 2 failed!");
					}

				}
				else
				{
					Log.Error(il.Method.Name + " Hook 1 failed!");
				}
			}
		}
		#endregion
	}
}
