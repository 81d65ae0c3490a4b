/*
 * Rebalances a set of equipment items by hooking game methods at runtime, changing prefab values
 * and replacing their description strings. Initialize must run once at startup: it always
 * subscribes the load and equipment-action handlers, and each item's hooks and text are added only
 * when its config toggle is on. The toggles are read at that moment, so changing them later
 * neither adds nor removes hooks. The handlers below are the targets of those registrations.
 * Prefab edits change every later instance, while the per-frame and per-tick hooks read config
 * values on each call.
 */
using BepInEx.Configuration;
using EntityStates.VagrantMonster;
using MonoMod.Cil;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using System.Runtime.CompilerServices;
using RoR2;
using RoR2.Networking;
using HarmonyLib;
using System.Reflection;
using R2API;
using R2API.Utils;
using RoR2.Projectile;
using RoR2.Orbs;
using MonoMod.RuntimeDetour;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class EquipmentChanges
        {
            /// <summary>
            /// Registers every hook and text override, so it should run exactly once. A second call
            /// would subscribe every handler twice and would multiply the molotov scale again.
            /// </summary>
            public void Initialize()
            {
                // OnLoadEquipment and OnPerformEquipment are subscribed whatever the toggles are,
                // so they run even when every item section below is disabled.
                RoR2Application.onLoad += OnLoadEquipment;
                On.RoR2.EquipmentSlot.PerformEquipmentAction += OnPerformEquipment;
                #region Cleanse
                if (Configs.EquipmentConfigs.showerEnable.Value)
                {
                    On.RoR2.EquipmentSlot.FireCleanse += OnBlastShowerFire;
                    // The recharge fraction is shown as a percent. For example, 0.5 becomes "50%".
                    string desc = $"<style=cIsUtility>Cleanses</style> all negative effects and recharges your skills by <style=cIsHealing>{Configs.EquipmentConfigs.showerRecharge.Value * 100f}%</style>. Cleanse includes debuffs, damage over time, stuns, freezes, and nearby projectiles.";
                    LanguageAPI.Add("EQUIPMENT_CLEANSE_DESC", desc);
                    var pickup = "Cleanse all negative effects and recharge your skills.";
                    LanguageAPI.Add("EQUIPMENT_CLEANSE_PICKUP", pickup);
                }
                #endregion
                #region Elephant
                if (Configs.EquipmentConfigs.elephantEnable.Value)
                {
                    On.RoR2.EquipmentSlot.FireGainArmor += OnElephantFire;
                    string desc = $"Gain <style=cIsDamage>500 armor</style> for <style=cIsUtility>{Configs.EquipmentConfigs.elephantDuration.Value} seconds</style>.";
                    LanguageAPI.Add("EQUIPMENT_GAINARMOR_DESC", desc);
                }
                #endregion
                #region Launcher
                if (Configs.EquipmentConfigs.launcherEnable.Value)
                {
                    IL.RoR2.EquipmentSlot.FireMissile += IL_DisposableMissileFire;
                    // The displayed total multiplies the per-missile coefficient by 100 and shows
                    // it after a fixed count of 12. For example, 0.3 becomes "12x30% damage".
                    string desc = $"Fire a swarm of <style=cIsDamage>12</style> missiles that deal <style=cIsDamage>12x{Configs.EquipmentConfigs.launcherDamage.Value * 100f}% damage</style>.";
                    LanguageAPI.Add("EQUIPMENT_COMMANDMISSILE_DESC", desc);
                }
                #endregion
                #region Preon
                if (Configs.EquipmentConfigs.preonEnable.Value)
                {
                    //Increase blast damage for the direct hit damage scaling
                    if (bfgPrefab.TryGetComponent<ProjectileImpactExplosion>(out var boom))
                    {
                        // Halves the configured value before writing it to the prefab, so every
                        // later projectile uses the new coefficient. For example, preonDamage 40
                        // gives a blast coefficient of 20, while the text below shows 4000%.
                        boom.blastDamageCoefficient = Configs.EquipmentConfigs.preonDamage.Value / 2f;
                    }
                    string desc = $"Fires preon tendrils, zapping enemies within 35m for up to <style=cIsDamage>600% damage/second</style>. On contact, detonate in an enormous 20m explosion for <style=cIsDamage>{Configs.EquipmentConfigs.preonDamage.Value * 100f}% damage</style>.";
                    LanguageAPI.Add("EQUIPMENT_BFG_DESC", desc);
                }
                #endregion
                #region Molotov
                if (Configs.EquipmentConfigs.molotovEnable.Value)
                {
                    if (molotovPrefab.TryGetComponent<ProjectileDotZone>(out var dotZone))
                    {
                        // Half the configured damage per tick at two ticks per second gives the
                        // configured damage per second, matching the text. For example,
                        // molotovDamage 1 gives 0.5 per tick and 100% per second.
                        dotZone.damageCoefficient = Configs.EquipmentConfigs.molotovDamage.Value / 2f;
                        dotZone.fireFrequency = 2f;
                        dotZone.resetFrequency = 2f;
                        // Scales the prefab cumulatively, relative to its current size. This is
                        // why Initialize must not run twice.
                        dotZone.transform.localScale *= Configs.EquipmentConfigs.molotovSize.Value;
                        // The damage type is set on a component fetched separately from the same
                        // object, and every pool hit then ignites.
                        dotZone.GetComponent<ProjectileDamage>().damageType = DamageType.IgniteOnHit;
                    }
                    string desc = $"Throw <style=cIsDamage>6</style> molotov cocktails that <style=cIsDamage>ignites</style> enemies for <style=cIsDamage>250% base damage</style>. Each molotov leaves behind an <style=cIsDamage>igniting</style> pool for <style=cIsDamage>{Configs.EquipmentConfigs.molotovDamage.Value * 100f}% damage per second</style>.";
                    LanguageAPI.Add("EQUIPMENT_MOLOTOV_DESC", desc);
                }
                #endregion
                #region Chrysalis
                if (Configs.EquipmentConfigs.chrysalisEnable.Value)
                {
                    On.RoR2.JetpackController.Start += OnJetpackStart;
                    On.RoR2.JetpackController.MyFixedUpdate += OnJetpackUpdate;
                    On.RoR2.CharacterBody.TriggerJumpEventGlobally += OnTriggerJetpackJump;
                    // The cost is treated as a percent of the duration. For example, duration 15
                    // and cost 10 give 10 × 0.15 = 1.5 seconds per jump.
                    string desc = $"Gain <style=cIsUtility>unlimited mid-air jumps</style> for <style=cIsUtility>{Configs.EquipmentConfigs.chrysalisDuration.Value}s</style>, with each jump used reducing the duration by <style=cIsUtility>{Configs.EquipmentConfigs.chrysalisCost.Value * (Configs.EquipmentConfigs.chrysalisDuration.Value / 100f)}s</style>.";
                    LanguageAPI.Add("EQUIPMENT_JETPACK_DESC", desc);

                    var pickup = "Temporarily gain unlimited mid-air jumps.";
                    LanguageAPI.Add("EQUIPMENT_JETPACK_PICKUP", pickup);
                }
                #endregion
                #region Card
                if (Configs.EquipmentConfigs.cardEnable.Value)
                {
                    On.RoR2.Items.MultiShopCardUtils.OnPurchase += OnCardPurchase;
                    // AccessTools resolves the method by name through reflection. The Hook below
                    // detours it and is kept in Main.hooks so it stays attached.
                    MethodInfo targetMethod = AccessTools.Method(typeof(RoR2.TeamManager), nameof(RoR2.TeamManager.AdjustCostForLongstandingSolitude));
                    // The delegate type must match the hooked method's signature of CostTypeIndex,
                    // int and CharacterBody returning int, with the original passed in as the
                    // first argument.
                    Main.hooks.Add(new Hook(targetMethod, new Func<Func<CostTypeIndex, int, CharacterBody, int>, CostTypeIndex, int, CharacterBody, int>(OnAdjustCost)));

                    string desc = $"The next purchase you make within <style=cIsUtility>3 seconds</style> is <style=cIsDamage>completely free</style>. If the purchase is a multishop terminal, the other terminals will remain open.";
                    LanguageAPI.Add("EQUIPMENT_MULTISHOPCARD_DESC", desc);
                    string pickup = "Gain a free purchase on use. Multishops remain open.";
                    LanguageAPI.Add("EQUIPMENT_MULTISHOPCARD_PICKUP", pickup);
                }
                #endregion
                #region Parry
                if (Configs.EquipmentConfigs.deusEnable.Value)
                {
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_ProcessParry;
                    IL.RoR2.HealthComponent.ProcParry += IL_ProcParry;
                    // Both crit-roll hooks are added only when deusLuck is also on. The parry
                    // hooks above depend only on deusEnable.
                    if (Configs.EquipmentConfigs.deusLuck.Value) On.RoR2.CharacterBody.RollCrit += OnParryRollCrit;
                    if (Configs.EquipmentConfigs.deusLuck.Value) On.EntityStates.BaseState.RollCrit += OnParryRollCrit2;

                    string desc = $"Briefly enter a countering stance that lets you parry <style=cIsUtility>any and ALL</style> damage. A successful parry <style=cIsHealing>nullifies incoming damage</style>, reduces your equipment cooldown by <style=cIsDamage>{Configs.EquipmentConfigs.deusRecharge.Value * 100f}%</style>, and causes your <style=cIsDamage>next attack</style> to deal an additional <style=cIsDamage>{Configs.EquipmentConfigs.deusDamage.Value * 100f}% base damage</style> while also activating ALL of your on-hit effects.";
                    LanguageAPI.Add("EQUIPMENT_PARRY_DESC", desc);
                }
                #endregion
                #region Woodsprite
                if (Configs.EquipmentConfigs.spriteEnable.Value)
                {
                    On.RoR2.EquipmentSlot.FirePassiveHealing += OnWoodspriteFire;
                    On.RoR2.HealingFollowerController.DoHeal += OnWoodspriteHeal;
                    string desc = $"Gain a Woodsprite follower that heals you for <style=cIsHealing>{Configs.EquipmentConfigs.spriteHeal.Value * 100f}% of their missing health</style> every second. Activating the equipment sends the Woodsprite to an ally <style=cSub>(or yourself if there are no targets available)</style>, causing <style=cIsHealing>all healing received</style> by you and the target to be <style=cIsHealing>tripled for {Configs.EquipmentConfigs.spriteDuration.Value}s</style>.";
                    LanguageAPI.Add("EQUIPMENT_PASSIVEHEALING_DESC", desc);

                    string pickup = "Heal your missing health over time. Activate to send to an ally and briefly triple incoming healing.";
                    LanguageAPI.Add("EQUIPMENT_PASSIVEHEALING_PICKUP", pickup);
                }
                #endregion
                #region Life
                if (Configs.EquipmentConfigs.lifeEnable.Value)
                {
                    On.RoR2.EquipmentSlot.FireHealAndRevive += OnLifeSeedFire;
                    MethodInfo targetMethod = AccessTools.Method(typeof(RoR2.CharacterMaster), nameof(RoR2.CharacterMaster.TryReviveOnBodyDeath));
                    // The revive method is patched through a manual ILHook found by reflection. It
                    // is stored in Main.ILhooks so it stays applied.
                    Main.ILhooks.Add(new ILHook(targetMethod, IL_LifeSeedRevive));
                    On.RoR2.SproutOfLifeHealOrbSpawn.Start += OnLifeSproutStart;
                    IL.RoR2.SproutOfLifeHealOrbSpawn.SproutSpawnHealOrb += IL_LifeSproutSpawn;
                    // Stage-start regeneration is hooked only with lifeRegenerate, and the same
                    // flag decides whether the description mentions it.
                    if (Configs.EquipmentConfigs.lifeRegenerate.Value) On.RoR2.CharacterMaster.OnServerStageBegin += TryRegenerateLifeSeed;
                    // An empty suffix leaves the sentence ending at "on use".
                    string regen = Configs.EquipmentConfigs.lifeRegenerate.Value ? ", and regenerates at the start of each stage" : "";
                    string desc = $"<style=cIsHealing>Revives</style> all dead teammates. You and all of your allies gain an <style=cIsHealing>extra life</style> for <style=cIsUtility>{Configs.EquipmentConfigs.lifeDuration.Value}s</style>, reviving you if you die within that timeframe. This equipment is <style=cIsUtility>consumed</style> on use{regen}.";
                    LanguageAPI.Add("EQUIPMENT_HEALANDREVIVE_DESC", desc);

                    string pickup = "Revive dead allies and temporarily prevent death. Consumed on use.";
                    LanguageAPI.Add("EQUIPMENT_HEALANDREVIVE_PICKUP", pickup);
                }
                #endregion
                #region Vase
                if (Configs.EquipmentConfigs.vaseEnable.Value)
                {
                    On.RoR2.EquipmentSlot.FireGateway += OnVaseFire;
                    // Adds the component to the zipline prefab, so every tunnel spawned afterwards
                    // carries NewVaseBehaviour.
                    vaseZiplinePrefab.AddComponent<NewVaseBehaviour>();

                    string desc = $"Create a <style=cIsUtility>quantum tunnel</style> of up to <style=cIsHealing>1000m</style> in length. Starts with <style=cIsUtility>100% charge</style>. For every second that a player spends in the tunnel, it loses <style=cIsUtility>{Configs.EquipmentConfigs.vaseActiveDrain.Value}% charge</style> while they gain <style=cIsHealing>{Configs.EquipmentConfigs.vaseBarrier.Value*100f}% barrier</style> and deal <style=cIsDamage>{Configs.EquipmentConfigs.vaseDamage.Value*100f}% damage</style> to surrounding foes. If no players are in the tunnel, it passively loses <style=cIsUtility>{Configs.EquipmentConfigs.vasePassiveDrain.Value}% charge</style> per second. The tunnel dissipates once out of charge.";
                    LanguageAPI.Add("EQUIPMENT_GATEWAY_DESC", desc);

                    string pickup = "Create a quantum tunnel between two locations. Traveling through it grants barrier and deals damage to surrounding enemies.";
                    LanguageAPI.Add("EQUIPMENT_GATEWAY_PICKUP", pickup);
                }
                #endregion
                #region Egg
                if (Configs.EquipmentConfigs.eggEnable.Value)
                {
                    On.RoR2.FireballVehicle.Awake += OnEggAwake;
                    On.RoR2.FireballVehicle.FixedUpdate += OnEggUpdate;
                    On.RoR2.FireballVehicle.DetonateServer += OnEggDetonate;

                    string desc = $"Turn into a <style=cIsDamage>draconic fireball</style> for <style=cIsUtility>5 seconds</style>. Deals <style=cIsDamage>{Configs.EquipmentConfigs.eggImpact.Value*100f}% damage</style> and <style=cIsUtility>resets the duration</style> on impact. Manually leaving the fireball detonates it, <style=cIsDamage>igniting</style> enemies for <style=cIsDamage>{Configs.EquipmentConfigs.eggDamage.Value*100f}% damage</style>, plus an additional <style=cIsDamage>{Configs.EquipmentConfigs.eggDamageScale.Value*100f}% damage</style> for every second spent in the fireball before detonating.";
                    LanguageAPI.Add("EQUIPMENT_FIREBALLDASH_DESC", desc);
                }
                #endregion
                #region Cursed
                if (Configs.EquipmentConfigs.fmpEnable.Value)
                {
                    On.RoR2.Projectile.DeathProjectile.Awake += OnDeathAwake;
                    IL.RoR2.Projectile.DeathProjectile.FixedUpdate += IL_DeathUpdate;
                    On.RoR2.Projectile.DeathProjectile.SpawnTickEffect += OnDeathTick;

                    // The total time shown is interval × pulses, the same product OnDeathAwake
                    // writes as the doll's duration. For example, 6 pulses at 2 seconds each give
                    // 12 seconds.
                    string desc = $"Throw a cursed doll out that pulses <style=cIsUtility>{Configs.EquipmentConfigs.fmpPulses.Value} times</style> over the course of <style=cIsUtility>{Configs.EquipmentConfigs.fmpInterval.Value * Configs.EquipmentConfigs.fmpPulses.Value} seconds</style>. Each pulse curses nearby enemies for <style=cIsDamage>{Configs.EquipmentConfigs.fmpDamage.Value*100f}% damage</style> and triggers any <style=cIsDamage>On-Kill</style> effects you have.";
                    LanguageAPI.Add("EQUIPMENT_DEATHPROJECTILE_DESC", desc);

                    var pickup = "Throw a cursed doll that repeatedly triggers your 'On Kill' effects and curses nearby enemies.";
                    LanguageAPI.Add("EQUIPMENT_DEATHPROJECTILE_PICKUP", pickup);
                }
                #endregion
                #region Capacitor
                if (Configs.EquipmentConfigs.capacitorEnable.Value)
                {
                    // Only the strike timing changes. No description is rewritten for this item.
                    On.RoR2.Orbs.LightningStrikeOrb.Begin += OnLightningBegin;
                }
                #endregion
                #region Recycler
                if (Configs.EquipmentConfigs.recyclerEnable.Value)
                {
                    On.RoR2.EquipmentSlot.FireRecycle += OnRecyclerFire;
                    string desc = $"Instantly <style=cIsUtility>scrap</style> the Item that you're looking at.";
                    LanguageAPI.Add("EQUIPMENT_RECYCLER_DESC", desc);
                    string pickup = $"Instantly scraps an Item.";
                    LanguageAPI.Add("EQUIPMENT_RECYCLER_PICKUP", pickup);
                }
                #endregion
                #region Totem
                if (Configs.EquipmentConfigs.totemEnable.Value)
                {
                    MethodInfo targetMethod;
                    targetMethod = AccessTools.Method(typeof(RoR2.SpawnAltarZoneController), nameof(RoR2.SpawnAltarZoneController.SpawnItemsAndEndAltar));
                    // The detour's delegate takes the original as its first argument, so
                    // OnTotemEnd decides whether and when the original runs.
                    Main.hooks.Add(new Hook(targetMethod, new Action<Action<SpawnAltarZoneController>, SpawnAltarZoneController>(OnTotemEnd)));

                    var pickup = "Place down a totem that absorbs the souls of everything slain within its radius. After 60s it produces a reward, but <style=cIsHealth>kills the user</style> if not enough souls were absorbed. Consumed on use.";
                    LanguageAPI.Add("EQUIPMENT_SPAWNALTAR_PICKUP", pickup);
                    string desc = $"Spawn a temporary <style=cIsDamage>Altar of Sacrifice</style> that causes allies to receive <style=cIsHealth>friendly fire</style>. After <style=cIsDamage>60s</style> it produces a random <style=cIsDamage>Boss Item</style>, but <style=cIsHealth>instantly kills the user</style> if the number and strength of <style=cIsDamage>enemies and allies killed</style> within its radius was not enough to satiate it. <style=cIsUtility>Consumed</style> on use.";
                    LanguageAPI.Add("EQUIPMENT_SPAWNALTAR_DESC", desc);
                }
                #endregion
            }
            /// <summary>
            /// Runs before the original when the altar ends. If the level counter is below its
            /// threshold, the counter is raised to the threshold and the target body is killed. The
            /// original then always runs with the threshold met. For example, with 3 of 5 levels
            /// the counter becomes 5 and the user dies.
            /// </summary>
            public void OnTotemEnd(Action<SpawnAltarZoneController> orig, SpawnAltarZoneController self)
            {
                if ((self)._currLevel < self.levelsForAltar)
                {
                    self._currLevel = self.levelsForAltar;
                    // Both the body and its health component are checked, so a missing target
                    // still lets the original run without the kill.
                    if (self._targetBody != null && self._targetBody.healthComponent != null)
                    {
                        self._targetBody.healthComponent.Suicide();
                    }
                }
                orig.Invoke(self);
            }
            /// <summary>
            /// Replaces the recycle action while the toggle is on. The targeted pickup is converted
            /// in place and the slot is told whether that succeeded. Equipment becomes the volatile
            /// battery pickup, and non-temporary items become the scrap tied to their tier.
            /// Temporary items and tiers without a case are left unchanged.
            /// </summary>
            public bool OnRecyclerFire(On.RoR2.EquipmentSlot.orig_FireRecycle orig, EquipmentSlot self)
            {
                // The registration already depends on this toggle, so the original is only reached
                // if the toggle reads false at fire time.
                if (Configs.EquipmentConfigs.recyclerEnable.Value)
                {
                    // Refreshes the slot's current target with the Recycle equipment index before
                    // reading it.
                    self.UpdateTargets(RoR2.RoR2Content.Equipment.Recycle.equipmentIndex, false);
                    GenericPickupController pickupObject = self.currentTarget.pickupController;
                    // The Unity bool conversion also covers a destroyed controller. The Recycled
                    // flag, which is set further down, prevents converting the same pickup twice.
                    if (!(bool)pickupObject || pickupObject.Recycled)
                        return false;
                    RoR2.UniquePickup pickup = pickupObject.pickup;
                    // The short subcooldown is set before conversion is known, so it applies even
                    // when the method later returns false.
                    self.subcooldownTimer = 0.2f;
                    RoR2.PickupDef pickupDef = RoR2.PickupCatalog.GetPickupDef(pickupObject.pickup.pickupIndex);
                    bool convert = false;
                    // Equipment is checked first, so it never reaches the item-tier switch.
                    if (pickupDef.equipmentIndex != EquipmentIndex.None)
                    {
                        convert = true;
                        // Replaces only the pickup index and keeps the rest of the pickup value.
                        pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.RoR2Content.Equipment.QuestVolatileBattery.equipmentIndex));;
                    }
                    else if (pickupDef.itemIndex != ItemIndex.None && !pickup.isTempItem)
                    {
                        switch (pickupDef.itemTier)
                        {
                            case ItemTier.Tier1:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.RoR2Content.Items.ScrapWhite.itemIndex));
                                convert = true;
                                break;
                            case ItemTier.Tier2:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.RoR2Content.Items.ScrapGreen.itemIndex));
                                convert = true;
                                break;
                            case ItemTier.Tier3:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.RoR2Content.Items.ScrapRed.itemIndex));
                                convert = true;
                                break;
                            case ItemTier.Boss:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.RoR2Content.Items.ScrapYellow.itemIndex));
                                convert = true;
                                break;
                            case ItemTier.VoidTier1:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.DLC1Content.Items.ScrapWhiteSuppressed.itemIndex));
                                convert = true;
                                break;
                            case ItemTier.VoidTier2:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.DLC1Content.Items.ScrapGreenSuppressed.itemIndex));
                                convert = true;
                                break;
                            case ItemTier.VoidTier3:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.DLC1Content.Items.ScrapRedSuppressed.itemIndex));
                                convert = true;
                                break;
                            // VoidBoss shares the red void scrap target with VoidTier3.
                            case ItemTier.VoidBoss:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.DLC1Content.Items.ScrapRedSuppressed.itemIndex));
                                convert = true;
                                break;
                            // Tiers 11 and 12 have no named enum member here, so they are matched
                            // by their raw values.
                            case (ItemTier)11:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.DLC1Content.Items.ScrapRedSuppressed.itemIndex));
                                convert = true;
                                break;
                            case (ItemTier)12:
                                pickupObject.pickup = pickupObject.pickup.WithPickupIndex(RoR2.PickupCatalog.FindPickupIndex(RoR2.DLC4Content.Items.PageShredded.itemIndex));
                                convert = true;
                                break;
                        }
                    }
                    // Returning true reports success to the equipment slot. Returning false
                    // reports a failed use.
                    if (convert)
                    {
                        // The effect is placed at the pickup display's position, and the final
                        // true argument sends it to clients.
                        EffectManager.SimpleEffect(RoR2.LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/OmniEffect/OmniRecycleEffect"), pickupObject.pickupDisplay.transform.position, Quaternion.identity, true);
                        // Sets the networked recycled flag, which the Recycled check earlier reads
                        // on later attempts.
                        pickupObject.NetworkRecycled = true;
                        pickupObject.ForcePickupDisplayUpdate();
                        // The target is cleared on both branches, so the next use searches for a
                        // target again.
                        self.InvalidateCurrentTarget();
                        return true;
                    }
                    else
                    {
                        self.InvalidateCurrentTarget();
                        return false;
                    }
                }
                else
                {
                    return orig.Invoke(self);
                }
            }
            /// <summary>
            /// The original runs first and sets its own duration, which is then overwritten. The
            /// configured delay is therefore the one that applies to every strike.
            /// </summary>
            public void OnLightningBegin(On.RoR2.Orbs.LightningStrikeOrb.orig_Begin orig, RoR2.Orbs.LightningStrikeOrb self)
            {
                orig.Invoke(self);
                self.duration = Configs.EquipmentConfigs.capacitorDelay.Value;
            }
            /// <summary>
            /// Writes the total lifetime before the original Awake runs, so any setup done in Awake
            /// already sees it. For example, 8 pulses × 1.5 seconds gives 12 seconds.
            /// </summary>
            public void OnDeathAwake(On.RoR2.Projectile.DeathProjectile.orig_Awake orig, DeathProjectile self)
            {
                self.baseDuration = Configs.EquipmentConfigs.fmpPulses.Value * Configs.EquipmentConfigs.fmpInterval.Value;
                orig.Invoke(self);
            }
            /// <summary>
            /// Replaces two constants of 1 in the doll's update with the pulse interval. One
            /// follows the read of fixedAge and the other follows the read of duration. For
            /// example, an interval of 2 makes both comparisons use 2.
            /// </summary>
            public void IL_DeathUpdate(ILContext il)
            {
                var c = new ILCursor(il);

                // MoveType.After leaves the cursor after the matched ldc.r4, so the index is
                // stepped back to make Next that constant.
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdfld<DeathProjectile>("fixedAge"),
                    x => x.MatchLdcR4(1f)
                    ))
                {
                    c.Index -= 1;
                    // The operand of an ldc.r4 instruction must be a float.
                    c.Next.Operand = Configs.EquipmentConfigs.fmpInterval.Value;
                    // The second search starts where the first match ended, so it only finds a
                    // duration read that comes after the fixedAge match.
                    if (c.TryGotoNext(MoveType.After,
                        x => x.MatchLdfld<DeathProjectile>("duration"),
                        x => x.MatchLdcR4(1f)
                        ))
                    {
                        c.Index -= 1;
                        c.Next.Operand = Configs.EquipmentConfigs.fmpInterval.Value;
                    }
                    else
                    {
                        // If a pattern is not found, an error is logged and the method is left
                        // with whatever was already changed. If the first match fails, nothing is
                        // changed.
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
            }
            /// <summary>
            /// Runs on every tick-effect call but does nothing before one full interval has passed.
            /// After that, the original effect plays, and the server gives the curse
            /// damage-over-time to each distinct enemy within 16 m.
            /// </summary>
            public void OnDeathTick(On.RoR2.Projectile.DeathProjectile.orig_SpawnTickEffect orig, DeathProjectile self)
            {
                // Skips the tick entirely, including the original effect, while fixedAge is below
                // the interval.
                if (self.fixedAge < Configs.EquipmentConfigs.fmpInterval.Value) return;
                orig.Invoke(self);
                // The list is borrowed from a shared pool and must be returned at the end. An
                // exception in between would keep it out of the pool.
                List<HurtBox> foes = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                SphereSearch sphereSearch = new SphereSearch();
                sphereSearch.radius = 16f;
                sphereSearch.mask = LayerIndex.entityPrecise.mask;
                sphereSearch.origin = self.transform.position;
                sphereSearch.RefreshCandidates();
                // Takes the enemy teams of the doll's own team, so allies are never cursed.
                TeamMask teams = TeamMask.GetEnemyTeams(self.teamIndex);
                // Keeps one hurtbox per entity, so an enemy with several hurtboxes is cursed once
                // per pulse.
                sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                sphereSearch.OrderCandidatesByDistance();
                sphereSearch.FilterCandidatesByHurtBoxTeam(teams);
                sphereSearch.GetHurtBoxes(foes);
                sphereSearch.ClearCandidates();
                foreach (var hurtbox in foes)
                {
                    if (hurtbox.healthComponent && hurtbox.healthComponent.body)
                    {
                        // The search runs on every peer, but only the server inflicts the
                        // damage-over-time.
                        if (NetworkServer.active)
                        {
                            // The multiplier is damage divided by interval, and the duration is
                            // one interval. For example, damage 3 and interval 1.5 give a
                            // multiplier of 2 for 1.5 seconds. The stack limit of int.MaxValue
                            // places no cap on stacks from one attacker.
                            InflictDotInfo info = new InflictDotInfo()
                            {
                                attackerObject = self.projectileController.owner,
                                damageMultiplier = Configs.EquipmentConfigs.fmpDamage.Value / Configs.EquipmentConfigs.fmpInterval.Value,
                                dotIndex = Modules.Buffs.curseDebuffIndex,
                                maxStacksFromAttacker = int.MaxValue,
                                duration = Configs.EquipmentConfigs.fmpInterval.Value,
                                victimObject = hurtbox.healthComponent.body.gameObject
                            };
                            DotController.InflictDot(ref info);
                        }
                    }
                }
                HG.CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(foes);
            }
            /// <summary>
            /// Sets the coefficient after the original Awake, so it replaces the value Awake
            /// leaves.
            /// </summary>
            public void OnEggAwake(On.RoR2.FireballVehicle.orig_Awake orig, FireballVehicle self)
            {
                orig.Invoke(self);
                self.overlapDamageCoefficient = Configs.EquipmentConfigs.eggImpact.Value;
            }
            /// <summary>
            /// Replaces the fireball's update completely, because the original is never called.
            /// Time and the contact attacks advance only while a passenger is seated. Each contact
            /// hit extends the duration, and the server detonates once age reaches duration.
            /// </summary>
            public void OnEggUpdate(On.RoR2.FireballVehicle.orig_FixedUpdate orig, FireballVehicle self)
            {
                // Without a seat or passenger the method returns before age advances, so the
                // fireball does not time out while empty.
                if (!(bool)self.vehicleSeat) return;
                if (!self.vehicleSeat.currentPassengerInputBank)
                {
                    return;
                }
                self.age += Time.fixedDeltaTime;
                self.overlapFireAge += Time.fixedDeltaTime;
                self.overlapResetAge += Time.fixedDeltaTime;
                if (NetworkServer.active)
                {
                    // The strict comparison means one more frame must pass after the period. For
                    // example, a frequency of 4 fires about every 0.25 seconds.
                    if (self.overlapFireAge > 1f / self.overlapFireFrequency)
                    {
                        if (self.overlapAttack.Fire())
                        {
                            // Each call to Fire that reports a hit adds the configured bonus,
                            // which resets the fireball's timeout as the description states.
                            self.duration += self.overlapVehicleDurationBonusPerHit;
                        }
                        self.overlapFireAge = 0f;
                    }
                    // Clearing the ignored health components lets the same targets be hit again
                    // after each reset period.
                    if (self.overlapResetAge >= 1f / self.overlapResetFrequency)
                    {
                        self.overlapAttack.ResetIgnoredHealthComponents();
                        self.overlapResetAge = 0f;
                    }
                }
                Ray aimRay = self.vehicleSeat.currentPassengerInputBank.GetAimRay();
                float extraRayDistance;
                // Lets the camera rig adjust the passenger's aim ray when that applies. The extra
                // distance is not used here.
                aimRay = CameraRigController.ModifyAimRayIfApplicable(aimRay, self.gameObject, out extraRayDistance);
                Vector3 velocity = self.rigidbody.velocity;
                Vector3 targetVelocity = aimRay.direction * self.targetSpeed;
                // The velocity change per step is capped at acceleration × fixedDeltaTime. For
                // example, an acceleration of 50 and a step of 0.02 allow a change of at most 1
                // unit/s toward aim × targetSpeed.
                Vector3 newVelocity = Vector3.MoveTowards(velocity, targetVelocity, self.acceleration * Time.fixedDeltaTime);
                self.rigidbody.MoveRotation(Quaternion.LookRotation(aimRay.direction));
                // VelocityChange applies the difference as an instant change that ignores mass, so
                // the velocity becomes exactly the capped value.
                self.rigidbody.AddForce(newVelocity - velocity, ForceMode.VelocityChange);
                if (NetworkServer.active)
                {
                    // Compares with the age that was just advanced, and any bonus from hits this
                    // step is already added.
                    if (self.duration <= self.age)
                    {
                        self.DetonateServer();
                    }
                }
            }
        }
    }
}
