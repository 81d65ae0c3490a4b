/*
 * Sets up, once at mod start-up, the rework of each uncommon item whose enable setting is on, and
 * leaves items whose setting is off untouched. For each enabled item it attaches MonoMod IL and On
 * hooks to the game methods behind that item, and overrides the item's description and pickup
 * tokens with text built from the current config values. Several items hook the same game method
 * (TakeDamageProcess, ProcessHitEnemy, OnCharacterDeath, RecalculateStats), so their IL
 * manipulators edit one shared body in the order they are attached here. A few items also have the
 * tag arrays of their loaded item definitions edited in place. One detour is built by hand and
 * kept in the shared Main.hooks list.
 */
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using HG;
using R2API;
using RoR2;
using RoR2.Items;
using RoR2.Projectile;
using RoR2BepInExPack;
using System;
using System.Collections.Generic;
using System.Linq;
using MonoMod.RuntimeDetour;
using HarmonyLib;
using UnityEngine;
using UnityEngine.Networking;
using RoR2.ExpansionManagement;
using UnityEngine.AddressableAssets;
using RoR2.CharacterAI;
using Path = System.IO.Path;
using System.IO;
using RoR2.Achievements;
using EntityStates.CaptainSupplyDrop;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class UncommonItemChanges
        {
            /// <summary>
            /// Reads each enable setting once, so toggling a setting afterwards has no effect until
            /// this runs again. The config values are baked into the language strings at this
            /// moment, so later changes to them do not reach the displayed text. Every hook is
            /// attached with +=, so a second call would attach each handler twice.
            /// </summary>
            public void Initialize()
            {
                if (UncommonConfigs.ignitionEnable.Value)
                {
                    // The IL manipulator rewrites the body of the game's burn-upgrade check when
                    // it is attached; the rewrite itself is in IL_StrengthenBurn.
                    IL.RoR2.StrengthenBurnUtils.CheckDotForUpgrade += IL_StrengthenBurn;
                    // The cooldown stack setting is a fraction, negated and shown as a percentage,
                    // so a setting of 0.1 is passed as -10 with a "%" unit.
                    string renewalStack = Modules.Utils.GetStackDesc(-UncommonConfigs.ignitionCooldownStack.Value * 100, "%");
                    // The burn damage and burn bonus settings are fractions shown as percentages:
                    // a burn damage of 0.5 is printed as "50% base damage". The per-stack bonus
                    // repeats the base bonus, so 0.2 reads as "20% (+20% per stack)". The hit
                    // count and cooldown are printed as they are stored.
                    string strengthenDescription = $"Rapidly scoring <style=cIsDamage>{UncommonConfigs.ignitionHits.Value}</style> hits with your skills <style=cIsDamage>ignites</style> enemies for <style=cIsDamage>{UncommonConfigs.ignitionBurnDamage.Value * 100}% base damage</style>, once every <style=cIsUtility>{UncommonConfigs.ignitionCooldownTime.Value}s</style>{renewalStack}. Ignite effects deal <style=cIsDamage>{UncommonConfigs.ignitionBurnBonus.Value * 100}%</style> <style=cStack>(+{UncommonConfigs.ignitionBurnBonus.Value * 100}% per stack)</style> more damage over time.";
                    // Registering the token through LanguageAPI overrides the text the game shows
                    // for its own ITEM_STRENGTHENBURN_DESC key.
                    LanguageAPI.Add("ITEM_STRENGTHENBURN_DESC", strengthenDescription);
                    string strengthenPickup = $"Rapidly hit enemies to ignite them. Your ignite effects deal {UncommonConfigs.ignitionBurnBonus.Value * 100}% more damage.";
                    LanguageAPI.Add("ITEM_STRENGTHENBURN_PICKUP", strengthenPickup);
                }

                if (UncommonConfigs.scytheEnable.Value)
                {
                    // Critical-strike healing is reworked through an IL edit of the global crit
                    // handler, so it applies to every crit the handler processes.
                    IL.RoR2.GlobalEventManager.OnCrit += IL_OnCritHeal;

                    // Only the heal, the heal per stack and the cooldown come from config. The
                    // "+5% crit chance" in this text is fixed.
                    string healDescription = $"Gain <style=cIsDamage>+5% crit chance</style>. <style=cIsDamage>Critical strikes</style> <style=cIsHealing>heal</style> you for <style=cIsHealing>{UncommonConfigs.scytheHeal.Value}</style> <style=cStack>(+{UncommonConfigs.scytheHealStack.Value} per stack)</style> <style=cIsHealing>health</style>, with a <style=cIsUtility>{UncommonConfigs.scytheCooldownTime.Value}s</style> cooldown between uses.";
                    LanguageAPI.Add("ITEM_HEALONCRIT_DESC", healDescription);
                }

                // Infusion gets no hook in this method; only its description and pickup tokens are
                // replaced.
                if (UncommonConfigs.infusionEnable.Value)
                {
                    // The per-kill speed is printed as stored, but the cap is printed times 100. A
                    // setting of 0.5 therefore reads "0.5%" per kill and "50%" maximum, so the cap
                    // equals 100 kills' worth, matching the fixed 100-health cap.
                    string infusionDescription = $"Killing an enemy permanently increases your <style=cIsHealing>health</style> by <style=cIsHealing>1</style> <style=cStack>(+1 per stack)</style> and <style=cIsUtility>movement speed</style> by <style=cIsUtility>{UncommonConfigs.infusionSpeed.Value}%</style> <style=cStack>(+{UncommonConfigs.infusionSpeed.Value}% per stack)</style>, up to a <style=cIsHealing>maximum</style> of <style=cIsHealing>100 <style=cStack>(+100 per stack)</style> health</style> and <style=cIsUtility>{UncommonConfigs.infusionSpeed.Value * 100}% <style=cStack>(+{UncommonConfigs.infusionSpeed.Value * 100}% per stack)</style> movement speed</style>.";
                    LanguageAPI.Add("ITEM_INFUSION_DESC", infusionDescription);

                    string infusionPickup = $"Killing an enemy permanently increases your maximum health and movement speed.";
                    LanguageAPI.Add("ITEM_INFUSION_PICKUP", infusionPickup);
                }

                if (UncommonConfigs.faradayEnable.Value)
                {
                    // Runs before the Faraday hooks are attached, so whatever it sets up is in
                    // place before any hooked charge or radius code runs.
                    UpdateFaradayStats();

                    // UpdateCharge gets both an IL edit and an On wrapper. The On handler's orig
                    // call runs the IL-edited body, so both changes apply on each call.
                    IL.RoR2.Items.JumpDamageStrikeBodyBehavior.UpdateCharge += IL_FaradayCharge;
                    On.RoR2.Items.JumpDamageStrikeBodyBehavior.UpdateCharge += OnFaradayCharge;
                    IL.RoR2.Items.JumpDamageStrikeBodyBehavior.DischargeEffects += IL_FaradayDischarge;
                    // RecalculateStats is also IL-edited by the harpoon and compulsion blocks.
                    // Each manipulator sees the edits of those attached before it.
                    IL.RoR2.CharacterBody.RecalculateStats += IL_FaradayRecalcStats;
                    On.RoR2.Items.JumpDamageStrikeBodyBehavior.GetRadius += OnFaradayGetRadius;
                    // The charge and discharge stack values are fractions shown times 100 with
                    // "%", while the radius stack below is shown as stored in metres.
                    string speedStack = Modules.Utils.GetStackDesc(UncommonConfigs.faradayChargeStack.Value * 100, "%");
                    string dischargeStack = Modules.Utils.GetStackDesc(UncommonConfigs.faradayDamageStack.Value * 100, "%");
                    string radiusStack = Modules.Utils.GetStackDesc(UncommonConfigs.faradayRadiusStack.Value, "m");
                    // The distance per step is 4 divided by the charge setting, so a setting of 2
                    // shows "2m". The 25% jump threshold in the text is fixed, not configured.
                    string chargeDescription = $"For every <style=cIsUtility>{4/UncommonConfigs.faradayCharge.Value}m</style> traveled, gain <style=cIsUtility>+{UncommonConfigs.faradaySpeedJumpCap.Value}%</style>{speedStack} <style=cIsUtility>movement speed</style> and <style=cIsUtility>jump height</style>, up to a maximum of <style=cIsUtility>{UncommonConfigs.faradaySpeedJumpCap.Value * 100}%</style>. Jumping at <style=cIsUtility>25%</style> charge or higher creates an <style=cIsDamage>explosive discharge</style> for up to <style=cIsDamage>{UncommonConfigs.faradayDamage.Value * 100}%{dischargeStack} damage</style> in up to a <style=cIsUtility>{UncommonConfigs.faradayRadius.Value}m</style>{radiusStack} radius, based on the amount of charge consumed.";
                    LanguageAPI.Add("ITEM_JUMPDAMAGESTRIKE_DESC", chargeDescription);
                }

                if (UncommonConfigs.transmitterEnable.Value)
                {
                    // remove the old transmitter behavior
                    On.RoR2.TeleportOnLowHealthBehavior.Start += RemoveOldTransmitterBehaviour1;
                    // Start, TryAdd, Update, TryProc and OnDisable are each intercepted so the
                    // game's own transmitter logic no longer drives the item. The new pulse comes
                    // from the two HealthComponent IL edits below.
                    On.RoR2.TeleportOnLowHealthBehavior.TryAdd += RemoveOldTransmitterBehaviour2;
                    On.RoR2.TeleportOnLowHealthBehavior.Update += RemoveOldTransmitterBehaviour3;
                    // TryProc is looked up by name and by its exact parameter list. If that
                    // signature does not match, AccessTools returns null and the Hook below cannot
                    // be built.
                    var TryProc = HarmonyLib.AccessTools.Method(typeof(TeleportOnLowHealthBehavior), "TryProc", new Type[]
                    {
                        typeof(HealthComponent),
                        typeof(int),
                        typeof(bool)
                    });
                    // The delegate's first parameter is the original method, taking the same three
                    // arguments and returning bool, with no instance parameter before them. The
                    // resulting Hook is stored in Main.hooks so it stays referenced after this
                    // method returns.
                    Main.hooks.Add(new Hook(TryProc, new System.Func<Func<HealthComponent, int, bool, bool>, HealthComponent, int, bool, bool>(RemoveOldTransmitterBehaviour4)));
                    // OnDisable is hooked along with the other old-behaviour entry points, so the
                    // game's teardown for the item is intercepted as well.
                    On.RoR2.TeleportOnLowHealthBehavior.OnDisable += RemoveOldTransmitterBehaviour5;
                    // TakeDamageProcess is also IL-edited by the death mark and fin blocks. The
                    // manipulators are applied in attach order, each on the body left by the ones
                    // before it.
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_TransmitterProcess;
                    IL.RoR2.HealthComponent.DoWarp += IL_TransmitterWarp;

                    // The extra sentence is only added when the per-enemy barrier is above zero.
                    // At 0 the text says nothing about it, and 0.05 adds "5% barrier" per enemy
                    // hit.
                    string pulse = "";
                    if (UncommonConfigs.transmitterPulseBarrier.Value > 0)
                    {
                        pulse = $" Gain an additional <style=cIsHealing>{UncommonConfigs.transmitterPulseBarrier.Value * 100}% barrier</style> for each enemy hit by the pulse.";
                    }
                    // The 25% health threshold and the one-use-per-stack count are fixed text. The
                    // pulse radius, barrier and cooldown come from config, with the barrier
                    // fraction shown times 100.
                    string transmitterDescription = $"Upon dropping below <style=cIsHealth>25% health</style>, release a pulse within <style=cIsUtility>{UncommonConfigs.transmitterPulseRadius.Value}m</style> that grants you <style=cIsHealing>{UncommonConfigs.transmitterBarrier.Value * 100}% barrier</style> and <style=cIsUtility>teleports enemies away</style>.{pulse} Can be used <style=cIsUtility>1 <style=cStack>(+1 per stack)</style> times</style> every <style=cIsUtility>{UncommonConfigs.transmitterCooldown.Value}s</style>.";
                    LanguageAPI.Add("ITEM_TELEPORTONLOWHEALTH_DESC", transmitterDescription);
                    string transmitterPickup = $"On low health, release a pulse that teleports enemies and grants you a barrier. ";
                    LanguageAPI.Add("ITEM_TELEPORTONLOWHEALTH_PICKUP", transmitterPickup);
                    // Overrides the pickup text of the consumed form, using the same cooldown
                    // value as the main description.
                    string transmitterConsumed = $"After {UncommonConfigs.transmitterCooldown.Value}s, transforms into an Unstable Transmitter.";
                    LanguageAPI.Add("ITEM_TELEPORTONLOWHEALTHCONSUMED_PICKUP", transmitterConsumed);
                }

                if (UncommonConfigs.bandolierEnable.Value)
                {
                    // OnCharacterDeath is also IL-edited by the tome and harpoon blocks, so all
                    // three manipulators work on the same death handler.
                    IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_BandolierDeath;
                    // An On hook on the ammo pack's trigger handler, which takes over what happens
                    // when a body stays inside the pack's trigger.
                    On.RoR2.AmmoPickup.OnTriggerStay += OnAmmoTrigger;

                    string addSpeed = "";
                    // The attack-speed sentence only appears when the setting is above zero. A
                    // value of 0.1 shows "+10% attack speed" per stack of spare ammunition.
                    if (UncommonConfigs.bandolierSpeed.Value > 0)
                    {
                        addSpeed = $" Additionally, gain <style=cIsDamage>+{UncommonConfigs.bandolierSpeed.Value * 100}% attack speed</style> per stack of <style=cIsUtility>spare ammunition</style>.";
                    }
                    // The chance is printed as stored in percent, while the stock count is printed
                    // both as the base amount and as the per-stack amount.
                    string bandolierDescription = $"<style=cIsUtility>{UncommonConfigs.bandolierChance.Value}% chance</style> on kill to drop an <style=cIsUtility>ammo pack</style> that grants <style=cIsUtility>{UncommonConfigs.bandolierStocks.Value} <style=cStack>(+{UncommonConfigs.bandolierStocks.Value} per stack)</style> spare ammunition</style> when picked up. Using your last charge of a skill consumes a stack of <style=cIsUtility>spare ammunition</style>, <style=cIsHealing>instantly recharging it</style>.{addSpeed}";
                    LanguageAPI.Add("ITEM_BANDOLIER_DESC", bandolierDescription);
                    string bandolierPickup = $"Chance to gain spare ammunition on kill that recharges skills when empty. ";
                    LanguageAPI.Add("ITEM_BANDOLIER_PICKUP", bandolierPickup);
                }

                if (UncommonConfigs.markEnable.Value)
                {
                    // ProcDeathMark is wrapped with an On hook. The damage taken by marked enemies
                    // comes from the IL edit of TakeDamageProcess, and the on-hit chance from the
                    // IL edit of ProcessHitEnemy.
                    On.RoR2.GlobalEventManager.ProcDeathMark += OnProcDeathMark;
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_DeathMarkProcessDamage;
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_DeathMarkProcessHit;

                    // The damage setting is per debuff and shown times 100: 0.1 reads "10% for
                    // each debuff", and the text's cap of 10 debuffs would mean at most 100%. The
                    // base duration and the per-stack duration are separate settings.
                    string markDescription = $"<style=cIsDamage>{UncommonConfigs.markChance.Value}% chance</style> when hitting an enemy to <style=cDeath>mark them for death</style>, increasing all damage that they take by <style=cIsDamage>{UncommonConfigs.markDamage.Value * 100}% for each debuff applied to them</style> <style=cStack>(up to a maximum of 10)</style>. Lasts for <style=cIsUtility>{UncommonConfigs.markDuration.Value}s</style> <style=cStack>(+{UncommonConfigs.markDurationStack.Value}s per stack)</style>.";
                    LanguageAPI.Add("ITEM_DEATHMARK_DESC", markDescription);
                    string markPickup = $"Chance on hit to mark enemies for death, increasing the damage they take for each debuff.";
                    LanguageAPI.Add("ITEM_DEATHMARK_PICKUP", markPickup);
                }

                if (UncommonConfigs.finEnable.Value)
                {
                    On.RoR2.KnockbackFinBodyBehavior.FixedUpdate += OnRemoveFinBehaviour; // stop proccing the old way
                    // The fin's hit effect is applied inside damage processing, in the same
                    // IL-edited method as the transmitter and death mark changes.
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_FinProcessDamage;

                    string finDescription = $"<style=cIsUtility>{UncommonConfigs.finChance.Value}% chance</style> for your hits to <style=cIsDamage>bypass armor</style> and deal <style=cIsDamage>{UncommonConfigs.finDamage.Value * 100}% <style=cStack>(+{UncommonConfigs.finDamage.Value * 100}% per stack)</style></style> more damage, while also <style=cIsUtility>knocking foes away</style>. Knockback force scales based on the <style=cIsDamage>amount of damage dealt</style>. Airborne enemies are knocked downwards instead.";
                    LanguageAPI.Add("ITEM_KNOCKBACKHITENEMIES_DESC", finDescription);
                    string finPickup = $"Chance for hits to bypass armor and knock foes away.";
                    LanguageAPI.Add("ITEM_KNOCKBACKHITENEMIES_PICKUP", finPickup);
                }

                if (UncommonConfigs.stealthEnable.Value)
                {
                    // WaitForCompletion blocks until the Addressables load finishes, so the
                    // definition is ready before its tags are edited.
                    ItemDef stealthDef = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_Base_Phasing.Phasing_asset).WaitForCompletion();
                    // Unity's bool conversion is false for a null or destroyed object, so a failed
                    // load skips the tag edit and the hooks are still attached.
                    if (stealthDef)
                    {
                        // ToList copies the tags, and assigning the new array back replaces them.
                        // Remove takes out only the first BrotherBlacklist entry and does nothing
                        // if none is present.
                        var tags = stealthDef.tags.ToList();
                        tags.Add(ItemTag.Damage);
                        tags.Remove(ItemTag.BrotherBlacklist);
                        stealthDef.tags = tags.ToArray();
                    }
                    On.RoR2.Items.PhasingBodyBehavior.FixedUpdate += OnPhasingBodyUpdate;
                    // Handles the moment a buff's last stack is removed from a body, the point at
                    // which invisibility ends and the post-stealth window can begin.
                    On.RoR2.CharacterBody.OnBuffFinalStackLost += OnStealthLost;

                    // The stack value is multiplied by -100, so a setting of 0.1 is passed as -10
                    // with a "%" unit.
                    string stealthCooldownRate = Modules.Utils.GetStackDesc(UncommonConfigs.stealthCooldownStack.Value * -100, "%");
                    // The threshold fraction is shown times 100 (0.25 reads "25% health"), while
                    // the 40% speed and 5s duration are fixed text.
                    string stealthDescription = $"Falling below <style=cIsHealth>{UncommonConfigs.stealthThreshold.Value * 100}% health</style> causes you to gain <style=cIsUtility>40% movement speed</style> and <style=cIsUtility>invisibility</style> for <style=cIsUtility>5s</style>, with a <style=cIsUtility>{UncommonConfigs.stealthCooldown.Value}s</style>{stealthCooldownRate} cooldown between uses. You deal <style=cIsDamage>{UncommonConfigs.stealthDamage.Value * 100}% <style=cStack>(+{UncommonConfigs.stealthDamage.Value * 100}% per stack)</style></style> more damage while <style=cIsUtility>invisible</style>, and for <style=cIsUtility>{UncommonConfigs.stealthWindow.Value}s afterwards</style>.";
                    LanguageAPI.Add("ITEM_PHASING_DESC", stealthDescription);
                    string stealthPickup = $"Turn invisible at low health. Deal more damage while invisible.";
                    LanguageAPI.Add("ITEM_PHASING_PICKUP", stealthPickup);
                }

                if (UncommonConfigs.chronoEnable.Value)
                {
                    // ProcessHitEnemy is also IL-edited by the death mark, Runald, Kjaro and AtG
                    // blocks. All these manipulators work on the same on-hit method in attach
                    // order.
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ChronoProcessHit;

                    // The slow strength is fixed at 60%. The recharge bonus is a fraction per
                    // slowed enemy: 0.1 reads "10% (+10% per stack)".
                    string chronoDescription = $"<style=cIsUtility>Slow</style> enemy movement speed on hit by <style=cIsUtility>60%</style> for <style=cIsUtility>{UncommonConfigs.chronoDuration.Value}s</style>. Your <style=cIsUtility>skills</style> recharge <style=cIsHealing>{UncommonConfigs.chronoRecharge.Value * 100}% <style=cStack>(+{UncommonConfigs.chronoRecharge.Value * 100}% per stack)</style> faster</style> for each <style=cIsUtility>slowed</style> enemy within <style=cIsUtility>{UncommonConfigs.chronoRadius.Value}m</style> of you.";
                    LanguageAPI.Add("ITEM_SLOWONHIT_DESC", chronoDescription);
                    string chronoPickup = $"Slow enemies on hit. Your skills recharge faster for each nearby slowed enemy.";
                    LanguageAPI.Add("ITEM_SLOWONHIT_PICKUP", chronoPickup);
                }

                if (UncommonConfigs.tomeEnable.Value)
                {
                    // OnInteractionsGlobal is a static event, so the handler is called for
                    // interactions by any interactor, not just item holders.
                    GlobalEventManager.OnInteractionsGlobal += OnTomeInteraction;
                    IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_TomeDeath;
                    ItemDef tomeDef = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_Base_BonusGoldPackOnKill.BonusGoldPackOnKill_asset).WaitForCompletion();
                    if (tomeDef)
                    {
                        var tags = tomeDef.tags.ToList();
                        // The tome's definition gains CannotDuplicate, and its existing tags are
                        // kept.
                        tags.Add(ItemTag.CannotDuplicate);
                        tomeDef.tags = tags.ToArray();
                    }

                    // The chance is printed as stored in percent, and the same value is repeated
                    // as the per-stack amount. The 25 gold base is fixed text.
                    string tomeDescription = $"<style=cIsUtility>{UncommonConfigs.tomeChance.Value}%</style> <style=cStack>(+{UncommonConfigs.tomeChance.Value}% per stack)</style> chance when killing an enemy or activating an interactable to drop treasure worth <style=cIsDamage>25 gold</style>. <style=cIsUtility>Scales over time.</style>";
                    LanguageAPI.Add("ITEM_BONUSGOLDPACKONKILL_DESC", tomeDescription);
                    string tomePickup = $"Chance when killing enemies or opening chests to gain treasure.";
                    LanguageAPI.Add("ITEM_BONUSGOLDPACKONKILL_PICKUP", tomePickup);
                }

                if (UncommonConfigs.daisyEnable.Value)
                {
                    // Replaces the game's check for whether a body counts as inside a holdout
                    // zone's charging radius.
                    On.RoR2.HoldoutZoneController.IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody += OnHoldoutInRadius;
                    // The pulse's OnEnter is IL-edited, while the generator state's OnEnter,
                    // FixedUpdate and Pulse are wrapped with On hooks. Together they drive the
                    // start-of-event heal and the per-second heal.
                    IL.EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse.OnEnter += IL_DaisyNovaEnter;
                    On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.OnEnter += OnDaisyEnter;
                    On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.FixedUpdate += OnDaisyUpdate;
                    On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.Pulse += OnDaisyPulse;

                    // Both heal values are fractions of missing health shown times 100: 0.05 reads
                    // "restore 5%".
                    string daisyDescription = $"At the start of each <style=cIsDamage>teleporter event</style>, all allies within the area get <style=cIsHealing>fully healed</style>. Additionally, all allies inside teleporter zones <style=cIsHealing>restore {UncommonConfigs.daisyHeal.Value * 100}% <style=cStack>(+{UncommonConfigs.daisyHealStack.Value * 100}% per stack)</style></style> of their <style=cIsHealth>missing health</style> every second.";
                    LanguageAPI.Add("ITEM_TPHEALINGNOVA_DESC", daisyDescription);
                    string daisyPickup = $"Fully heal allies at the start of teleporter events. Standing inside of a holdout zone heals you over time.";
                    LanguageAPI.Add("ITEM_TPHEALINGNOVA_PICKUP", daisyPickup);
                }

                if (UncommonConfigs.harpoonEnable.Value)
                {
                    IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_HarpoonDeath;
                    // The harpoon's bonus enters the stat calculation through the same IL-edited
                    // RecalculateStats as Faraday and compulsion.
                    IL.RoR2.CharacterBody.RecalculateStats += IL_HarpoonRecalcStats;

                    // The displayed bonus is the per-count bonus times the count times 100: a
                    // bonus of 0.05 and a count of 5 reads "25%". The fade time is the per-count
                    // duration times the count, so 1s and 5 reads "5s". The stack parts use the
                    // separate count-per-stack setting.
                    string harpoonDescription = $"Kills increase your <style=cIsUtility>movement speed</style> and <style=cIsUtility>Utility skill recharge speed</style> by <style=cIsUtility>{UncommonConfigs.harpoonBonus.Value * UncommonConfigs.harpoonCount.Value * 100}%</style> <style=cStack>(+{UncommonConfigs.harpoonBonus.Value * UncommonConfigs.harpoonCountStack.Value * 100}% per stack)</style>, fading over the course of <style=cIsUtility>{UncommonConfigs.harpoonDuration.Value * UncommonConfigs.harpoonCount.Value}s</style> <style=cStack>(+{UncommonConfigs.harpoonDuration.Value * UncommonConfigs.harpoonCountStack.Value}s per stack)</style>.";
                    LanguageAPI.Add("ITEM_MOVESPEEDONKILL_DESC", harpoonDescription);
                    string harpoonPickup = $"Briefly increases movement speed and utility recharge speed on kill.";
                    LanguageAPI.Add("ITEM_MOVESPEEDONKILL_PICKUP", harpoonPickup);
                }

                if (UncommonConfigs.chanceDollEnable.Value)
                {
                    // The shrine's stack-adding method is IL-edited to add the rarity upgrade and
                    // scrap rolls.
                    IL.RoR2.ShrineChanceBehavior.AddShrineStack += IL_ChanceShrine;

                    // Both chances are printed as stored in percent, and only the scrap chance
                    // repeats per stack.
                    string chanceDescription = $"Whenever a Shrine of Chance succeeds, gain a <style=cIsUtility>{UncommonConfigs.chanceDollUpgrade.Value}%</style> chance to increase the <style=cIsDamage>rarity</style> of the item. Whenever a Shrine of Chance fails, gain a <style=cIsUtility>{UncommonConfigs.chanceDollScrap.Value}%</style> <style=cStack>(+{UncommonConfigs.chanceDollScrap.Value}% per stack)</style> chance for free <style=cIsUtility>White Scrap</style> to drop.";
                    LanguageAPI.Add("ITEM_EXTRASHRINEITEM_DESC", chanceDescription);
                    string chancePickup = $"50% of items dropped from Shrines of Chance have boosted rarity. Gain a small chance for free scrap when a Shrine of Chance fails.";
                    LanguageAPI.Add("ITEM_EXTRASHRINEITEM_PICKUP", chancePickup);
                }

                if (UncommonConfigs.fuelEnable.Value)
                {
                    // Fuel changes the equipment cooldown scale through this IL edit and registers
                    // no new text here.
                    IL.RoR2.Inventory.CalculateEquipmentCooldownScale += IL_EquipmentScale;
                }

                if (UncommonConfigs.runaldEnable.Value)
                {
                    // The Runald, Kjaro and AtG edits all land in ProcessHitEnemy. The 400%
                    // threshold, 80% slow and 10s recharge in their texts are fixed, not
                    // configured.
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessRunalds;

                    // The base and per-stack damage are separate fractions shown times 100, as
                    // total damage.
                    string runaldsDescription = $"Hits that deal <style=cIsDamage>more than 400% damage</style> also blasts enemies with a <style=cIsDamage>runic ice blast</style>, <style=cIsUtility>slowing</style> them by <style=cIsUtility>80%</style> for <style=cIsUtility>3s</style> <style=cStack>(+3s per stack)</style> and dealing <style=cIsDamage>{UncommonConfigs.runaldDamage.Value * 100}%</style> <style=cStack>(+{UncommonConfigs.runaldDamageStack.Value * 100}% per stack)</style> TOTAL damage. Recharges every <style=cIsUtility>10</style> seconds.";
                    LanguageAPI.Add("ITEM_ICERING_DESC", runaldsDescription);
                }

                if (UncommonConfigs.kjaroEnable.Value)
                {
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessKjaros;

                    // Like Runald's text, this uses separate base and per-stack damage settings,
                    // each shown times 100.
                    string kjarosDescription = $"Hits that deal <style=cIsDamage>more than 400% damage</style> also blasts enemies with a <style=cIsDamage>runic flame tornado</style>, dealing <style=cIsDamage>{UncommonConfigs.kjaroDamage.Value * 100}%</style> <style=cStack>(+{UncommonConfigs.kjaroDamageStack.Value * 100}% per stack)</style> TOTAL damage over time. Recharges every <style=cIsUtility>10</style> seconds.";
                    LanguageAPI.Add("ITEM_FIRERING_DESC", kjarosDescription);
                }

                if (UncommonConfigs.atgEnable.Value)
                {
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessAtG;

                    // The 10% proc chance is fixed text. Only the missile's base and per-stack
                    // damage come from config.
                    string atgDescription = $"<style=cIsDamage>10%</style> chance to fire a missile that deals <style=cIsDamage>{UncommonConfigs.atgDamage.Value * 100}%</style> <style=cStack>(+{UncommonConfigs.atgDamageStack.Value * 100}% per stack)</style> TOTAL damage.";
                    LanguageAPI.Add("ITEM_MISSILE_DESC", atgDescription);
                }

                if (UncommonConfigs.bucklerEnable.Value)
                {
                    // The buckler gets no hook in this method. Its armor stays at a fixed 30 per
                    // stack in the text, and only the decay fraction is shown times 100.
                    string bucklerDescription = $"While <style=cIsUtility>sprinting</style>, you gain <style=cIsHealing>30 <style=cStack>(+30 per stack)</style> armor</style> and your <style=cIsHealing>temporary barriers</style> decay <style=cIsHealing>{UncommonConfigs.bucklerDecay.Value * 100}%</style> slower.";
                    LanguageAPI.Add("ITEM_SPRINTARMOR_DESC", bucklerDescription);
                    string bucklerPickup = $"Reduce incoming damage and barrier decay rate while sprinting.";
                    LanguageAPI.Add("ITEM_SPRINTARMOR_PICKUP", bucklerPickup);
                }

                if (UncommonConfigs.compulsionEnable.Value)
                {
                    // An On hook on body pickups, which grants the barrier and stat stacks. The
                    // stat bonus itself is applied through the IL edit of RecalculateStats.
                    On.RoR2.CharacterBody.OnPickup += OnCompulsionPickup;
                    IL.RoR2.CharacterBody.RecalculateStats += IL_CompulsionStats;
                    // The load blocks until the definition is available. If it fails, the null
                    // check skips the tag edit but leaves the hooks and text in place.
                    ItemDef compulsionDef = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_DLC3_Items_SpeedOnPickup.SpeedOnPickup_asset).WaitForCompletion();
                    if (compulsionDef)
                    {
                        var tags = compulsionDef.tags.ToList();
                        // The existing tags are kept and Healing is appended.
                        tags.Add(ItemTag.Healing);
                        compulsionDef.tags = tags.ToArray();
                    }

                    // The stat bonus fraction is shown times 100 (0.05 reads "+5%"). The 20 second
                    // duration and the 3 (+2 per stack) cap are fixed text.
                    string compulsionDescription = $"Picking up <style=cIsUtility>an item or other collectible</style> grants <style=cIsHealing>{UncommonConfigs.compulsionBarrier.Value} <style=cStack>(+{UncommonConfigs.compulsionBarrierStack.Value} per stack)</style> temporary barrier</style> and increases <style=cIsUtility>all stats</style> by <style=cIsUtility>+{UncommonConfigs.compulsionStats.Value * 100}%</style> for 20 seconds, up to <style=cIsUtility>3 <style=cStack>(+2 per stack)</style> times</style>. Barrels grant minor pickups.";
                    LanguageAPI.Add("ITEM_SPEEDONPICKUP_DESC", compulsionDescription);
                    string compulsionPickup = $"Pickups grant barrier and a stacking bonus to all stats.";
                    LanguageAPI.Add("ITEM_SPEEDONPICKUP_PICKUP", compulsionPickup);
                }

                if (UncommonConfigs.shippingEnable.Value)
                {
                    // The beacon prefab and its spawn card are built here at start-up, before the
                    // scene population hooks that run during each stage are attached.
                    CreateBeaconPrefab();
                    CreateBeaconSpawnCard();
                    // PopulateScene gets both an On wrapper and an IL edit. The On handler's orig
                    // call runs the IL-edited body.
                    On.RoR2.SceneDirector.PopulateScene += OnBeaconPopulateScene;
                    IL.RoR2.SceneDirector.PopulateScene += IL_BeaconPopulateScene;
                    // The supply-drop state's OnEnter, Update and OnExit are all wrapped, so the
                    // beacon's behaviour can be driven through its whole state lifetime.
                    On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.OnEnter += OnShippingStateEnter;
                    On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.Update += OnShippingStateUpdate;
                    On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.OnExit += OnShippingStateExit;

                    // The drone and armor stack values are formatted with an empty unit, while the
                    // regeneration stack is a fraction shown times 100 with "%".
                    string shippingDroneStack = Modules.Utils.GetStackDesc(UncommonConfigs.shippingDroneStack.Value, "");
                    string shippingArmorStack = Modules.Utils.GetStackDesc(UncommonConfigs.shippingArmorStack.Value, "");
                    string shippingRegenStack = Modules.Utils.GetStackDesc(UncommonConfigs.shippingRegenStack.Value * 100, "%");
                    // The 75% drone damage is fixed text. The drone count, armor and regeneration
                    // come from config, each followed by its stack text.
                    string shippingDescription = $"Delivers a <style=cIsDamage>UES Support Beacon</style> to each stage. Activating this beacon calls <style=cIsUtility>{UncommonConfigs.shippingDrones.Value}{shippingDroneStack} strike drones</style> with <style=cIsDamage>75% damage</style> to fight for you, lasting for the rest of the stage. All of your drones have <style=cIsHealing>+{UncommonConfigs.shippingArmor.Value}{shippingArmorStack} armor</style> and <style=cIsHealing>+{UncommonConfigs.shippingRegen.Value * 100}%{shippingRegenStack} regeneration</style>.";
                    LanguageAPI.Add("ITEM_FREECHEST_DESC", shippingDescription);
                    string shippingPickup = $"Delivers a UES Beacon that calls strike drones to fight for you. Your drones have improved armor and regeneration.";
                    LanguageAPI.Add("ITEM_FREECHEST_PICKUP", shippingPickup);
                }

                if (UncommonConfigs.dynamiteEnable.Value)
                {
                    // The dynamite drop is changed through an IL edit of the drone dynamite
                    // behaviour's FixedUpdate.
                    IL.RoR2.Items.DroneDynamiteBehaviour.FixedUpdate += IL_DroneDynamiteUpdate;
                    // The drone damage stack fraction is shown times 100 with "%": 0.1 is passed
                    // as 10.
                    string dynamiteDroneDamage = Modules.Utils.GetStackDesc(UncommonConfigs.dynamiteDroneDamageStack.Value * 100, "%");
                    // The dynamite's base and per-stack damage are separate fractions shown times
                    // 100, and the all-drone damage bonus is followed by its stack text.
                    string dynamiteDescription = $"Gain <style=cIsDamage>Lt. Droneboy</style>. While in combat, your drones drop sticks of dynamite that detonate for <style=cIsDamage>{UncommonConfigs.dynamiteDamage.Value * 100}% damage <style=cStack>(+{UncommonConfigs.dynamiteDamageStack.Value * 100}% per stack)</style></style>, stunning enemies. Increases the damage of all your drones by <style=cIsDamage>{UncommonConfigs.dynamiteDroneDamage.Value * 100}%</style>{dynamiteDroneDamage}.";
                    LanguageAPI.Add("ITEM_DRONESDROPDYNAMITE_DESC", dynamiteDescription);
                    string dynamitePickup = $"Your drones deal more damage and periodically drop dynamite.";
                    LanguageAPI.Add("ITEM_DRONESDROPDYNAMITE_PICKUP", dynamitePickup);
                }
            }
        }
    }
}
