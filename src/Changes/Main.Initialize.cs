/*
 * Sets up every gameplay change at startup by attaching handlers to the game. It uses three kinds
 * of attachment: MonoMod On./IL. detours, manual Hook objects kept in the hooks list, and RoR2's
 * static events. A few core hooks are always attached. After them, each item block runs only when
 * its config entry's Value is true, and it registers replacement description and pickup text
 * through LanguageAPI, built from that item's config entries. CreateBuffs runs before any
 * subscription. The compatibility initializers for other detected mods run last, after all item
 * blocks.
 */
using System;
using System.Reflection;
using R2API;
using RoR2;
using System.Linq;
using System.Runtime.CompilerServices;
using HG;
using UnityEngine;
using RoR2.Orbs;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using On;
using HarmonyLib;
using RoR2.Items;
using RoR2.Projectile;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using EntityStates;
using EntityStates.VagrantNovaItem;
using EntityStates.TeleporterHealNovaController;
using EntityStates.Drone.DroneWeapon;
using EntityStates.Drone.Command;
using RoR2.UI;

namespace GalvoVel.Changes
{
    public partial class Main
    {
        /// <summary>
        /// Every += and every hooks.Add adds one more subscription, so this must run once per
        /// session. A second call would attach each handler again and every hooked method would run
        /// it twice. Config values are read here when the description strings are formatted, so
        /// text shows the values present at this moment.
        /// </summary>
        public void Initialize()
        {
            // Runs before any handler is attached below, so whatever it sets up is in place before
            // the stat, damage or death handlers can first fire.
            CreateBuffs();
            // My buffs
            RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;

            // Vanilla changes
            On.RoR2.HealthComponent.TakeDamage += OnTakeDamage;
            // onDeathProcServer is a static event on GlobalEventManager, so the handler is shared
            // by every death rather than being attached per body.
            GlobalEventManager.onDeathProcServer += OnDeathProcGlobal;
            // An On. detour wraps CharacterBody.OnInventoryChanged, so AddNewItemBehaviours runs
            // on every inventory change of any body. It receives the original method as its first
            // argument and decides when it is called.
            On.RoR2.CharacterBody.OnInventoryChanged += AddNewItemBehaviours;

            // Remove crit damage from all items
            if (!HasVanillaVoid || !coreEnable.Value)
            {
                // This is skipped only when VanillaVoid is present and coreEnable is true. For
                // example, HasVanillaVoid true and coreEnable true gives !true || !true = false,
                // so nothing is attached. If either flag is false, the IL patch to ProcessHitEnemy
                // is applied.
                IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessHit;
            }

            // Remove sticky elite damage on all items
            IL.RoR2.HealthComponent.TakeDamageProcess += IL_EliteDamage;

            // Skill recharge
            MethodInfo method = AccessTools.Method(typeof(GenericSkill), "RunRecharge", new Type[] { typeof(float), typeof(bool) });
            // AccessTools looks up RunRecharge by name and by its (float, bool) parameter list,
            // which picks that exact overload. The delegate's first parameter is the original
            // method, so OnSkillRecharge controls whether and with what values the original
            // recharge runs. The Hook object is stored in hooks, so it stays referenced by this
            // class.
            hooks.Add(new Hook(method, new Action<Action<GenericSkill, float, bool>, GenericSkill, float, bool>(OnSkillRecharge)));

            // Longstanding solitude
            if (solitudeEnable.Value)
            {
                // Two On. detours change gold cost scaling and experience award for this item. The
                // text below states the same cost and experience rates that these config entries
                // hold.
                On.RoR2.TeamManager.GetLongstandingSolitudeItemCostScale += OnItemCostScale;
                On.RoR2.ExperienceManager.AwardExperience += OnAwardExperience;
                // Config fractions are shown as percentages by multiplying by 100. For example,
                // solitudeCost 0.5 renders as "increased by 50%" with "(+50% per stack)". The
                // style tags are the game's rich-text classes for coloring.
                string desc = $"<style=cIsUtility>On level up</style> gain <style=cIsDamage>1</style> <style=cStack>(+1 per stack)</style> <style=cIsDamage>free unlock</style> for the next purchase, but all gold is converted to experience. All gold prices are <style=cIsHealth>increased by {solitudeCost.Value * 100}%</style> <style=cStack>(+{solitudeCost.Value * 100}% per stack)</style>, and all experience gained is <style=cIsHealth>reduced by {solitudeExp.Value * 100}%</style> <style=cStack>(+{solitudeExp.Value * 100}% per stack)</style>.";
                // LanguageAPI.Add registers the string under the game's existing item token, so
                // this text replaces the built-in description wherever that token is looked up.
                LanguageAPI.Add("ITEM_ONLEVELUPFREEUNLOCK_DESC", desc);
            }

            // Lantern
            if (lanternEnable.Value)
            {
                // UpdateValues and Start of AttackSpeedPerNearbyCollider are both wrapped, and
                // RecalculateStats is IL-patched as well. The lantern change therefore spans the
                // item's own component and the general stat pass.
                On.RoR2.AttackSpeedPerNearbyCollider.UpdateValues += OnLanternUpdate;
                On.RoR2.AttackSpeedPerNearbyCollider.Start += OnLanternStart;
                IL.RoR2.CharacterBody.RecalculateStats += IL_Lantern;

                // Each stack string is concatenated directly after its base figure in the
                // description. The unit suffix passed here has to match the one written after the
                // base value.
                string speedStack = GetStackDesc(lanternSpeedStack.Value * 100, "%");
                string regenStack = GetStackDesc(lanternRegenStack.Value, " hp/s");
                // Only the displayed radius is halved. For example, a lanternRadius of 20 is
                // printed as "10m", and the stack value is halved the same way before formatting.
                string radiusStack = GetStackDesc(lanternRadiusStack.Value/2, "m");
                string allyStack = GetStackDesc(lanternAllyStack.Value, "");

                // The branch depends only on whether lanternRegen is positive. With zero or a
                // negative value, the text leaves out regeneration. The PICKUP token is replaced
                // only in this branch, so in the other case the game's own pickup text stays.
                if (lanternRegen.Value > 0)
                {
                    string desc = $"Increases <style=cIsDamage>attack speed</style> by <style=cIsDamage>{lanternSpeed.Value * 100}%</style>{speedStack} and <style=cIsHealing>health regeneration</style> by <style=cIsHealing>{lanternRegen.Value} hp/s</style>{regenStack} for each enemy and ally within <style=cIsUtility>{lanternRadius.Value / 2}m</style>{radiusStack}, up to <style=cIsUtility>{lanternAlly.Value}</style>{allyStack} times.";
                    LanguageAPI.Add("ITEM_ATTACKSPEEDPERNEARBYALLYORENEMY_DESC", desc);

                    string pickup = $"Increases your attack speed and health regen for every nearby enemy and ally.";
                    LanguageAPI.Add("ITEM_ATTACKSPEEDPERNEARBYALLYORENEMY_PICKUP", pickup);
                }
                else
                {
                    string desc = $"Increases <style=cIsDamage>attack speed</style> by <style=cIsDamage>{lanternSpeed.Value * 100}%</style>{speedStack} for each enemy and ally within <style=cIsUtility>{lanternRadius.Value / 2}m</style>{radiusStack}, up to <style=cIsUtility>{lanternAlly.Value}</style>{allyStack} times.";
                    LanguageAPI.Add("ITEM_ATTACKSPEEDPERNEARBYALLYORENEMY_DESC", desc);
                }
            }

            // Stun Grenade
            if (stunGrenadeEnable.Value)
            {
                // The only hook for this item is an IL patch to SetStateOnHurt's server damage
                // handler. Only stunGrenadeDamage is taken from config in the text; the 5% chance
                // and 2s stun are fixed literals in the string.
                IL.RoR2.SetStateOnHurt.OnTakeDamageServer += IL_StunDamage;

                string desc = $"<style=cIsUtility>5%</style> <style=cStack>(+5% per stack)</style> chance on hit to deal <style=cIsDamage>{stunGrenadeDamage.Value * 100}% damage</style> and <style=cIsUtility>stun</style> enemies for <style=cIsUtility>2s</style>.";
                LanguageAPI.Add("ITEM_STUNCHANCEONHIT_DESC", desc);

                string pickup = $"Chance to damage and stun on hit.";
                LanguageAPI.Add("ITEM_STUNCHANCEONHIT_PICKUP", pickup);
            }

            // Bungus
            if (bungusEnable.Value)
            {
                // The IL patch targets CharacterBody.GetNotMoving, which is where standing still
                // is judged. bungusTimer appears in the text as the standing-still time. The heal
                // and radius figures in the text are literals.
                IL.RoR2.CharacterBody.GetNotMoving += IL_NotMoving;

                string desc = $"After standing still for <style=cIsHealing>{bungusTimer.Value}s</style>, create a zone that <style=cIsHealing>heals</style> for <style=cIsHealing>4.5%</style> <style=cStack>(+2.25% per stack)</style> of your <style=cIsHealing>health</style> every second to all allies within <style=cIsHealing>3m</style> <style=cStack>(+1.5m per stack)</style>.";
                LanguageAPI.Add("ITEM_MUSHROOM_DESC", desc);

                string pickup = $"Heal all nearby allies while standing still.";
                LanguageAPI.Add("ITEM_MUSHROOM_PICKUP", pickup);
            }

            // Warbanner
            if (warbannerEnable.Value)
            {
                // RecalculateStats gets another IL patch here, in addition to the lantern, antler,
                // harpoon, knurl and conductor patches, when those are enabled.
                // ChargingState.OnEnter is both IL-patched and wrapped by an On. detour.
                IL.RoR2.CharacterBody.RecalculateStats += IL_Warbanner;
                IL.RoR2.TeleporterInteraction.ChargingState.OnEnter += IL_WarbannerCharging;
                On.RoR2.Items.WardOnLevelManager.Init += OnWardInit;
                // Stage.onStageStartGlobal is a static event, so OnWarbannerStageStart fires once
                // for each stage start, whichever body holds the item.
                Stage.onStageStartGlobal += OnWarbannerStageStart;
                On.RoR2.TeleporterInteraction.ChargingState.OnEnter += OnWarbannerCharging;

                string maxDesc = GetStackDesc(warbannerMaxStack.Value, "");
                string statsDesc = GetStackDesc(warbannerStatsStack.Value * 100, "%");
                // The plural "s" is added only when warbannerMax is above 1. For example, 1
                // renders "banner" and 2 renders "banners". The stack growth from
                // warbannerMaxStack does not change this choice.
                string desc = $"Upon starting the <style=cIsUtility>Teleporter event</style> or <style=cIsDamage>killing an elite enemy</style>, drop a banner that strengthens all allies within <style=cIsUtility>{warbannerRadius.Value}m</style>. Increases <style=cIsDamage>damage</style>, <style=cIsUtility>movement speed</style>, and <style=cIsDamage>attack speed</style> by <style=cIsDamage>{warbannerStats.Value * 100}%</style>{statsDesc} each. You can only have <style=cIsUtility>{warbannerMax.Value}</style>{maxDesc} banner{(warbannerMax.Value > 1 ? "s" : "")} placed at a time.";
                LanguageAPI.Add("ITEM_WARDONLEVEL_DESC", desc);

                string pickup = "Drop a banner upon starting the teleporter event or killing an elite, strengthening all allies.";
                LanguageAPI.Add("ITEM_WARDONLEVEL_PICKUP", pickup);
            }

            // Antlers
            if (antlersEnable.Value)
            {
                // FixedUpdate of ElusiveAntlersBehavior is resolved by name through AccessTools
                // and detoured by a manual Hook. The Action signature passes the original method
                // and the behavior instance to OnAntlersUpdate.
                MethodInfo updateAntlers = AccessTools.Method(typeof(ElusiveAntlersBehavior), "FixedUpdate");
                hooks.Add(new Hook(updateAntlers, new Action<Action<ElusiveAntlersBehavior>, ElusiveAntlersBehavior>(OnAntlersUpdate)));

                // OnTriggerStay is hooked with both the pickup instance and the touching Collider.
                // OnAntlersPickup gets the collider before it decides whether to call the
                // original.
                MethodInfo antlersPickup = AccessTools.Method(typeof(ElusiveAntlersPickup), "OnTriggerStay");
                hooks.Add(new Hook(antlersPickup, new Action<Action<ElusiveAntlersPickup, Collider>, ElusiveAntlersPickup, Collider>(OnAntlersPickup)));

                IL.RoR2.CharacterBody.RecalculateStats += IL_AntlersRecalcStats;

                // The interval stack is multiplied by -100 because it shortens the interval. For
                // example, antlersIntervalStack 0.1 is passed as -10 with a "%" suffix.
                string interval = GetStackDesc(antlersIntervalStack.Value * -100, "%");
                string duration = GetStackDesc(antlersDurationStack.Value, "s");
                // antlersDecayRate equal to exactly 1f reads "every second". Any other value
                // prints the number followed by "s". For example, 0.5 gives "every 0.5s".
                string desc = $"Once every <style=cIsUtility>{antlersInterval.Value}s</style>{interval}, an orb of energy spawns near you that grants <style=cIsUtility>+{antlersSpeed.Value * 100}% movement speed</style>, up to a maximum of <style=cIsUtility>3</style> <style=cStack>(+3 per stack)</style> times. After <style=cIsUtility>{antlersDuration.Value}s</style>{duration} of not collecting an orb, you lose 1 stack of the buff every {(antlersDecayRate.Value == 1f ? "second" : antlersDecayRate.Value + "s")}. The time before stacks start decaying is reduced by <style=cIsUtility>{antlersDurationReduction.Value * 100}%</style> for each stack of the buff you have.";
                LanguageAPI.Add("ITEM_SPEEDBOOSTPICKUP_DESC", desc);
            }

            // Amii Harpoon
            if (harpoonEnable.Value)
            {
                // Kills are handled by an IL patch to OnCharacterDeath. The speed and recharge
                // effect is applied through a RecalculateStats IL patch.
                IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_HarpoonDeath;
                IL.RoR2.CharacterBody.RecalculateStats += IL_HarpoonRecalcStats;

                // Shown totals are per-kill values times the count. For example, harpoonBonus 0.25
                // and harpoonCount 2 give 0.25 * 2 * 100 = "50%". A harpoonDuration of 1 with that
                // count gives "2s". The per-stack figures use harpoonCountStack in the same way.
                string desc = $"Kills increase your <style=cIsUtility>movement speed</style> and <style=cIsUtility>Utility skill recharge speed</style> by <style=cIsUtility>{harpoonBonus.Value * harpoonCount.Value * 100}%</style> <style=cStack>(+{harpoonBonus.Value * harpoonCountStack.Value * 100}% per stack)</style>, fading over the course of <style=cIsUtility>{harpoonDuration.Value * harpoonCount.Value}s</style> <style=cStack>(+{harpoonDuration.Value * harpoonCountStack.Value}s per stack)</style>.";
                LanguageAPI.Add("ITEM_MOVESPEEDONKILL_DESC", desc);

                string pickup = $"Briefly increases movement speed and utility recharge speed on kill.";
                LanguageAPI.Add("ITEM_MOVESPEEDONKILL_PICKUP", pickup);
            }

            // Chance Doll
            if (chanceDollEnable.Value)
            {
                // The shrine change is an IL patch to AddShrineStack, which runs when a Shrine of
                // Chance is used.
                IL.RoR2.ShrineChanceBehavior.AddShrineStack += IL_ChanceShrine;

                // These chances are printed without multiplying by 100, so the config entries hold
                // whole percentages. For example, chanceDollScrap 15 reads "15%". This differs
                // from most other blocks, which scale fractions.
                string desc = $"Whenever a Shrine of Chance succeeds, gain a <style=cIsUtility>{chanceDollUpgrade.Value}%</style> chance to increase the <style=cIsDamage>rarity</style> of the item. Whenever a Shrine of Chance fails, gain a <style=cIsUtility>{chanceDollScrap.Value}%</style> <style=cStack>(+{chanceDollScrap.Value}% per stack)</style> chance for free <style=cIsUtility>White Scrap</style> to drop.";
                LanguageAPI.Add("ITEM_EXTRASHRINEITEM_DESC", desc);

                string pickup = $"50% of items dropped from Shrines of Chance have boosted rarity. Gain a small chance for free scrap when a Shrine of Chance fails.";
                LanguageAPI.Add("ITEM_EXTRASHRINEITEM_PICKUP", pickup);
            }

            // Duplicator
            if (duplicatorEnable.Value)
            {
                // onCharacterDeathGlobal drives the temporary item drops on kill. The IL patch to
                // ItemDef.AttemptGrant changes how granted items are handled.
                GlobalEventManager.onCharacterDeathGlobal += OnDuplicatorDeath;
                IL.RoR2.ItemDef.AttemptGrant += IL_GrantTempItem;

                // When duplicatorCompat is true, the decay-duration patch is not applied and the
                // game's own CalculateNewItemDecayDuration runs unchanged. The description below
                // is registered either way.
                if (!duplicatorCompat.Value)
                {
                    IL.RoR2.Items.DuplicatorBehavior.CalculateNewItemDecayDuration += IL_Duplicator;
                }

                string desc = $"<style=cIsDamage>{duplicatorDropChance.Value}% chance</style> on kill for a random <style=cIsUtility>temporary item</style> to drop. You get an <style=cIsHealing>extra copy</style> of any <style=cIsTemporary>temporary items</style> you pick up, and your <style=cIsUtility>temporary items</style> last an additional <style=cIsDamage>{duplicatorDuration.Value}s</style> <style=cStack>(+{duplicatorDuration.Value}s per stack)</style>.";
                LanguageAPI.Add("ITEM_DUPLICATOR_DESC", desc);

                string pickup = $"Duplicate all temporary items you pick up. Monsters drop temporary items on death.";
                LanguageAPI.Add("ITEM_DUPLICATOR_PICKUP", pickup);
            }

            // Vulture Claw
            if (vultureEnable.Value)
            {
                // The vulture change is an IL patch to OnCharacterDeath together with a handler on
                // the global death event. Both run when enabled.
                IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_EliteDeath;
                GlobalEventManager.onCharacterDeathGlobal += OnEliteDeath;

                // The heal is a fraction shown times 100, while the aspect drop chance is printed
                // as a raw percentage. For example, vultureHealPercent 0.1 reads "10%" and
                // vultureDropChance 5 reads "5%".
                string desc = $"You deal <style=cIsDamage>{vultureEliteDamage.Value * 100}%</style> <style=cStack>(+{vultureEliteDamage.Value * 100}% per stack)</style> more damage to <style=cIsDamage>elites</style> above <style=cIsDamage>50% health</style>. Upon killing an <style=cIsDamage>elite monster</style>, heal for <style=cIsHealing>{vultureHealPercent.Value * 100}% of your total health</style> and gain a <style=cIsUtility>{vultureDropChance.Value}%</style> <style=cStack>(+{vultureDropChance.Value}% per stack)</style> chance for the monster's <style=cIsDamage>elite aspect</style> to drop.";
                LanguageAPI.Add("ITEM_HEADHUNTER_DESC", desc);

                string pickup = $"Deal more damage to elites above half health. Chance for elites to drop their powers on death.";
                LanguageAPI.Add("ITEM_HEADHUNTER_PICKUP", pickup);
            }

            // AP Rounds
            if (apRoundsEnable.Value)
            {
                // This block registers only text and attaches no hook. The 20% boss bonus is a
                // literal, and only the elite bonus comes from config.
                string desc = $"Deal <style=cIsDamage>20%</style> <style=cStack>(+20% per stack)</style> more damage to bosses, and <style=cIsDamage>{apRoundsEliteDamage.Value * 100}%</style> <style=cStack>(+{apRoundsEliteDamage.Value * 100}% per stack)</style> more damage to elites.";
                LanguageAPI.Add("ITEM_BOSSDAMAGEBONUS_DESC", desc);

                string pickup = $"Deal extra damage to bosses and elites.";
                LanguageAPI.Add("ITEM_BOSSDAMAGEBONUS_PICKUP", pickup);
            }

            // Multikill
            if (chronicEnable.Value)
            {
                // The IL patch changes the multikill timer handling. The manual Hook on
                // GetIncreasedDamageFromMultiKillBuffsForCharacter receives the original Func
                // together with the body and two int arguments. OnMultikillStats returns the float
                // result that callers get.
                IL.RoR2.CharacterBody.AddIncreasedDamageMultiKillTime += IL_MultikillTimer;
                MethodInfo multiStats = AccessTools.Method(typeof(CharacterBody), "GetIncreasedDamageFromMultiKillBuffsForCharacter");
                hooks.Add(new Hook(multiStats, new Func<Func<CharacterBody, int, int, float>, CharacterBody, int, int, float>(OnMultikillStats)));

                string stack = GetStackDesc(multikillDamageStack.Value * 100, "%");
                // The "10 (+5 per stack)" cap is fixed text. Only damage, damage per stack and
                // duration come from config.
                string desc = $"Killing an enemy increases your damage by <style=cIsDamage>{multikillDamage.Value * 100}%</style>{stack} for <style=cIsUtility>{multikillDuration.Value}s</style>, up to <style=cIsUtility>10</style> <style=cStack>(+5 per stack)</style> times. Dealing damage refreshes the timer.";
                LanguageAPI.Add("ITEM_INCREASEDAMAGEONMULTIKILL_DESC", desc);
            }

            // Imp Killer
            if (meatEnable.Value)
            {
                // The IL patch to UpdateAllTemporaryVisualEffects is for the item's visual effect.
                // The regeneration on kill is driven by OnMeatDeath on the global death event.
                IL.RoR2.CharacterBody.UpdateAllTemporaryVisualEffects += IL_MeatEffect;
                GlobalEventManager.onCharacterDeathGlobal += OnMeatDeath;

                string duration = GetStackDesc(meatDurationStack.Value, "s");
                // The maximum regeneration is per-kill regen times the max stack count. For
                // example, meatRegen 1 and meatMax 5 give "5 hp/s". The stack figure uses
                // meatMaxStack in the same way.
                float totalMax = meatRegen.Value * meatMax.Value;
                float totalMaxStack = meatRegen.Value * meatMaxStack.Value;
                string regen = GetStackDesc(totalMaxStack, " hp/s");

                string desc = $"Increases <style=cIsHealing>max health</style> by <style=cIsHealing>{meatHealth.Value}</style> <style=cStack>(+{meatHealth.Value} per stack)</style>. Increases <style=cIsHealing>health regeneration</style> by <style=cIsHealing>{meatRegen.Value} hp/s</style> for <style=cIsUtility>{meatDuration.Value}s</style>{duration} after killing an enemy, up to a maximum of <style=cIsHealing>{totalMax} hp/s</style>{regen}.";
                LanguageAPI.Add("ITEM_FLATHEALTH_DESC", desc);

                string pickup = $"Gain {meatHealth.Value} max health. Gain health regeneration on kill.";
                LanguageAPI.Add("ITEM_FLATHEALTH_PICKUP", pickup);
            }

            // Warped Echo
            if (warpedEchoEnable.Value)
            {
                // Delayed damage is changed in three places: UpdateDelayedDamage and
                // SecondHalfOfDelayedDamage are wrapped, and TakeDamageProcess is IL-patched.
                // TakeDamageProcess is IL-patched by several other blocks too, and each adds its
                // own manipulator.
                On.RoR2.CharacterBody.UpdateDelayedDamage += OnUpdateDelayedDamage;
                On.RoR2.CharacterBody.SecondHalfOfDelayedDamage += OnSecondHalfOfDelayedDamage;
                IL.RoR2.HealthComponent.TakeDamageProcess += IL_WarpedEchoProcess;

                // The stack duration is shown as a percentage of the base duration. For example,
                // warpedEchoDurationStack 1 and warpedEchoDuration 4 give 1 / 4 * 100 = 25%. The
                // base duration must be non-zero for this to be a finite number.
                float bonus = warpedEchoDurationStack.Value / warpedEchoDuration.Value * 100;
                string durationText = GetStackDesc(bonus, "%");
                string desc = $"When hit, <style=cIsHealth>50%</style> of the damage you take is delayed for <style=cIsUtility>{warpedEchoDuration.Value}s</style>{durationText}, up to a maximum of <style=cIsHealing>{warpedEchoCap.Value}</style> <style=cStack>(+{warpedEchoCap.Value} per stack)</style> hit(s) at a time. For each hit being delayed, gain <style=cIsUtility>+{warpedEchoStats.Value * 100}%</style> <style=cIsUtility>movement speed</style>, <style=cIsDamage>attack speed</style>, and <style=cIsHealing>cooldown speed</style>.";
                LanguageAPI.Add("ITEM_DELAYEDDAMAGE_DESC", desc);

                string pickup = $"Delay half of incoming damage. While damage is being delayed, increase attack speed, move speed, and cooldown speed.";
                LanguageAPI.Add("ITEM_DELAYEDDAMAGE_PICKUP", pickup);
            }

            // Spark Plug
            if (ignitionEnable.Value)
            {
                // The only hook is an IL patch to StrengthenBurnUtils.CheckDotForUpgrade. That is
                // the point where burns are checked for the item's upgrade.
                IL.RoR2.StrengthenBurnUtils.CheckDotForUpgrade += IL_StrengthenBurn;

                // The cooldown stack is negated but not multiplied by 100, so the config holds a
                // whole percentage. For example, 10 is passed as -10 with a "%" suffix.
                string cooldownStack = GetStackDesc(-ignitionCooldownStack.Value, "%");
                string desc = $"Hitting an enemy ignites them for <style=cIsDamage>{ignitionBurnDamage.Value * 100}% TOTAL damage</style>, once every <style=cIsUtility>{ignitionCooldownTime.Value}s</style>{cooldownStack}. Ignite effects deal <style=cIsDamage>{ignitionBurnBonus.Value * 100f}%</style> <style=cStack>(+{ignitionBurnBonus.Value * 100f}% per stack)</style> more damage over time.";
                LanguageAPI.Add("ITEM_STRENGTHENBURN_DESC", desc);

                string pickup = $"Ignite enemies on hit. Your ignite effects deal {ignitionBurnBonus.Value * 100}% more damage.";
                LanguageAPI.Add("ITEM_STRENGTHENBURN_PICKUP", pickup);
            }

            // Reaper
            if (scytheEnable.Value)
            {
                // Healing on crit is changed by an IL patch to GlobalEventManager.OnCrit. The "+5%
                // crit chance" in the text is a literal, not a config value.
                IL.RoR2.GlobalEventManager.OnCrit += IL_OnCritHeal;

                string desc = $"Gain <style=cIsDamage>+5% crit chance</style>. <style=cIsDamage>Critical strikes</style> <style=cIsHealing>heal</style> you for <style=cIsHealing>{scytheHeal.Value}</style> <style=cStack>(+{scytheHealStack.Value} per stack)</style> <style=cIsHealing>health</style>, with a <style=cIsUtility>{scytheCooldownTime.Value}s</style> cooldown between uses.";
                LanguageAPI.Add("ITEM_HEALONCRIT_DESC", desc);
            }

            // Infusion
            if (infusionEnable.Value)
            {
                // There is no hook in this block; only text is replaced. The per-kill speed is
                // printed raw as a percentage, while the cap multiplies the same value by 100,
                // which equals 100 kills' worth. For example, infusionSpeed 0.5 reads "0.5%" per
                // kill and a "50%" maximum.
                string desc = $"Killing an enemy permanently increases your <style=cIsHealing>health</style> by <style=cIsHealing>1</style> <style=cStack>(+1 per stack)</style> and <style=cIsUtility>movement speed</style> by <style=cIsUtility>{infusionSpeed.Value}%</style> <style=cStack>(+{infusionSpeed.Value}% per stack)</style>, up to a <style=cIsHealing>maximum</style> of <style=cIsHealing>100 <style=cStack>(+100 per stack)</style> health</style> and <style=cIsUtility>{infusionSpeed.Value * 100}% <style=cStack>(+{infusionSpeed.Value * 100}% per stack)</style> movement speed</style>.";
                LanguageAPI.Add("ITEM_INFUSION_DESC", desc);

                string pickup = $"Killing an enemy permanently increases your maximum health and movement speed.";
                LanguageAPI.Add("ITEM_INFUSION_PICKUP", pickup);
            }

            // Superconductor
            if (faradayEnable.Value)
            {
                // UpdateFaradayStats runs before the charge, discharge and radius hooks are
                // attached, so it takes effect before any of them can fire.
                UpdateFaradayStats();

                IL.RoR2.Items.JumpDamageStrikeBodyBehavior.UpdateCharge += IL_FaradayCharge;
                IL.RoR2.Items.JumpDamageStrikeBodyBehavior.DischargeEffects += IL_FaradayDischarge;
                // GetRadius is wrapped by an On. detour. OnFaradayGetRadius therefore decides the
                // discharge radius, using the original method as it chooses.
                On.RoR2.Items.JumpDamageStrikeBodyBehavior.GetRadius += OnFaradayGetRadius;

                string charge = GetStackDesc(faradayChargeStack.Value * 100, "%");
                string damage = GetStackDesc(faradayDamageStack.Value * 100, "%");
                string radiusStack = GetStackDesc(faradayRadiusStack.Value, "m");
                // The distance per charge step is 4 divided by faradayCharge. For example,
                // faradayCharge 0.5 renders "For every 8m". A value of 0 would divide by zero in
                // this text.
                string desc = $"For every <style=cIsUtility>{4f/faradayCharge.Value}m</style> traveled, gain <style=cIsUtility>+{faradaySpeedJumpCap.Value}%</style>{charge} <style=cIsUtility>movement speed</style> and <style=cIsUtility>jump height</style>, up to a maximum of <style=cIsUtility>{faradaySpeedJumpCap.Value * 100}%</style>. Jumping at <style=cIsUtility>25%</style> charge or higher creates an <style=cIsDamage>explosive discharge</style> for up to <style=cIsDamage>{faradayDamage.Value * 100}%{damage} damage</style> in up to a <style=cIsUtility>{faradayRadius.Value}m</style>{radiusStack} radius, based on the amount of charge consumed.";
                LanguageAPI.Add("ITEM_JUMPDAMAGESTRIKE_DESC", desc);
            }

            // Unstable Transmitter
            if (transmitterEnable.Value)
            {
                // Start, TryAdd, Update and OnDisable of TeleportOnLowHealthBehavior are wrapped
                // here, and TryProc by the manual Hook below. Each gets its own numbered handler.
                // The low-health pulse is then applied through the two IL patches on
                // TakeDamageProcess and DoWarp.
                On.RoR2.TeleportOnLowHealthBehavior.Start += RemoveOldTransmitterBehaviour1;
                On.RoR2.TeleportOnLowHealthBehavior.TryAdd += RemoveOldTransmitterBehaviour2;
                On.RoR2.TeleportOnLowHealthBehavior.Update += RemoveOldTransmitterBehaviour3;
                // TryProc is selected by its (HealthComponent, int, bool) signature. The Func's
                // last type argument is bool, so the handler supplies the proc result in place of
                // the original's.
                MethodInfo transmitterProc = AccessTools.Method(typeof(TeleportOnLowHealthBehavior), "TryProc", new Type[] { typeof(HealthComponent), typeof(int), typeof(bool) });
                hooks.Add(new Hook(transmitterProc, new Func<Func<HealthComponent, int, bool, bool>, HealthComponent, int, bool, bool>(RemoveOldTransmitterBehaviour4)));
                On.RoR2.TeleportOnLowHealthBehavior.OnDisable += RemoveOldTransmitterBehaviour5;
                IL.RoR2.HealthComponent.TakeDamageProcess += IL_TransmitterProcess;
                IL.RoR2.HealthComponent.DoWarp += IL_TransmitterWarp;

                string pulse = "";
                // The pulse sentence is appended only for a positive per-enemy barrier. Its
                // leading space keeps it separate from the sentence before it.
                if (transmitterPulseBarrier.Value > 0)
                {
                    pulse = $" Gain an additional <style=cIsHealing>{transmitterPulseBarrier.Value * 100}% barrier</style> for each enemy hit by the pulse.";
                }

                string desc = $"Upon dropping below <style=cIsHealth>25% health</style>, release a pulse within <style=cIsUtility>{transmitterPulseRadius.Value}m</style> that grants you <style=cIsHealing>{transmitterBarrier.Value * 100}% barrier</style> and <style=cIsUtility>teleports enemies away</style>.{pulse} Can be used <style=cIsUtility>1 <style=cStack>(+1 per stack)</style> times</style> every <style=cIsUtility>{transmitterCooldown.Value}s</style>.";
                LanguageAPI.Add("ITEM_TELEPORTONLOWHEALTH_DESC", desc);

                string pickup = $"On low health, release a pulse that teleports enemies and grants you a barrier. ";
                LanguageAPI.Add("ITEM_TELEPORTONLOWHEALTH_PICKUP", pickup);

                // The consumed variant has its own pickup token. Its text reuses
                // transmitterCooldown, so both items show the same wait.
                string consumedPickup = $"After {transmitterCooldown.Value}s, transforms into an Unstable Transmitter.";
                LanguageAPI.Add("ITEM_TELEPORTONLOWHEALTHCONSUMED_PICKUP", consumedPickup);
            }

            // Bandolier
            if (bandolierEnable.Value)
            {
                // Ammo pack drops come from an IL patch to OnCharacterDeath.
                // AmmoPickup.OnTriggerStay is wrapped so that picking one up can be handled by
                // OnAmmoTrigger.
                IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_BandolierDeath;
                On.RoR2.AmmoPickup.OnTriggerStay += OnAmmoTrigger;

                string speed = "";
                // The attack speed sentence is added only when bandolierSpeed is positive. For
                // example, 0.05 adds "+5% attack speed" per stack of spare ammunition.
                if (bandolierSpeed.Value > 0)
                {
                    speed = $" Additionally, gain <style=cIsDamage>+{bandolierSpeed.Value * 100}% attack speed</style> per stack of <style=cIsUtility>spare ammunition</style>.";
                }

                string desc = $"<style=cIsUtility>{bandolierChance.Value}% chance</style> on kill to drop an <style=cIsUtility>ammo pack</style> that grants <style=cIsUtility>{bandolierStocks.Value} <style=cStack>(+{bandolierStocks.Value} per stack)</style> spare ammunition</style> when picked up. Using your last charge of a skill consumes a stack of <style=cIsUtility>spare ammunition</style>, <style=cIsHealing>instantly recharging it</style>.{speed}";
                LanguageAPI.Add("ITEM_BANDOLIER_DESC", desc);

                string pickup = "Chance to gain spare ammunition on kill that recharges skills when empty. ";
                LanguageAPI.Add("ITEM_BANDOLIER_PICKUP", pickup);
            }

            // Death Mark
            if (markEnable.Value)
            {
                // ProcDeathMark is wrapped to change how the mark is applied. The damage bonus and
                // on-hit chance come from IL patches to TakeDamageProcess and ProcessHitEnemy.
                On.RoR2.GlobalEventManager.ProcDeathMark += OnProcDeathMark;
                IL.RoR2.HealthComponent.TakeDamageProcess += IL_DeathMarkProcessDamage;
                IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_DeathMarkProcessHit;

                // markChance is printed as a raw percentage and markDamage as a fraction times
                // 100. For example, markChance 10 and markDamage 0.1 read "10% chance" and "10%
                // for each debuff".
                string desc = $"<style=cIsDamage>{markChance.Value}% chance</style> when hitting an enemy to <style=cDeath>mark them for death</style>, increasing all damage that they take by <style=cIsDamage>{markDamage.Value * 100}% for each debuff applied to them</style> <style=cStack>(up to a maximum of 10)</style>. Lasts for <style=cIsUtility>{markDuration.Value}s</style> <style=cStack>(+{markDurationStack.Value}s per stack)</style>.";
                LanguageAPI.Add("ITEM_DEATHMARK_DESC", desc);

                string pickup = "Chance on hit to mark enemies for death, increasing the damage they take for each debuff.";
                LanguageAPI.Add("ITEM_DEATHMARK_PICKUP", pickup);
            }

            // Chargefield
            if (finEnable.Value)
            {
                // KnockbackFinBodyBehavior.FixedUpdate is wrapped by OnRemoveFinBehaviour. The
                // chance, armor bypass and knockback come from the TakeDamageProcess IL patch.
                On.RoR2.KnockbackFinBodyBehavior.FixedUpdate += OnRemoveFinBehaviour;
                IL.RoR2.HealthComponent.TakeDamageProcess += IL_FinProcessDamage;

                string desc = $"<style=cIsUtility>{finChance.Value}% chance</style> for your hits to <style=cIsDamage>bypass armor</style> and deal <style=cIsDamage>{finDamage.Value * 100}% <style=cStack>(+{finDamage.Value * 100}% per stack)</style></style> more damage, while also <style=cIsUtility>knocking foes away</style>. Knockback force scales based on the <style=cIsDamage>amount of damage dealt</style>. Airborne enemies are knocked downwards instead.";
                LanguageAPI.Add("ITEM_KNOCKBACKHITENEMIES_DESC", desc);

                string pickup = "Chance for hits to bypass armor and knock foes away.";
                LanguageAPI.Add("ITEM_KNOCKBACKHITENEMIES_PICKUP", pickup);
            }

            // Runic Lens
            if (stealthEnable.Value)
            {
                // Three hooks cover this item. PhasingBodyBehavior.FixedUpdate is wrapped, damage
                // is patched in TakeDamageProcess, and OnBuffFinalStackLost lets the handler act
                // when a buff's last stack is removed.
                On.RoR2.Items.PhasingBodyBehavior.FixedUpdate += OnPhasingBodyUpdate;
                IL.RoR2.HealthComponent.TakeDamageProcess += IL_StealthProcessDamage;
                On.RoR2.CharacterBody.OnBuffFinalStackLost += OnStealthLost;

                // The stack cooldown is a fraction that shortens the cooldown, so it is shown as
                // negative. For example, 0.1 is passed as -10 with a "%" suffix.
                string cooldown = GetStackDesc(stealthCooldownStack.Value * -100, "%");
                string desc = $"Falling below <style=cIsHealth>{stealthThreshold.Value * 100}% health</style> causes you to gain <style=cIsUtility>40% movement speed</style> and <style=cIsUtility>invisibility</style> for <style=cIsUtility>5s</style>, with a <style=cIsUtility>{stealthCooldown.Value}s</style>{cooldown} cooldown between uses. You deal <style=cIsDamage>{stealthDamage.Value * 100}% <style=cStack>(+{stealthDamage.Value * 100}% per stack)</style></style> more damage while <style=cIsUtility>invisible</style>, and for <style=cIsUtility>{stealthWindow.Value}s afterwards</style>.";
                LanguageAPI.Add("ITEM_PHASING_DESC", desc);

                string pickup = "Turn invisible at low health. Deal more damage while invisible.";
                LanguageAPI.Add("ITEM_PHASING_PICKUP", pickup);
            }

            // Chrono
            if (chronoEnable.Value)
            {
                // The only hook is an IL patch to ProcessHitEnemy. The 60% slow in the text is a
                // literal; duration, recharge and radius come from config.
                IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ChronoProcessHit;

                string desc = $"<style=cIsUtility>Slow</style> enemy movement speed on hit by <style=cIsUtility>60%</style> for <style=cIsUtility>{chronoDuration.Value}s</style>. Your <style=cIsUtility>skills</style> recharge <style=cIsHealing>{chronoRecharge.Value * 100}% <style=cStack>(+{chronoRecharge.Value * 100}% per stack)</style> faster</style> for each <style=cIsUtility>slowed</style> enemy within <style=cIsUtility>{chronoRadius.Value}m</style> of you.";
                LanguageAPI.Add("ITEM_SLOWONHIT_DESC", desc);

                string pickup = "Slow enemies on hit. Your skills recharge faster for each nearby slowed enemy.";
                LanguageAPI.Add("ITEM_SLOWONHIT_PICKUP", pickup);
            }

            // Tome
            if (tomeEnable.Value)
            {
                // OnInteractionsGlobal is a static event raised for interactions, which drives the
                // interactable half of the proc. The kill half is the IL patch to
                // OnCharacterDeath.
                GlobalEventManager.OnInteractionsGlobal += OnTomeInteraction;
                IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_TomeDeath;

                // tomeChance is printed as a raw percentage. The "25 gold" base in the text is a
                // literal.
                string desc = $"<style=cIsUtility>{tomeChance.Value}%</style> <style=cStack>(+{tomeChance.Value}% per stack)</style> chance when killing an enemy or activating an interactable to drop treasure worth <style=cIsDamage>25 gold</style>. <style=cIsUtility>Scales over time.</style>";
                LanguageAPI.Add("ITEM_BONUSGOLDPACKONKILL_DESC", desc);

                string pickup = "Chance when killing enemies or opening chests to gain treasure.";
                LanguageAPI.Add("ITEM_BONUSGOLDPACKONKILL_PICKUP", pickup);
            }

            // Daisy
            if (daisyEnable.Value)
            {
                // The detour targets the IsBodyInChargingRadius overload taking a
                // HoldoutZoneController, a Vector3, a float and a CharacterBody, named after its
                // parameter types. The next four lines change the heal nova's entity states: the
                // pulse entry is IL-patched, and the generator's OnEnter, FixedUpdate and Pulse
                // are wrapped.
                On.RoR2.HoldoutZoneController.IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody += OnHoldoutInRadius;
                IL.EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse.OnEnter += IL_DaisyNovaEnter;
                On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.OnEnter += OnDaisyEnter;
                On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.FixedUpdate += OnDaisyUpdate;
                On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.Pulse += OnDaisyPulse;

                // The heal values are fractions shown times 100. For example, daisyHeal 0.05 reads
                // "restore 5%".
                string desc = $"At the start of each <style=cIsDamage>teleporter event</style>, all allies within the area get <style=cIsHealing>fully healed</style>. Additionally, all allies inside teleporter zones <style=cIsHealing>restore {daisyHeal.Value * 100}% <style=cStack>(+{daisyHealStack.Value * 100}% per stack)</style></style> of their <style=cIsHealth>missing health</style> every second.";
                LanguageAPI.Add("ITEM_TPHEALINGNOVA_DESC", desc);

                string pickup = $"Fully heal allies at the start of teleporter events. Standing inside of a holdout zone heals you over time.";
                LanguageAPI.Add("ITEM_TPHEALINGNOVA_PICKUP", pickup);
            }

            // Raincoat
            if (raincoatEnable.Value)
            {
                // TryApplyOverride and FixedUpdate of ImmuneToDebuffBehavior are both wrapped,
                // covering the debuff trigger and per-tick updates.
                On.RoR2.Items.ImmuneToDebuffBehavior.TryApplyOverride += OnRaincoatOverride;
                On.RoR2.Items.ImmuneToDebuffBehavior.FixedUpdate += OnRaincoatUpdate;

                string desc = $"After getting inflicted with a <style=cIsDamage>debuff</style>, gain <style=cIsHealing>{raincoatBarrier.Value * 100}% barrier</style> and <style=cIsUtility>{raincoatDuration.Value}s</style> of <style=cIsUtility>invulnerability</style>. Repeatable once every <style=cIsUtility>{raincoatCooldownTime.Value}s</style> <style=cStack>(-{raincoatCooldownStack.Value * 100}% per stack)</style>.";
                LanguageAPI.Add("ITEM_IMMUNETODEBUFF_DESC", desc);

                string pickup = "Whenever you get debuffed, gain temporary barrier and invulnerability.";
                LanguageAPI.Add("ITEM_IMMUNETODEBUFF_PICKUP", pickup);

                // The barrier decay hook is attached only when BubbetsItems is absent. When it is
                // present, GetBarrierDecayRate is not wrapped here.
                if (!HasBubbetsItems)
                {
                    On.RoR2.HealthComponent.GetBarrierDecayRate += OnGetBarrierDecayRate;
                }
            }

            // Warbonds
            if (warbondsEnable.Value)
            {
                // GetItemDef of BarrageOnBossBehaviour is hooked with a Func<ItemDef> that has no
                // instance parameter, so the target is static. RemoveItemBehaviour receives the
                // original and returns the ItemDef that the behavior sees. The conductor block
                // reuses the same handler.
                MethodInfo warbondsItem = AccessTools.Method(typeof(BarrageOnBossBehaviour), "GetItemDef");
                hooks.Add(new Hook(warbondsItem, new Func<Func<ItemDef>, ItemDef>(RemoveItemBehaviour)));

                string stack = GetStackDesc(warbondsDamageStack.Value * 100, "%");
                string desc = $"For every <style=cIsDamage>{warbondsGoldCost.Value} gold</style> that you spend, load <style=cIsDamage>1 <style=cStack>(+1 per stack)</style> barrage</style>. Whenever an elite or boss monster spawns, one of your <style=cIsDamage>barrages</style> automatically fires at them for <style=cIsDamage>{warbondsDamage.Value * 100}%{stack}</style> base damage. <style=cIsUtility>Gold requirement scales over time</style>.";
                LanguageAPI.Add("ITEM_BARRAGEONBOSS_DESC", desc);

                string pickup = "Spending gold loads barrages that launch at powerful targets.";
                LanguageAPI.Add("ITEM_BARRAGEONBOSS_PICKUP", pickup);
            }

            // ICBM
            if (icbmEnable.Value)
            {
                // Missile firing is patched at four call sites: two drone weapon states, the void
                // missile path in ProcessHitEnemy, and the MissileUtils.FireMissile overload
                // picked by its full parameter-list name.
                IL.EntityStates.Drone.DroneWeapon.FireMissileBarrage.FireMissile += IL_DroneWeaponFireMissile;
                IL.EntityStates.Drone.Command.CommandFireMissiles.FireMissile += IL_DroneCommandFireMissile;
                IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_VoidFireMissile;
                IL.RoR2.MissileUtils.FireMissile_Vector3_CharacterBody_ProcChainMask_GameObject_float_bool_GameObject_DamageColorIndex_Vector3_float_bool += IL_FireMissile;
                MethodInfo icbmDamage = AccessTools.Method(typeof(MissileUtils), "GetMoreMissileDamageMultiplier");
                // GetMoreMissileDamageMultiplier takes an int and returns a float. OnMissileDamage
                // receives the original and the int, and supplies the multiplier instead.
                hooks.Add(new Hook(icbmDamage, new Func<Func<int, float>, int, float>(OnMissileDamage)));

                string cooldown = GetStackDesc(icbmCooldownStack.Value * -100, "%");
                string damage = GetStackDesc(icbmDamageStack.Value * 100, "%");
                // The local MethodInfo named icbmDamage declared above hides the config field of
                // the same name, so this. is needed to reach the config value here.
                string desc = $"Any <style=cIsDamage>missiles</style> that you fire are <style=cIsDamage>doubled</style>. Every <style=cIsUtility>{icbmCooldown.Value}s{cooldown}</style> while in combat, automatically fire a <style=cIsDamage>seeking missile</style> that deals <style=cIsDamage>{this.icbmDamage.Value * 100}%{damage}</style> base damage.";
                LanguageAPI.Add("ITEM_MOREMISSILE_DESC", desc);

                string pickup = "Missiles are doubled. Automatically fire missiles while in combat.";
                LanguageAPI.Add("ITEM_MOREMISSILE_PICKUP", pickup);
            }

            // Jade Elephant Tusk
            if (knurlEnable.Value)
            {
                // Only the knurl's stat changes in RecalculateStats are patched. The text below
                // shows per-level health and regen taken from config.
                IL.RoR2.CharacterBody.RecalculateStats += IL_RemoveKnurlStats;

                string desc = $"Gain <style=cIsHealing>{knurlHP.Value} <style=cStack>(+{knurlHP.Value} per stack)</style> maximum health</style> and <style=cIsHealing>{knurlRegen.Value} hp/s <style=cStack>(+{knurlRegen.Value} hp/s per stack)</style> health regeneration</style> per level.";
                LanguageAPI.Add("ITEM_KNURL_DESC", desc);

                string pickul = "Increases health and regeneration per level.";
                LanguageAPI.Add("ITEM_KNURL_PICKUP", pickul);
            }

            // Genesis Loop
            if (genesisEnable.Value)
            {
                // Charge gain comes from wrapping ReadyState.OnDamaged. RechargeState.FixedUpdate
                // is also wrapped, changing the recharge phase of the nova's state machine.
                On.EntityStates.VagrantNovaItem.RechargeState.FixedUpdate += OnGenesisRechargeUpdate;
                On.EntityStates.VagrantNovaItem.ReadyState.OnDamaged += OnGenesisReadyDamaged;

                // Charge per 1% of health lost is printed as a raw percentage. For example,
                // genesisCharge 2 reads "2%" per 1% lost. The 6000% nova damage is fixed text.
                string desc = $"Whenever you take damage, gain <style=cIsUtility>{genesisCharge.Value}% <style=cStack>(+{genesisChargeStack.Value}% per stack)</style> charge</style> for every <style=cIsHealth>1% total health lost</style>. Once <style=cIsUtility>fully charged</style>, release a massive nova that deals <style=cIsDamage>6000% base damage</style>.";
                LanguageAPI.Add("ITEM_NOVAONLOWHEALTH_DESC", desc);

                string pickup = "Fire an electric nova after taking enough damage.";
                LanguageAPI.Add("ITEM_NOVAONLOWHEALTH_PICKUP", pickup);
            }

            // Beetle Gland
            if (glandEnable.Value)
            {
                // The only hook is an IL patch to BeetleGlandBodyBehavior.FixedUpdate. The 30s
                // interval and guard counts in the text are literals.
                IL.RoR2.Items.BeetleGlandBodyBehavior.FixedUpdate += IL_BeetleUpdate;

                string desc = $"Every 30s, summon an <style=cIsUtility>Elite Beetle Guard</style>. Can have up to <style=cIsUtility>1</style> <style=cStack>(+1 per stack)</style> Guards at a time.";
                LanguageAPI.Add("ITEM_BEETLEGLAND_DESC", desc);

                string pickup = "Recruit an Elite Beetle Guard.";
                LanguageAPI.Add("ITEM_BEETLEGLAND_PICKUP", pickup);
            }

            // Planula
            if (planulaEnable.Value)
            {
                // All embryo behavior is done through an IL patch to TakeDamageProcess. Healing
                // can therefore happen inside the damage pass itself.
                IL.RoR2.HealthComponent.TakeDamageProcess += IL_PlanulaDamageProcess;

                string maxText = GetStackDesc(planulaMaxStack.Value, "");
                string intervalText = GetStackDesc(planulaIntervalStack.Value * -100, "%");
                // The heal scales with stacks consumed. For example, planulaFlatHeal 10,
                // planulaPercentHeal 0.05 and 3 stacks describe (10 + 5% of max health) times 3.
                string desc = $"Gain <style=cIsHealing>1 embryo stack</style> every <style=cIsUtility>{planulaInterval.Value}s</style>{intervalText}, up to a maximum of <style=cIsHealing>{planulaMax.Value}</style>{maxText}. Whenever you're about to take damage, all of your <style=cIsHealing>embryo stacks</style> are consumed to instantly restore <style=cIsHealing>{planulaFlatHeal.Value} health</style> plus <style=cIsHealing>{planulaPercentHeal.Value * 100}% of your maximum health</style>, multiplied by the number of stacks consumed.";
                LanguageAPI.Add("ITEM_PARENTEGG_DESC", desc);

                string pickup = "Heal immediately before taking damage.";
                LanguageAPI.Add("ITEM_PARENTEGG_PICKUP", pickup);
            }

            // Conductor
            if (conductorEnable.Value)
            {
                // Stats and damage are IL-patched. DroneShockDamageBodyBehavior.GetItemDef is
                // hooked with the same RemoveItemBehaviour handler used for warbonds.
                IL.RoR2.CharacterBody.RecalculateStats += IL_ConductorRecalcStats;
                IL.RoR2.HealthComponent.TakeDamageProcess += IL_ConductorDamageProcess;
                MethodInfo conductorItem = AccessTools.Method(typeof(DroneShockDamageBodyBehavior), "GetItemDef");
                hooks.Add(new Hook(conductorItem, new Func<Func<ItemDef>, ItemDef>(RemoveItemBehaviour)));

                string durationText = GetStackDesc(conductorDurationStack.Value, "s");
                string boostText = GetStackDesc(conductorBoostStack.Value * 100, "%");
                // conductorChance is a raw percentage per second of the skill's base cooldown. For
                // example, 10 with a 4s cooldown describes 10% times 4.
                string desc = $"Activating a non-primary skill has a <style=cIsDamage>{conductorChance.Value}%</style> chance per <style=cIsUtility>1s</style> of the skill’s base cooldown to release a wave of electricity that <style=cIsDamage>energizes</style> you and nearby allies for <style=cIsUtility>{conductorDuration.Value}s</style>{durationText}. Energized allies gain <style=cIsDamage>{conductorBoost.Value * 100}%</style>{boostText} increased <style=cIsDamage>attack speed</style>, <style=cIsUtility>movement speed</style>, and <style=cIsDamage>electrical damage</style>.";
                LanguageAPI.Add("ITEM_SHOCKDAMAGEAURA_DESC", desc);

                string pickup = "Activating a skill has a chance to energize nearby allies with increased speed and electrical damage.";
                LanguageAPI.Add("ITEM_SHOCKDAMAGEAURA_PICKUP", pickup);
            }

            // Void Glasses
            if (seerEnable.Value)
            {
                // The destroy runs only when seerHitPrefab is set. Transform.Find returns null
                // when no child named FakeDamageNumbers exists, so reading .gameObject would then
                // throw. The prefab must contain that child.
                if (seerHitPrefab != null)
                {
                    UnityEngine.Object.Destroy(seerHitPrefab.transform.Find("FakeDamageNumbers").gameObject);
                }

                // ProcessHitEnemy is wrapped by an On. detour here, as it is by the singularity
                // block. Each += adds its own detour layer, and TakeDamageProcess gets one more IL
                // patch.
                On.RoR2.GlobalEventManager.ProcessHitEnemy += OnSeerProcessHit;
                IL.RoR2.HealthComponent.TakeDamageProcess += IL_SeerDamageProcess;

                string desc = $"Gain a <style=cIsDamage>{seerChance.Value}%</style> <style=cStack>(+{seerChanceStack.Value}% per stack)</style> chance on hit to <style=cIsVoid>eradicate</style> enemies for <style=cIsDamage>9999%</style> base damage. <style=cIsVoid>Corrupts all Lens-Maker's Glasses</style>.";
                LanguageAPI.Add("ITEM_CRITGLASSESVOID_DESC", desc);

                // The pickup text carries its own style tags, unlike most other pickup strings
                // here, which are plain.
                string pickup = "Small chance on hit to <style=cIsVoid>eradicate</style> enemies for 9999% damage. <style=cIsVoid>Corrupts all Lens-Maker's Glasses</style>.";

                LanguageAPI.Add("ITEM_CRITGLASSESVOID_PICKUP", pickup);
            }

            // Void Gravity
            if (singularityEnable.Value)
            {
                // The same method gets both an On. detour and an IL patch. The IL change edits the
                // body, and the On. handler wraps whatever body results.
                On.RoR2.GlobalEventManager.ProcessHitEnemy += OnProcessSingularityBand;
                IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessSingularityBand;

                // The per-stack radius is in metres. Damage and its stack figure are fractions
                // shown times 100, and the 5s lifetime and 20s recharge are literals.
                string stack = GetStackDesc(singularityRadiusStack.Value, "m");
                string desc = $"Hits that deal <style=cIsDamage>more than {singularityThreshold.Value * 100}% damage</style> also fire a black hole that <style=cIsUtility>draws in enemies within {singularityRadius.Value}m</style>{stack}. Lasts for <style=cIsUtility>5s</style> before collapsing, dealing <style=cIsDamage>{singularityDamage.Value * 100}%</style> <style=cStack>(+{singularityDamageStack.Value * 100}% per stack)</style> TOTAL damage. Recharges every <style=cIsUtility>20</style> seconds. <style=cIsVoid>Corrupts all Runald's and Kjaro's Bands</style>.";
                LanguageAPI.Add("ITEM_ELEMENTALRINGVOID_DESC", desc);
            }

            // Mod support
            if (!HasStarstorm) Log.Warning("Starstorm2 Content Disabled");
            // Missing mods only log a warning; nothing below is skipped except the matching
            // compatibility initializer. Starstorm and FlatItemBuff get a warning but have no
            // initializer call in this method.
            if (!HasBubbetsItems) Log.Warning("BubbetsItems Content Disabled");
            if (!HasFlatItemBuff) Log.Warning("FlatItemBuff Content Disabled");
            if (!HasSeekingTheVoid) Log.Warning("SeekingTheVoid Content Disabled");
            if (!HasTooManyItems) Log.Warning("TooManyItems Content Disabled");
            if (!HasVanillaVoid) Log.Warning("VanillaVoid Content Disabled");
            if (!HasMeltdown) Log.Warning("Meltdown Content Disabled");
            if (!HasNautilus) Log.Warning("Nautilus Content Disabled");
            if (!HasRigsArsenal) Log.Warning("RigsArsenal Content Disabled");

            // Compatibility initializers run last, after every vanilla hook above is attached.
            // Their own hooks on the same methods are added after those.
            if (HasBubbetsItems)
            {
                BubbetsItemsChanges.Initialize();
            }
            if (HasSeekingTheVoid)
            {
                // SeekingTheVoidChanges is created as an instance and Initialize is called on that
                // object. The other compatibility classes are called statically. The instance is
                // not stored, so only what its Initialize attaches stays in effect.
                SeekingTheVoidChanges stvChanges = new SeekingTheVoidChanges();
                stvChanges.Initialize();
            }
            if (HasTooManyItems)
            {
                TooManyItemsChanges.Initialize();
            }
            if (HasVanillaVoid)
            {
                // HasVanillaVoid also decides, together with coreEnable, whether IL_ProcessHit was
                // attached earlier in this method.
                VanillaVoidChanges.Initialize();
            }
            if (HasMeltdown)
            {
                MeltdownChanges.Initialize();
            }
            if (HasNautilus)
            {
                NautilusChanges.Initialize();
            }
            if (HasRigsArsenal)
            {
                RigsArsenalChanges.Initialize();
            }
        }
    }
}
