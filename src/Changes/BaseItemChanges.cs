/*
 * Sets up the item rebalance by running one initializer per item group, each of which installs its
 * game hooks and replaces item text when the matching setting is on. The common-item initializer
 * works through the items one after another, and every step is guarded by that item's enable
 * setting. A step does some mix of four things: it subscribes On hooks to replace routines,
 * subscribes IL hooks to edit routine bodies, builds MonoMod Hook detours that are kept in
 * Main.hooks, and changes item tags. It then registers new description and pickup strings through
 * LanguageAPI, built from the same configured values, so the tooltips match the changed numbers.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using BepInEx.Logging;
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using HarmonyLib;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using Mono.Cecil.Cil;
using MonoMod.Utils;
using On;
using R2API;
using RoR2;
using RoR2.UI;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using UnityEngine.ResourceManagement.AsyncOperations;
using static On.RoR2.Projectile.ProjectileController;
using static On.RoR2.Items.BaseItemBodyBehavior;
using static On.RoR2.SummonMasterBehavior;
using Logger = BepInEx.Logging.Logger;

namespace GalvoVel.Changes {
    public partial class BaseItemChanges {
        
        /// <summary>
        /// Each group object is created, initialized and then dropped. Its hooks keep working
        /// because the delegates subscribed to game events still reference it.
        /// </summary>
        public void Initialize()
        {
            // The groups run in a fixed order. Each one only adds hooks and text for its own
            // items, so the order matters only where two groups would touch the same routine or
            // language token.
            new CommonItemChanges().Initialize();
            new UncommonItemChanges().Initialize();
            new LegendaryItemChanges().Initialize();
            new BossItemChanges().Initialize();
            new VoidItemChanges().Initialize();
            new HallowedItemChanges().Initialize();
            new LunarItemChanges().Initialize();
            new EquipmentChanges().Initialize();
        }

        public partial class CommonItemChanges {
            
            private Xoroshiro128Plus rng;
            
            /// <summary>
            /// This reads every setting once, when it is called. Changing a setting later does not
            /// add or remove hooks and does not rebuild the text, and calling it twice would
            /// subscribe every hook twice.
            /// </summary>
            public void Initialize() {

                if (CommonConfigs.lanternEnable.Value) {
                    // The On hooks replace the lantern's periodic count update and its Start. The
                    // IL hook edits RecalculateStats so the stats can use the item's values.
                    On.RoR2.AttackSpeedPerNearbyCollider.UpdateValues += OnLanternUpdate;
                    On.RoR2.AttackSpeedPerNearbyCollider.Start += OnLanternStart;
                    IL.RoR2.CharacterBody.RecalculateStats += IL_Lantern;

                    // Each per-stack string is built from its setting and placed straight after
                    // the base value in the text. Percentages are multiplied by 100 first, so 0.05
                    // shows as 5.
                    var attackSpeedText = Utils.GetStackDesc(CommonConfigs.lanternSpeedStack.Value * 100, "%");
                    var hpRegenText = Utils.GetStackDesc(CommonConfigs.lanternRegenStack.Value, " hp/s");
                    // The text shows half of the configured radius, both for the base value and
                    // the per-stack value. A radius setting of 26 reads as 13m.
                    var radiusText = Utils.GetStackDesc(CommonConfigs.lanternRadiusStack.Value / 2, "m");
                    var maxText = Utils.GetStackDesc(CommonConfigs.lanternAllyStack.Value, "");

                    // If regeneration is 0 or less, the text omits regeneration, the Healing tag
                    // is not added, and the game's own pickup line is kept.
                    if (CommonConfigs.lanternRegen.Value > 0) {
                        // WaitForCompletion blocks until the asset has loaded, so the tag list can
                        // be edited before any further setup.
                        var lanternDef = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_DLC2_Items_AttackSpeedPerNearbyAllyOrEnemy.AttackSpeedPerNearbyAllyOrEnemy_asset).WaitForCompletion();
                        // Unity's object check skips the tag change when the load gave no asset.
                        if (lanternDef) {
                            // Tags are copied to a list and written back as a new array, because
                            // an array cannot grow in place. Adding the Healing tag lets the item
                            // count as a healing item wherever the game filters by tag.
                            var tags = lanternDef.tags.ToList();
                            tags.Add(ItemTag.Healing);
                            lanternDef.tags = tags.ToArray();
                        }
                        
                        string desc = $"Increases <style=cIsDamage>attack speed</style> by <style=cIsDamage>{CommonConfigs.lanternSpeed.Value * 100}%</style>{attackSpeedText} and <style=cIsHealing>health regeneration</style> by <style=cIsHealing>{CommonConfigs.lanternRegen.Value} hp/s</style>{hpRegenText} for each enemy and ally within <style=cIsUtility>{CommonConfigs.lanternRadius.Value / 2}m</style>{radiusText}, up to <style=cIsUtility>{CommonConfigs.lanternAlly.Value}</style>{maxText} times.";
                        // The same token is registered in both branches, so only one description
                        // is ever active for the lantern.
                        LanguageAPI.Add("ITEM_ATTACKSPEEDPERNEARBYALLYORENEMY_DESC", desc); 
                    
                        string pickup = $"Increases your attack speed and health regen for every nearby enemy and ally.";
                        LanguageAPI.Add("ITEM_ATTACKSPEEDPERNEARBYALLYORENEMY_PICKUP", pickup);
                    }
                    else {
                        // This is the same description without the regeneration clause. The pickup
                        // token is left unchanged.
                        string desc = $"Increases <style=cIsDamage>attack speed</style> by <style=cIsDamage>{CommonConfigs.lanternSpeed.Value * 100}%</style>{attackSpeedText} for each enemy and ally within <style=cIsUtility>{CommonConfigs.lanternRadius.Value / 2}m</style>{radiusText}, up to <style=cIsUtility>{CommonConfigs.lanternAlly.Value}</style>{maxText} times.";
                        LanguageAPI.Add("ITEM_ATTACKSPEEDPERNEARBYALLYORENEMY_DESC", desc); 
                    }

                }

                // Stun grenade gains the Damage tag, and an IL hook on the server's damage handler
                // adds the damage shown in the text.
                if (CommonConfigs.stunGrenadeEnable.Value) {
                    var stunObj = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_Base_StunChanceOnHit.StunChanceOnHit_asset).WaitForCompletion();
                    if (stunObj) {
                        var tags = stunObj.tags.ToList();
                        tags.Add(ItemTag.Damage);
                        stunObj.tags = tags.ToArray();
                    }
                    
                    // OnTakeDamageServer is a server-side routine, so this hook changes gameplay
                    // only where that server path runs.
                    IL.RoR2.SetStateOnHurt.OnTakeDamageServer += IL_StunDamage;
                    
                    // Only the damage figure comes from settings. The 5% chance, its stacking and
                    // the 2s stun are fixed text and do not follow any setting.
                    string desc = $"<style=cIsUtility>5%</style> <style=cStack>(+5% per stack)</style> chance on hit to deal <style=cIsDamage>{CommonConfigs.stunGrenadeDamage.Value * 100}% damage</style> and <style=cIsUtility>stun</style> enemies for <style=cIsUtility>2s</style>.";
                    LanguageAPI.Add("ITEM_STUNCHANCEONHIT_DESC", desc);

                    string pickup = $"Chance to damage and stun on hit.";
                    LanguageAPI.Add("ITEM_STUNCHANCEONHIT_PICKUP", pickup);
                }

                if (CommonConfigs.bungusEnable.Value) {
                    // This edits the check that decides whether the body counts as standing still.
                    // The timer shown in the text comes from bungusTimer.
                    IL.RoR2.CharacterBody.GetNotMoving += IL_NotMoving;

                    var healDesc = $"After standing still for <style=cIsHealing>{CommonConfigs.bungusTimer.Value}s</style>, create a zone that <style=cIsHealing>heals</style> for <style=cIsHealing>4.5%</style> <style=cStack>(+2.25% per stack)</style> of your <style=cIsHealing>health</style> every second to all allies within <style=cIsHealing>3m</style> <style=cStack>(+1.5m per stack)</style>.";
                    LanguageAPI.Add("ITEM_MUSHROOM_DESC", healDesc);

                    var healPickup = $"Heal all nearby allies while standing still.";
                    LanguageAPI.Add("ITEM_MUSHROOM_PICKUP", healPickup);
                }

                if (CommonConfigs.warbannerEnable.Value) {
                    // Two IL hooks, a Stage start handler and an On hook on the charging state all
                    // work on the banner. Between them they cover teleporter drops, ward setup and
                    // the state reset at each stage.
                    IL.RoR2.CharacterBody.RecalculateStats += IL_Warbanner;
                    IL.RoR2.TeleporterInteraction.ChargingState.OnEnter += IL_WarbannerCharging;
                    On.RoR2.Items.WardOnLevelManager.Init += OnWardInit;
                    // This is a global static event. It has no matching unsubscribe here, so it
                    // stays active for the whole game session.
                    Stage.onStageStartGlobal += OnWarbannerStageStart;
                    On.RoR2.TeleporterInteraction.ChargingState.OnEnter += OnWarbannerCharging;

                    var maxText = Utils.GetStackDesc(CommonConfigs.warbannerMaxStack.Value, "");
                    var statsText = Utils.GetStackDesc(CommonConfigs.warbannerStatsStack.Value * 100, "%");

                    // The plural depends only on the base maximum and ignores the per-stack value.
                    // A maximum of 1 gives "banner", and 3 gives "banners".
                    var desc = $"Upon starting the <style=cIsUtility>Teleporter event</style> or <style=cIsDamage>killing an elite enemy</style>, drop a banner that strengthens all allies within <style=cIsUtility>{CommonConfigs.warbannerRadius.Value}m</style>. Increases <style=cIsDamage>damage</style>, <style=cIsUtility>movement speed</style>, and <style=cIsDamage>attack speed</style> by <style=cIsDamage>{CommonConfigs.warbannerStats.Value * 100}%</style>{statsText} each. You can only have <style=cIsUtility>{CommonConfigs.warbannerMax.Value}</style>{maxText} banner{(CommonConfigs.warbannerMax.Value > 1 ? "s" : "")} placed at a time.";
                    LanguageAPI.Add("ITEM_WARDONLEVEL_DESC", desc);

                    var pickup = "Drop a banner upon starting the teleporter event or killing an elite, strengthening all allies.";
                    LanguageAPI.Add("ITEM_WARDONLEVEL_PICKUP", pickup);
                }

                if (CommonConfigs.antlersEnable.Value) {
                    // AccessTools finds the method by name through reflection, which also finds
                    // non-public methods. A renamed method would make this return null before the
                    // Hook is built.
                    var antlersUpdate = AccessTools.Method(typeof(ElusiveAntlersBehavior), "FixedUpdate");
                    // The Hook detour takes effect when it is constructed. Keeping it in
                    // Main.hooks keeps a reference to it, and the original FixedUpdate runs only
                    // if OnAntlersUpdate calls orig.
                    Main.hooks.Add(new Hook(antlersUpdate, new Action<Action<ElusiveAntlersBehavior>, ElusiveAntlersBehavior>(OnAntlersUpdate)));
                    
                    var antlersPickup = AccessTools.Method(typeof(ElusiveAntlersPickup), "OnTriggerStay");
                    // Pickup collision is detoured in the same way, with the collider passed
                    // through to OnAntlersPickup.
                    Main.hooks.Add(new Hook(antlersPickup, new Action<Action<ElusiveAntlersPickup, Collider>, ElusiveAntlersPickup, Collider>(OnAntlersPickup)));
                    
                    IL.RoR2.CharacterBody.RecalculateStats += IL_AntlersRecalcStats;
                    
                    // Multiplying by -100 flips the sign, so a stack setting of -0.1 reads as 10
                    // and 0.1 reads as -10.
                    var intervalText = Utils.GetStackDesc(CommonConfigs.antlersIntervalStack.Value * -100, "%");
                    var durationText = Utils.GetStackDesc(CommonConfigs.antlersDurationStack.Value, "s");

                    // The decay wording picks "second" when the rate is exactly 1 and otherwise
                    // shows the number with an s, so 2 gives "every 2s". The cap of 3 per stack is
                    // fixed text.
                    var desc = $"Once every <style=cIsUtility>{CommonConfigs.antlersInterval.Value}s</style>{intervalText}, an orb of energy spawns near you that grants <style=cIsUtility>+{CommonConfigs.antlersSpeed.Value * 100}% movement speed</style>, up to a maximum of <style=cIsUtility>3</style> <style=cStack>(+3 per stack)</style> times. After <style=cIsUtility>{CommonConfigs.antlersDuration.Value}s</style>{durationText} of not collecting an orb, you lose 1 stack of the buff every {(CommonConfigs.antlersDecayRate.Value == 1 ? "second" : $"{CommonConfigs.antlersDecayRate.Value}s")}. The time before stacks start decaying is reduced by <style=cIsUtility>{CommonConfigs.antlersDurationReduction.Value * 100}%</style> for each stack of the buff you have.";
                    LanguageAPI.Add("ITEM_SPEEDBOOSTPICKUP_DESC", desc);
                }
                
                // No hook is installed here, so only the description changes. The boss figure is
                // fixed at 20%, while the elite figure comes from settings.
                if (CommonConfigs.apRoundsEnable.Value) {
                    
                    var desc = $"Deal <style=cIsDamage>20%</style> <style=cStack>(+20% per stack)</style> more damage to bosses, and <style=cIsDamage>{CommonConfigs.apRoundsEliteDamage.Value*100}%</style> <style=cStack>(+{CommonConfigs.apRoundsEliteDamage.Value*100}% per stack)</style> more damage to elites.";
                    LanguageAPI.Add("ITEM_BOSSDAMAGEBONUS_DESC", desc);

                    var pickup = $"Deal extra damage to bosses and elites.";
                    LanguageAPI.Add("ITEM_BOSSDAMAGEBONUS_PICKUP", pickup);
                }

                if (CommonConfigs.chronicEnable.Value) {
                    // An IL hook changes how multi-kill time is added, and two detours replace the
                    // damage calculation and the display updater. All three have to agree on
                    // duration and damage, so they are enabled together.
                    IL.RoR2.CharacterBody.AddIncreasedDamageMultiKillTime += IL_MultikillTimer;
                    
                    var multikillStatsMethod = AccessTools.Method(typeof(CharacterBody), "GetIncreasedDamageFromMultiKillBuffsForCharacter");
                    // The Func signature has to match the target's parameters in order: the body,
                    // two ints and a float result. Otherwise the Hook constructor fails.
                    Main.hooks.Add(new Hook(multikillStatsMethod, new Func<Func<CharacterBody, int, int, float>, CharacterBody, int, int, float>(OnMultikillStats)));
                    
                    var multikillUpdateMethod = AccessTools.Method(typeof(IncreaseDamageOnMultiKillItemDisplayUpdater), "Update");
                    Main.hooks.Add(new Hook(multikillUpdateMethod, new Action<Action<IncreaseDamageOnMultiKillItemDisplayUpdater>, IncreaseDamageOnMultiKillItemDisplayUpdater>(OnMultikillUpdate)));
                    
                    var stackText = Utils.GetStackDesc(CommonConfigs.multikillDamageStack.Value * 100, "%");
                    // The cap of 10 plus 5 per stack is fixed text. Duration and damage per kill
                    // come from settings.
                    var desc = $"Killing an enemy increases your damage by <style=cIsDamage>{CommonConfigs.multikillDamage.Value * 100}%</style>{stackText} for <style=cIsUtility>{CommonConfigs.multikillDuration.Value}s</style>, up to <style=cIsUtility>10</style> <style=cStack>(+5 per stack)</style> times. Dealing damage refreshes the timer.";
                    LanguageAPI.Add("ITEM_INCREASEDAMAGEONMULTIKILL_DESC", desc);
                }

                if (CommonConfigs.meatEnable.Value) {
                    // Meat gains the OnKillEffect tag so it is treated as a kill-triggered item.
                    // The tag lists are edited the same way as for the lantern.
                    var meatObj = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_Base_FlatHealth.FlatHealth_asset).WaitForCompletion();
                    if (meatObj) {
                        var tags = meatObj.tags.ToList();
                        tags.Add(ItemTag.OnKillEffect);
                        meatObj.tags = tags.ToArray();
                    }

                    IL.RoR2.CharacterBody.UpdateAllTemporaryVisualEffects += IL_MeatEffect;
                    // The regeneration buff is granted from this global death event, and the IL
                    // hook on temporary visual effects shows its visual.
                    GlobalEventManager.onCharacterDeathGlobal += OnMeatDeath;
                    
                    var durationText = Utils.GetStackDesc(CommonConfigs.meatDurationStack.Value, "s");
                    // The shown cap is regeneration per kill times the maximum count. A regen of
                    // 0.5 and a max of 10 reads as 5 hp/s, and the per-stack value is worked out
                    // the same way from meatMaxStack.
                    var maxRegen = CommonConfigs.meatRegen.Value * CommonConfigs.meatMax.Value;
                    var maxRegenStack = CommonConfigs.meatRegen.Value * CommonConfigs.meatMaxStack.Value;
                    var regenText = Utils.GetStackDesc(maxRegenStack, " hp/s");
                    
                    var desc = $"Increases <style=cIsHealing>max health</style> by <style=cIsHealing>{CommonConfigs.meatHealth.Value}</style> <style=cStack>(+{CommonConfigs.meatHealth.Value} per stack)</style>. Increases <style=cIsHealing>health regeneration</style> by <style=cIsHealing>{CommonConfigs.meatRegen.Value} hp/s</style> for <style=cIsUtility>{CommonConfigs.meatDuration.Value}s</style>{durationText} after killing an enemy, up to a maximum of <style=cIsHealing>{maxRegen} hp/s</style>{regenText}.";
                    LanguageAPI.Add("ITEM_FLATHEALTH_DESC", desc);

                    var pickup = $"Gain {CommonConfigs.meatHealth.Value} max health. Gain health regeneration on kill.";
                    LanguageAPI.Add("ITEM_FLATHEALTH_PICKUP", pickup);
                }

                if (CommonConfigs.warpedEchoEnable.Value) {
                    // Two On hooks replace delayed-damage ticking and its second half, an IL hook
                    // edits the damage pipeline, and a fourth hook changes the health bar values
                    // so the bar reflects the changed delayed damage.
                    On.RoR2.CharacterBody.UpdateDelayedDamage += OnUpdateDelayedDamage;
                    On.RoR2.CharacterBody.SecondHalfOfDelayedDamage += OnSecondHalfOfDelayedDamage;
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_WarpedEchoProcess;
                    On.RoR2.HealthComponent.GetHealthBarValues += OnGetWarpedEchoValues;

                    // The per-stack value is shown as a percentage of the base duration. A stack
                    // value of 1 with a duration of 4 gives 25. A base duration of 0 would make
                    // this division produce infinity or NaN.
                    var refreshFactor = (CommonConfigs.warpedEchoDurationStack.Value / CommonConfigs.warpedEchoDuration.Value) * 100;
                    var refreshText = Utils.GetStackDesc(refreshFactor, "%");
                    // The 50% delayed share is fixed text, while the duration, cap and per-hit
                    // stat bonus come from settings.
                    var desc = $"When hit, <style=cIsHealth>50%</style> of the damage you take is delayed for <style=cIsUtility>{CommonConfigs.warpedEchoDuration.Value}s</style>{refreshText}, up to a maximum of <style=cIsHealing>{CommonConfigs.warpedEchoCap.Value}</style> <style=cStack>(+{CommonConfigs.warpedEchoCap.Value} per stack)</style> hit(s) at a time. For each hit being delayed, gain <style=cIsUtility>+{CommonConfigs.warpedEchoStats.Value * 100}%</style> <style=cIsUtility>movement speed</style>, <style=cIsDamage>attack speed</style>, and <style=cIsHealing>cooldown speed</style>.";
                    LanguageAPI.Add("ITEM_DELAYEDDAMAGE_DESC", desc);
                    
                    var pickup = $"Delay half of incoming damage. While damage is being delayed, increase attack speed, move speed, and cooldown speed.";
                    LanguageAPI.Add("ITEM_DELAYEDDAMAGE_PICKUP", pickup);
                }

                if (CommonConfigs.gasolineEnable.Value) {
                    // Only the on-kill explosion's damage is edited. The 12m radius and the ignite
                    // figures are fixed text.
                    IL.RoR2.GlobalEventManager.ProcIgniteOnKill += IL_ProcGasoline;

                    string desc = $"Killing an enemy deals <style=cIsDamage>{CommonConfigs.gasolineDamage.Value * 100}%</style> base damage to all enemies within <style=cIsDamage>12m</style> <style=cStack>(+4m per stack)</style>, and <style=cIsDamage>ignites</style> them for <style=cIsDamage>150%</style> <style=cStack>(+75% per stack)</style> base damage over time.";
                    LanguageAPI.Add("ITEM_IGNITEONKILL_DESC", desc);
                }

                if (CommonConfigs.ecliteEnable.Value) {
                    // The heal happens inside the skill cooldown routine. The text describes it as
                    // a percentage of maximum health for each second of the skill's base cooldown.
                    IL.RoR2.CharacterBody.OnSkillCooldown += IL_EcliteCooldown;

                    // Heal and per-stack heal are both fractions, shown times 100, so 0.01 reads
                    // as 1%.
                    string desc = $"Whenever a skill comes off cooldown, <style=cIsHealing>heal {CommonConfigs.ecliteHeal.Value * 100}% <style=cStack>(+{CommonConfigs.ecliteHealStack.Value * 100}% per stack)</style></style> of your maximum health per second of the skill's base cooldown.";
                    LanguageAPI.Add("ITEM_BARRIERONCOOLDOWN_DESC", desc);
                    
                    string pickup = $"Heal a small portion of your health when a skill comes off cooldown.";
                    LanguageAPI.Add("ITEM_BARRIERONCOOLDOWN_PICKUP", pickup);
                }

                if (CommonConfigs.penniesEnable.Value) {
                    // The gold and barrier grant happens in the damage pipeline. The text adds
                    // that the gold amount scales over time.
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_PenniesDamage;
                    
                    var goldText = Utils.GetStackDesc(CommonConfigs.penniesGoldStack.Value, "");
                    var barrierText = Utils.GetStackDesc(CommonConfigs.penniesBarrierPercentStack.Value * 100, "%");
                    // The cooldown per-stack value is multiplied by -100, like the antlers
                    // interval, so its sign is flipped in the text.
                    var cdText = Utils.GetStackDesc(CommonConfigs.penniesCooldownStack.Value * -100, "%");
                    
                    var desc = $"Taking damage grants <style=cIsDamage>{CommonConfigs.penniesGold.Value}{goldText} gold</style> and <style=cIsHealing>{CommonConfigs.penniesBarrierPercent.Value * 100}%{barrierText} barrier</style>, recharging after <style=cIsUtility>{CommonConfigs.penniesCooldown.Value} seconds</style>{cdText}. <style=cIsDamage>Gold amount scales over time.</style>";
                    LanguageAPI.Add("ITEM_GOLDONHURT_DESC", desc);
                    
                    var pickup = $"Gain gold and barrier when taking damage.";
                    LanguageAPI.Add("ITEM_GOLDONHURT_PICKUP", pickup);

                }
                
                // No hook is installed here, so only the description changes. The barrier figures
                // are fixed and the decay-prevention duration comes from settings.
                if (CommonConfigs.topazEnable.Value) {
                    var durationText = Utils.GetStackDesc(CommonConfigs.topazDurationStack.Value, "s");
                    var desc = $"Killing an enemy grants a <style=cIsHealing>temporary barrier</style> for <style=cIsHealing>15 health <style=cStack>(+15 per stack)</style></style>, and prevents barrier decay for <style=cIsUtility>{CommonConfigs.topazDuration.Value}s</style>{durationText}.";
                    LanguageAPI.Add("ITEM_BARRIERONKILL_DESC",desc);
                }

                if (CommonConfigs.toothEnable.Value) {

                    // healPack is read here, so it must already hold the heal pickup object before
                    // this runs.
                    GravitatePickup healComp = healPack.GetComponentInChildren<GravitatePickup>();
                    SphereCollider healSphere = healComp.gameObject.GetComponent<SphereCollider>();
                    // The value is added to the collider's current radius, so each run adds to the
                    // radius again.
                    healSphere.radius += CommonConfigs.toothRangeIncrease.Value;
                    // Heal sharing is optional and is hooked only when its own setting is on,
                    // while the range change always happens.
                    if (CommonConfigs.toothHealShare.Value) On.RoR2.HealthPickup.OnTriggerStay += OnHealthPickupTrigger;
                }

                if (CommonConfigs.psgEnable.Value) {
                    // This is one of several IL hooks added to RecalculateStats, and each one runs
                    // as a separate manipulator on the same method.
                    IL.RoR2.CharacterBody.RecalculateStats += IL_PSGRecalcStats;
                    
                    string desc = $"Gain a <style=cIsHealing>shield</style> equal to <style=cIsHealing>{CommonConfigs.psgShield.Value * 100}%</style> <style=cStack>(+{CommonConfigs.psgShield.Value * 100}% per stack)</style> of your maximum health. Recharges outside of danger.";
                    LanguageAPI.Add("ITEM_PERSONALSHIELD_DESC", desc);
                }

                if (CommonConfigs.slugEnable.Value) {
                    IL.RoR2.CharacterBody.RecalculateStats += IL_SlugRecalcStats;
                    
                    // The regeneration value is shown as a flat hp/s, both for the base amount and
                    // for each stack.
                    string desc = $"Increases <style=cIsHealing>base health regeneration</style> by <style=cIsHealing>+{CommonConfigs.slugRegen.Value} hp/s</style> <style=cStack>(+{CommonConfigs.slugRegen.Value} hp/s per stack)</style> while outside of danger.";
                    LanguageAPI.Add("ITEM_HEALWHILESAFE_DESC", desc);
                }

                if (CommonConfigs.stickyEnable.Value) {
                    // stickyPrefab must already be assigned. The change writes to the prefab's
                    // component, so every bomb spawned from it afterwards uses the new proc
                    // coefficient.
                    var sticky = stickyPrefab.GetComponent<RoR2.Projectile.ProjectileController>();
                    sticky.procCoefficient = CommonConfigs.stickyProc.Value;

                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_StickyProcess;
                    // The 5% chance and its stacking are fixed text, and the detonation damage
                    // comes from settings.
                    string desc = $"<style=cIsDamage>5%</style> <style=cStack>(+5% per stack)</style> chance on hit to attach a <style=cIsDamage>delayed bomb</style> to an enemy, detonating for <style=cIsDamage>{CommonConfigs.stickyDamage.Value * 100}%</style> TOTAL damage.";
                    LanguageAPI.Add("ITEM_STICKYBOMB_DESC", desc);
                }

                if (CommonConfigs.crowbarEnable.Value) {
                    // Bonus damage and its cooldown for each enemy are applied in the damage
                    // pipeline. The cooldown per-stack value is shown with its sign flipped, as
                    // for the pennies.
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_CrowbarDamage;

                    var damageText = Utils.GetStackDesc(CommonConfigs.crowbarDamageStack.Value * 100, "%");
                    var cdText = Utils.GetStackDesc(CommonConfigs.crowbarCooldownStack.Value * -100, "%");
                    
                    string desc = $"Your <style=cIsDamage>first strike</style> on an enemy deals an additional <style=cIsDamage>{CommonConfigs.crowbarDamage.Value * 100}%</style>{damageText} TOTAL damage. Can be repeated again on the same enemy after <style=cIsUtility>{CommonConfigs.crowbarCooldown.Value}s</style>{cdText}.";
                    LanguageAPI.Add("ITEM_CROWBAR_DESC", desc);
                }

                if (CommonConfigs.fireworkEnable.Value) {
                    var fireMissileMethod = AccessTools.Method(typeof(FireworkLauncher), "FireMissile");
                    // FireMissile is detoured so the settings are written onto the launcher before
                    // each missile fires.
                    Main.hooks.Add(new Hook(fireMissileMethod, new Action<Action<FireworkLauncher>, FireworkLauncher>(OnFireworkLauncherFire)));

                    // The firework count and ignite figures are fixed text, and only the base
                    // damage comes from settings.
                    string desc = $"Activating an interactable <style=cIsDamage>launches 8 <style=cStack>(+4 per stack)</style> fireworks</style> that deal <style=cIsDamage>{CommonConfigs.fireworkDamage.Value * 100}%</style> base damage and <style=cIsDamage>ignite</style> on hit for <style=cIsDamage>50%</style> TOTAL damage.";
                    LanguageAPI.Add("ITEM_FIREWORK_DESC", desc);
                }

                if (CommonConfigs.elixirEnable.Value) {
                    var healingObj = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_DLC1_HealingPotion.HealingPotion_asset).WaitForCompletion();
                    if (healingObj) {
                        var tags = healingObj.tags.ToList();
                        // The AI blacklist tag is removed only when a pickup effect or a refill is
                        // on. The array is written back either way.
                        if (CommonConfigs.elixirPickup.Value || CommonConfigs.elixirRefill.Value) tags.Remove(ItemTag.AIBlacklist);
                        healingObj.tags = tags.ToArray();
                    }
                    
                    // This detour on AttemptGrant carries out the pickup heal and the refill
                    // described below.
                    On.RoR2.ItemDef.AttemptGrant += OnAttemptGrantElixir;

                    // Each clause is empty when its setting is off. The whole "On pickup" sentence
                    // appears only if at least one clause is present, and " and" only when both
                    // are.
                    var pickupText = CommonConfigs.elixirPickup.Value ?
                        $" <style=cIsHealing>heals {CommonConfigs.elixirHeal.Value * 100}% of your health</style>" : "";
                    var andText = CommonConfigs.elixirPickup.Value && CommonConfigs.elixirRefill.Value ? " and" : "";
                    var refillText = CommonConfigs.elixirRefill.Value ?
                        (" refills an empty bottle") : "";
                    var topText = CommonConfigs.elixirPickup.Value || CommonConfigs.elixirRefill.Value ? $"On pickup, immediately{pickupText}{andText}{refillText}. " : "";
                    var inCombatText = CommonConfigs.elixirCombat.Value ? " in combat" : "";
                    
                    // The total heal is the instant heal plus regeneration over the duration. A
                    // heal of 0.25, a regen of 0.05 and a duration of 10 give 75%.
                    var totalHealPercent = (CommonConfigs.elixirHeal.Value + CommonConfigs.elixirRegen.Value * CommonConfigs.elixirDuration.Value) * 100;
                    var desc = $"{topText}While below <style=cIsHealth>25% health</style>{inCombatText}, this item is consumed to <style=cIsHealing>heal {totalHealPercent}% of your health</style> over the course of <style=cIsHealing>{CommonConfigs.elixirDuration.Value}s</style>.";
                    LanguageAPI.Add("ITEM_HEALINGPOTION_DESC", desc);
                    
                    // When the pickup setting is off, the game's own pickup line is kept.
                    if (CommonConfigs.elixirPickup.Value) {
                        string pickup = $"Instantly heal on pickup. Heals again at low health, consuming the elixir.";
                        LanguageAPI.Add("ITEM_HEALINGPOTION_PICKUP", pickup);
                    }
                }

                if (CommonConfigs.watchEnable.Value) {
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_WatchDamage;
                    
                    // The damage and its per-stack value both come from watchDamage, and the break
                    // delay shown in the text comes from watchDuration.
                    var desc = $"Increase damage by <style=cIsDamage>{CommonConfigs.watchDamage.Value * 100}%</style> <style=cStack>(+{CommonConfigs.watchDamage.Value * 100}% per stack)</style>. Remaining below <style=cIsHealth>25% health</style> for over {CommonConfigs.watchDuration.Value} seconds <style=cIsUtility>breaks</style> this item.";
                    LanguageAPI.Add("ITEM_FRAGILEDAMAGEBONUS_DESC", desc);
                }
            }

            /// <summary>
            /// Because the settings are written before orig, the missile that orig launches uses
            /// them.
            /// </summary>
            private void OnFireworkLauncherFire(Action<FireworkLauncher> orig, FireworkLauncher self) {
                self.damageCoefficient = CommonConfigs.fireworkDamage.Value;
                // This writes to the shared projectile prefab, so every launcher that uses this
                // prefab fires ignite-on-hit missiles from now on.
                self.projectilePrefab.GetComponent<RoR2.Projectile.ProjectileDamage>().damageType = DamageType.IgniteOnHit;
                orig(self);
            }

        }
    }
}
