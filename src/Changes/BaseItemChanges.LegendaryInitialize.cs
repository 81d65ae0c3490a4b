/*
 * Applies this mod's changes to top-rarity items at startup, one block per item, each guarded by
 * that item's enable setting in LegendaryConfigs. An enabled block registers hooks on the game's
 * methods and events, edits shared item assets or prefabs in place, and sets the item's
 * description and pickup text through LanguageAPI. The text is built from the same config values
 * the hooks read, so it matches the settings as they were when Initialize ran. Detours built with
 * MonoMod's Hook class go into the shared Main.hooks list. Several blocks attach IL manipulators
 * to the same game methods, and these stack in the order they are registered here.
 */
using GalvoVel.Modules;
using HarmonyLib;
using MonoMod.RuntimeDetour;
using R2API;
using RoR2;
using RoR2.Items;
using RoR2.Projectile;
using RoR2.CharacterAI;
using UnityEngine;
using UnityEngine.AddressableAssets;
using System;
using System.Collections.Generic;
using System.Linq;

using static GalvoVel.Changes.Configs;
using static GalvoVel.Changes.Main;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class LegendaryItemChanges
        {
            /// <summary>
            /// Reads every enable flag once. An item whose flag is false when this runs is never
            /// hooked, and nothing here unhooks later. A second call would subscribe every handler
            /// again and append duplicate tags, because += and List.Add never check for an existing
            /// entry.
            /// </summary>
            public void Initialize()
            {
                // Ben's Raincoat
                if (LegendaryConfigs.raincoatEnable.Value)
                {
                    // On-style hooks pass the original method to the handler as a delegate, so the
                    // handler decides whether and when the game's own logic still runs.
                    On.RoR2.Items.ImmuneToDebuffBehavior.TryApplyOverride += OnRaincoatOverride;
                    // FixedUpdate runs every physics tick, so this handler runs once per tick for
                    // each live ImmuneToDebuffBehavior.
                    On.RoR2.Items.ImmuneToDebuffBehavior.FixedUpdate += OnRaincoatUpdate;

                    // Each config fraction is multiplied by 100 for display. For example,
                    // raincoatBarrier 0.2 shows as "20% barrier" and raincoatCooldownStack 0.1
                    // shows as "(-10% per stack)". The minus sign is written into the text, not
                    // carried by the value.
                    string raincoatDesc = $"After getting inflicted with a <style=cIsDamage>debuff</style>, gain <style=cIsHealing>{LegendaryConfigs.raincoatBarrier.Value * 100}% barrier</style> and <style=cIsUtility>{LegendaryConfigs.raincoatDuration.Value}s</style> of <style=cIsUtility>invulnerability</style>. Repeatable once every <style=cIsUtility>{LegendaryConfigs.raincoatCooldownTime.Value}s</style> <style=cStack>(-{LegendaryConfigs.raincoatCooldownStack.Value * 100}% per stack)</style>.";
                    // LanguageAPI.Add registers this text under the game's existing token, so it
                    // replaces the built-in description wherever that token is looked up.
                    LanguageAPI.Add("ITEM_IMMUNETODEBUFF_DESC", raincoatDesc);

                    // The pickup line is fixed text and reads no config values.
                    string raincoatPickup = "Whenever you get debuffed, gain temporary barrier and invulnerability.";
                    LanguageAPI.Add("ITEM_IMMUNETODEBUFF_PICKUP", raincoatPickup);
                }

                // Warbonds
                if (LegendaryConfigs.warbondsEnable.Value)
                {
                    // GetItemDef is looked up by name as a string, so AccessTools returns null if
                    // the type has no method of that name.
                    var getItemDefMethod = AccessTools.Method(typeof(BarrageOnBossBehaviour), "GetItemDef");
                    // The lambda signature follows MonoMod's Hook convention: the first parameter
                    // is the original method as a Func<ItemDef>, and the return value replaces its
                    // result. The Hook is applied when it is constructed, and it is kept in the
                    // shared Main.hooks list.
                    Main.hooks.Add(new Hook(getItemDefMethod, new Func<Func<ItemDef>, ItemDef>(RemoveItemBehaviour)));

                    // GetStackDesc receives the per-stack amount already scaled to percent, for
                    // example 0.5 becomes 50. Its result is spliced directly after the base value
                    // in the description below.
                    string warbondsStack = Utils.GetStackDesc(LegendaryConfigs.warbondsDamageStack.Value * 100, "%");
                    // Only the gold cost and the two damage figures come from config. The "+1 per
                    // stack" barrage count and the time-scaling note are fixed text.
                    string warbondsDesc = $"For every <style=cIsDamage>{LegendaryConfigs.warbondsGoldCost.Value} gold</style> that you spend, load <style=cIsDamage>1 <style=cStack>(+1 per stack)</style> barrage</style>. Whenever an elite or boss monster spawns, one of your <style=cIsDamage>barrages</style> automatically fires at them for <style=cIsDamage>{LegendaryConfigs.warbondsDamage.Value * 100}%{warbondsStack}</style> base damage. <style=cIsUtility>Gold requirement scales over time</style>.";
                    LanguageAPI.Add("ITEM_BARRAGEONBOSS_DESC", warbondsDesc);

                    string warbondsPickup = "Spending gold loads barrages that launch at powerful targets.";
                    LanguageAPI.Add("ITEM_BARRAGEONBOSS_PICKUP", warbondsPickup);
                }

                // Pocket I.C.B.M.
                if (LegendaryConfigs.icbmEnable.Value)
                {
                    // The Type array selects the FireMissile overload that takes a single
                    // FireProjectileInfo, so the lookup cannot match any other overload of the
                    // same name.
                    var fireMissileMethod = AccessTools.Method(typeof(MissileUtils), nameof(MissileUtils.FireMissile), new Type[] { typeof(FireProjectileInfo) });
                    // The handler receives the original FireMissile as an
                    // Action<FireProjectileInfo> along with the call's argument, so it can call
                    // the original any number of times, or not at all.
                    Main.hooks.Add(new Hook(fireMissileMethod, new Action<Action<FireProjectileInfo>, FireProjectileInfo>(OnMissileFire)));

                    // No parameter types are given here, so this name lookup relies on
                    // GetMoreMissileDamageMultiplier having a single overload.
                    var damageMultiplierMethod = AccessTools.Method(typeof(MissileUtils), nameof(MissileUtils.GetMoreMissileDamageMultiplier));
                    // The handler receives the original (int → float) function and its int
                    // argument, and its float return value replaces the multiplier the game
                    // computes.
                    Main.hooks.Add(new Hook(damageMultiplierMethod, new Func<Func<int, float>, int, float>(OnMissileDamage)));

                    // The cooldown stack value is multiplied by -100, so a reduction of 0.1
                    // reaches GetStackDesc as -10, which lets the suffix read as a decrease.
                    string icbmCooldownStack = Utils.GetStackDesc(LegendaryConfigs.icbmCooldownStack.Value * -100f, "%");
                    // The damage stack value keeps its positive sign, for example 0.5 becomes 50,
                    // and it is appended to the base damage percent.
                    string icbmDamageStack = Utils.GetStackDesc(LegendaryConfigs.icbmDamageStack.Value * 100f, "%");
                    string icbmDesc = $"Any <style=cIsDamage>missiles</style> that you fire are <style=cIsDamage>doubled</style>. Every <style=cIsUtility>{LegendaryConfigs.icbmCooldown.Value}s{icbmCooldownStack}</style> while in combat, automatically fire a <style=cIsDamage>seeking missile</style> that deals <style=cIsDamage>{LegendaryConfigs.icbmDamage.Value * 100}%{icbmDamageStack}</style> base damage.";

                    LanguageAPI.Add("ITEM_MOREMISSILE_DESC", icbmDesc);

                    string icbmPickup = "Missiles are doubled. Automatically fire missiles while in combat.";
                    LanguageAPI.Add("ITEM_MOREMISSILE_PICKUP", icbmPickup);
                }

                // Duplicator
                if (LegendaryConfigs.duplicatorEnable.Value)
                {
                    // This is an ordinary event subscription rather than a detour, so the handler
                    // runs after every character death on top of the game's own death handling.
                    GlobalEventManager.onCharacterDeathGlobal += OnDuplicatorDeath;
                    // The IL manipulator rewrites ItemDef.AttemptGrant's body, which every item
                    // grant goes through, not only grants of this item.
                    IL.RoR2.ItemDef.AttemptGrant += IL_GrantTempItem;
                    // With duplicatorCompat on, the decay-duration IL edit is skipped and the
                    // game's own duration calculation stays untouched. The death handler and the
                    // grant edit above still apply either way.
                    if (!LegendaryConfigs.duplicatorCompat.Value) IL.RoR2.Items.DuplicatorBehavior.CalculateNewItemDecayDuration += IL_Duplicator; 

                    // duplicatorDuration fills both the base and the per-stack figure, so 5 shows
                    // as "5s (+5s per stack)".
                    string duplicatorDesc = $"<style=cIsDamage>{LegendaryConfigs.duplicatorDropChance.Value}% chance</style> on kill for a random <style=cIsUtility>temporary item</style> to drop. You get an <style=cIsHealing>extra copy</style> of any <style=cIsTemporary>temporary items</style> you pick up, and your <style=cIsUtility>temporary items</style> last an additional <style=cIsDamage>{LegendaryConfigs.duplicatorDuration.Value}s</style> <style=cStack>(+{LegendaryConfigs.duplicatorDuration.Value}s per stack)</style>.";

                    LanguageAPI.Add("ITEM_DUPLICATOR_DESC", duplicatorDesc);

                    string duplicatorPickup = $"Duplicate all temporary items you pick up. Monsters drop temporary items on death.";
                    LanguageAPI.Add("ITEM_DUPLICATOR_PICKUP", duplicatorPickup);
                }

                // Wake of Vultures
                if (LegendaryConfigs.vultureEnable.Value)
                {
                    // add tags
                    ItemDef headhunter = Addressables.LoadAssetAsync<ItemDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_HeadHunter.HeadHunter_asset).WaitForCompletion();
                    // UnityEngine.Object's implicit bool is false for a null or destroyed asset,
                    // so the tag edit is skipped when the load fails.
                    if (headhunter)
                    {
                        // ItemDef.tags is an array, so the tags are copied to a list, extended and
                        // written back. Changing the copy alone would not touch the asset.
                        List<ItemTag> headhunterTags = headhunter.tags.ToList();
                        // List.Add does not check for duplicates, so Damage is appended even if
                        // the asset already carries it.
                        headhunterTags.Add(ItemTag.Damage);
                        headhunter.tags = headhunterTags.ToArray();
                    }

                    // This is one of several IL manipulators placed on
                    // GlobalEventManager.OnCharacterDeath in this method. Each receives the body
                    // as already edited by the manipulators registered before it.
                    IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_EliteDeath;
                    // This runs in addition to the IL edit above: the IL edit changes the game's
                    // own death routine, while this handler runs afterwards as a separate
                    // listener.
                    GlobalEventManager.onCharacterDeathGlobal += OnEliteDeath;

                    // The boolean picks which clause goes into the description. When vultureHeal
                    // is true the text promises healing, otherwise barrier, with the same
                    // vultureHealPercent×100 figure in both clauses.
                    string vultureHealStat = LegendaryConfigs.vultureHeal.Value ? $"heal for <style=cIsHealing>{LegendaryConfigs.vultureHealPercent.Value * 100}% of your total health</style> and gain" : $"gain <style=cIsHealing>{LegendaryConfigs.vultureHealPercent.Value * 100}% barrrier</style> and";
                    // vultureEliteDamage and vultureDropChance each fill both the base and the
                    // per-stack figure. For example, 0.2 shows as "20% (+20% per stack)".
                    string vultureDesc = $"You deal <style=cIsDamage>{LegendaryConfigs.vultureEliteDamage.Value * 100}%</style> <style=cStack>(+{LegendaryConfigs.vultureEliteDamage.Value * 100}% per stack)</style> more damage to <style=cIsDamage>elites</style> above <style=cIsDamage>50% health</style>. Upon killing an <style=cIsDamage>elite monster</style>, {vultureHealStat} a <style=cIsUtility>{LegendaryConfigs.vultureDropChance.Value}%</style> <style=cStack>(+{LegendaryConfigs.vultureDropChance.Value}% per stack)</style> chance for the monster's <style=cIsDamage>elite aspect</style> to drop.";
                    
                    LanguageAPI.Add("ITEM_HEADHUNTER_DESC", vultureDesc);

                    string vulturePickup = $"Deal more damage to elites above half health. Chance for elites to drop their powers on death.";
                    LanguageAPI.Add("ITEM_HEADHUNTER_PICKUP", vulturePickup);

                }

                // Ceremonial Dagger
                if (LegendaryConfigs.daggerEnable.Value)
                {
                    // Dagger damage is changed by rewriting the shared OnCharacterDeath body, not
                    // by a separate event subscription.
                    IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_DaggerDeath;

                    // The dagger count of 3 is fixed text. Only the base and per-stack damage read
                    // config.
                    string daggerDesc = $"Killing an enemy fires out <style=cIsDamage>3</style> <style=cIsDamage>homing daggers</style> that deal <style=cIsDamage>{LegendaryConfigs.daggerDamage.Value * 100}%</style> <style=cStack>(+{LegendaryConfigs.daggerDamageStack.Value * 100}% per stack)</style> base damage.";

                    LanguageAPI.Add("ITEM_DAGGER_DESC", daggerDesc);
                }

                // Runic Lens
                if (LegendaryConfigs.runicEnable.Value)
                {
                    // Only the damage calculation is detoured. The activation chance remains the
                    // game's own logic.
                    On.RoR2.MeteorAttackOnHighDamageBodyBehavior.CalculateDamage += OnRunicDamage;

                    // The 3% chance, 2000% damage and "+50% per stack" are fixed text. Only
                    // runicBonusDamage×100 comes from config.
                    string runicDesc = $"<style=cIsDamage>3%</style> chance on hit to call a meteor strike, dealing <style=cIsDamage>2000%</style> base damage. Every <style=cIsDamage>100%</style> attack damage dealt increases the activation chance by <style=cIsDamage>3%</style> <style=cStack>(+3% per stack)</style> and damage by <style=cIsDamage>{LegendaryConfigs.runicBonusDamage.Value * 100}%</style> <style=cStack>(+50% per stack)</style>.";

                    LanguageAPI.Add("ITEM_METEORATTACKONHIGHDAMAGE_DESC", runicDesc);
                }

                // Tesla Coil
                if (LegendaryConfigs.teslaEnable.Value)
                {
                    // The coil's per-tick FixedUpdate body is rewritten in place.
                    IL.RoR2.Items.ShockNearbyBodyBehavior.FixedUpdate += IL_TeslaUpdate;

                    // Target counts, the 0.5s interval and the 10-second switch-off are fixed
                    // text. Only teslaDamage comes from config.
                    string teslaDesc = $"Fire out <style=cIsDamage>lightning</style> that hits <style=cIsDamage>3</style> <style=cStack>(+2 per stack)</style> enemies for <style=cIsDamage>{LegendaryConfigs.teslaDamage.Value * 100}%</style> base damage every <style=cIsDamage>0.5s</style>. The Tesla Coil switches off every <style=cIsDamage>10 seconds</style>.";

                    LanguageAPI.Add("ITEM_SHOCKNEARBY_DESC", teslaDesc);
                }

                // Networked Suffering
                if (LegendaryConfigs.networkEnable.Value)
                {
                    // The handler wraps the method that adds damage to the pool, so its arguments
                    // or effect can be changed before the original runs.
                    On.RoR2.SharedSufferingManager.SendToDamagePool += OnNetworkSendToPool;

                    // Only networkDamage×100 comes from config. The infection count and the
                    // 3-second cadence are fixed text.
                    string networkDesc = $"Infect up to <style=cIsUtility>4 <style=cStack>(+2 per stack)</style></style> enemies with a computer virus that duplicates <style=cIsDamage>{LegendaryConfigs.networkDamage.Value * 100}% of all damage taken</style> and sends it to a global damage pool. Every 3 seconds, ALL infected enemies suffer <style=cIsDamage>100% pooled damage</style>.";
                    LanguageAPI.Add("ITEM_SHAREDSUFFERING_DESC", networkDesc);
                }

                // Sonorous Whispers
                if (LegendaryConfigs.sonorousEnable.Value)
                {
                    // spawn that mf in
                    CreateSonorousPrefab();
                    // Runs after CreateSonorousPrefab. Both run before any of the hooks below are
                    // registered, so they exist before the first stage is populated.
                    CreateSonorousSpawnCard();

                    // Registered after the prefab and spawn card exist, because scene population
                    // is the point where this item's shrine is placed.
                    On.RoR2.SceneDirector.PopulateScene += OnSonorousPopulateScene;
                    // Adds another manipulator to the shared OnCharacterDeath body alongside the
                    // other items' edits.
                    IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_RemoveSonorousKill;
                    // Stage.onStageStartGlobal fires once per stage start, and
                    // Inventory.onInventoryChangedGlobal fires on any inventory change. Together
                    // they cover both a new stage and the item being gained or lost mid-stage.
                    Stage.onStageStartGlobal += OnSonorousStart;
                    Inventory.onInventoryChangedGlobal += OnSonorousChanged;

                    // The asset is loaded synchronously with WaitForCompletion, so Initialize
                    // blocks until the load finishes.
                    ItemDef sonorousItemDef = Addressables.LoadAssetAsync<ItemDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC2_Items_ItemDropChanceOnKill.ItemDropChanceOnKill_asset).WaitForCompletion();
                    if (sonorousItemDef)
                    {
                        // Same copy-extend-write-back pattern as the other tag edits, because tags
                        // is an array.
                        List<ItemTag> sonorousTags = sonorousItemDef.tags.ToList();
                        sonorousTags.Add(ItemTag.BrotherBlacklist);
                        sonorousItemDef.tags = sonorousTags.ToArray(); // sorry bro but you are gamebreak
                    }

                    // sonorousChance is shown as a raw number followed by %, so a config value of
                    // 10 reads "10% chance".
                    string sonorousDesc = $"Spawns a <style=cIsHealing>unique shrine</style> on each stage that summons an <style=cIsDamage>elite boss monster</style> when used. Whenever a boss is killed, it has a <style=cIsDamage>{LegendaryConfigs.sonorousChance.Value}% chance</style> to drop a copy of its <style=cIsDamage>unique reward</style>, up to a maximum of <style=cIsUtility>1 <style=cStack>(+1 per stack)</style></style> times per stage. Drop chance is <style=cIsDamage>guaranteed</style> for elite bosses.";
                    LanguageAPI.Add("ITEM_ITEMDROPCHANCEONKILL_DESC", sonorousDesc);

                    string sonorousPickup = "Spawn a unique shrine on each stage that summons a powerful monster. Defeating powerful monsters has a chance to drop their unique reward.";
                    LanguageAPI.Add("ITEM_ITEMDROPCHANCEONKILL_PICKUP", sonorousPickup);
                }

                // Alien Head
                if (LegendaryConfigs.alienEnable.Value)
                {
                    // Edits stat recalculation. Laser Scope and Shatterspleen also attach
                    // manipulators to RecalculateStats, and they run in registration order.
                    IL.RoR2.CharacterBody.RecalculateStats += IL_RemoveAlienStats;

                    // The base and per-stack values come from separate configs. For example, 0.25
                    // and 0.1 show as "25% (+10% per stack)".
                    string alienDesc = $"Upon activating a non-primary skill, <style=cIsUtility>reduce the cooldowns</style> of all your other skills equal to <style=cIsUtility>{LegendaryConfigs.alienRecharge.Value * 100}% <style=cStack>(+{LegendaryConfigs.alienRechargeStack.Value * 100}% per stack)</style></style> of the activated skill’s cooldown.";
                    LanguageAPI.Add("ITEM_ALIENHEAD_DESC", alienDesc);

                    string alienPickup = $"Activating a skill reduces the cooldowns of your other skills.";
                    LanguageAPI.Add("ITEM_ALIENHEAD_PICKUP", alienPickup);
                }

                // Interstellar Desk Plant
                if (LegendaryConfigs.plantEnable.Value)
                {
                    // Adding the component to the prefab means every ward spawned from it
                    // afterwards carries a DeskPlantToken. It is added before the hooks below are
                    // registered.
                    plantWardPrefab.AddComponent<DeskPlantToken>();

                    // HealOccupants is detoured on HealingWard in general, not only on the plant's
                    // ward.
                    On.RoR2.HealingWard.HealOccupants += OnDeskPlantHeal;
                    On.RoR2.DeskPlantController.MainState.OnEnter += OnDeskPlantEnter;
                    On.RoR2.DeskPlantController.MainState.FixedUpdate += OnDeskPlantUpdate;
                    // The plant's on-kill behaviour goes through the same shared OnCharacterDeath
                    // body as the other death edits.
                    IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_DeskPlantKill;

                    // Radius and duration stack values are passed unscaled, with "m" and "s"
                    // units, because they are absolute amounts rather than fractions.
                    string plantRadiusStat = Utils.GetStackDesc(LegendaryConfigs.plantRadiusStack.Value, "m");
                    string plantDurationStat = Utils.GetStackDesc(LegendaryConfigs.plantDurationStack.Value, "s");
                    // Three fractions are shown ×100: plantDamage, plantHeal and plantDamageHeal.
                    // For example, plantHeal 0.02 reads "2% of their max hp".
                    string plantDesc = $"On kill, drop a <style=cIsHealing>leeching fruit seed</style> that grows into a plant after <style=cIsUtility>5s</style>. The plant covers a <style=cIsUtility>{LegendaryConfigs.plantRadius.Value}m</style>{plantRadiusStat} area, dealing <style=cIsDamage>{LegendaryConfigs.plantDamage.Value * 100}% damage per second</style> to enemies inside it. Allies inside the area heal for <style=cIsHealing>{LegendaryConfigs.plantHeal.Value * 100}% of their max hp</style> every second, plus an additional <style=cIsHealing>{LegendaryConfigs.plantDamageHeal.Value * 100}%</style> for each enemy in the area. Lasts for <style=cIsUtility>{LegendaryConfigs.plantDuration.Value}s</style>{plantDurationStat}.";
                    LanguageAPI.Add("ITEM_INTERSTELLARDESKPLANT_DESC", plantDesc);

                    string plantPickup = $"Plant a leeching fruit seed on kill, draining enemy health to heal allies.";
                    LanguageAPI.Add("ITEM_INTERSTELLARDESKPLANT_PICKUP", plantPickup);
                }

                // N'kuhana's Opinion
                if (LegendaryConfigs.opinionEnable.Value)
                {
                    // HealthComponent.Heal gets a manipulator here and another from Aegis below.
                    // When both items are enabled, the Aegis edit sees this one's changes.
                    IL.RoR2.HealthComponent.Heal += IL_OpinionHeal;
                    // ServerFixedUpdate is edited too, so the per-tick server loop is changed as
                    // well as the heal call.
                    IL.RoR2.HealthComponent.ServerFixedUpdate += IL_OpinionUpdate;

                    // The 10% threshold, 40m range and 10-skull cap are fixed text. Only the
                    // damage figures read config.
                    string opinionDesc = $"For every <style=cIsHealing>10% of your maximum health</style> that you heal, fire a <style=cIsHealing>homing skull</style> within 40m that deals <style=cIsHealth>{LegendaryConfigs.opinionDamage.Value * 100}% <style=cStack>(+{LegendaryConfigs.opinionDamageStack.Value * 100}% per stack)</style> of your maximum health</style> as damage. Can store up to <style=cIsHealing>10</style> at a time.";

                    LanguageAPI.Add("ITEM_NOVAONHEAL_DESC", opinionDesc);
                }

                // Resonance Disc
                if (LegendaryConfigs.discEnable.Value)
                {
                    // This assigns a static field on the game's RechargeState. It applies to every
                    // disc at once and stays in effect for the session, whatever the stack count.
                    EntityStates.LaserTurbine.RechargeState.killChargesRequired = LegendaryConfigs.discCharge.Value;

                    // The kill-charge handler runs only on the server, as the hooked method's name
                    // marks it server-side.
                    On.RoR2.LaserTurbineController.OnOwnerKilledOtherServer += OnDiscKill;
                    On.EntityStates.LaserTurbine.RechargeState.OnEnter += OnDiscRechargeEnter;
                    On.EntityStates.LaserTurbine.RechargeState.FixedUpdate += OnDiscRechargeUpdate;
                    On.EntityStates.LaserTurbine.AimState.OnEnter += OnDiscAimEnter;
                    // GetDamage and GetAimRay are on the shared base state, so these two detours
                    // affect every LaserTurbine state that calls them.
                    On.EntityStates.LaserTurbine.LaserTurbineBaseState.GetDamage += OnDiscGetDamage;
                    On.EntityStates.LaserTurbine.LaserTurbineBaseState.GetAimRay += OnDiscGetAimRay;

                    // The charge stack value is passed with an empty unit, so it reads as a plain
                    // count.
                    string discStack = Utils.GetStackDesc(LegendaryConfigs.discChargeStack.Value, "");
                    // The per-stack damage is a fraction of the base impact damage. For example,
                    // discDamageStack 0.5 and discImpactDamage 3 give 0.5×3×100 = 150, shown
                    // beside a base of 300%.
                    string discImpactDamageStack = Utils.GetStackDesc(LegendaryConfigs.discDamageStack.Value * LegendaryConfigs.discImpactDamage.Value * 100, "%");
                    // The same scaling is applied to the blast damage. For example, 0.5×2×100 =
                    // 100 when discBlastDamage is 2.
                    string discBlastDamageStack = Utils.GetStackDesc(LegendaryConfigs.discDamageStack.Value * LegendaryConfigs.discBlastDamage.Value * 100, "%");
                    string discDesc = $"Killing an enemy adds a <style=cIsDamage>charge</style> to the disc. After either <style=cIsUtility>{LegendaryConfigs.discDuration.Value}s</style> or <style=cIsDamage>{LegendaryConfigs.discCharge.Value}{discStack} charges</style>, the disc launches itself forwards for <style=cIsDamage>{LegendaryConfigs.discImpactDamage.Value * 100}%{discImpactDamageStack} damage per charge</style>, piercing through enemies it doesn't kill, and then explodes for <style=cIsDamage>{LegendaryConfigs.discBlastDamage.Value * 100}%{discBlastDamageStack} damage per charge</style> before <style=cIsUtility>returning to the user</style> and damaging enemies along its path.";
                    LanguageAPI.Add("ITEM_LASERTURBINE_DESC", discDesc);

                    string discPickup = $"Charge the Resonance Disc by killing enemies. The disc launches itself forwards, exploding for massive damage.";
                    LanguageAPI.Add("ITEM_LASERTURBINE_PICKUP", discPickup);
                }

                // Sentient Meat Hook
                if (LegendaryConfigs.meathookEnable.Value)
                {
                    // Meat hook behaviour is changed inside the shared on-hit routine, so the edit
                    // runs for every enemy hit.
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessMeatHook;

                    // The 15% chance and target counts are fixed text. Only the two damage figures
                    // come from config.
                    string meathookDesc = $"<style=cIsDamage>15% chance on hit</style> to <style=cIsDamage>fire homing hooks</style> at up to <style=cIsDamage>10</style> <style=cStack>(+5 per stack)</style> nearby enemies for <style=cIsDamage>{LegendaryConfigs.meathookDamage.Value * 100}%</style> <style=cStack>(+{LegendaryConfigs.meathookDamageStack.Value * 100}% per stack)</style> TOTAL damage, pulling them closer to you.";

                    LanguageAPI.Add("ITEM_BOUNCENEARBY_DESC", meathookDesc);
                }

                // Shatterspleen
                if (LegendaryConfigs.justiceEnable.Value)
                {
                    // tags too
                    ItemDef spleen = Addressables.LoadAssetAsync<ItemDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_ArmorReductionOnHit.ArmorReductionOnHit_asset).WaitForCompletion();
                    if (spleen)
                    {
                        // Same array round-trip as above, adding the Damage tag to Shatterspleen's
                        // asset.
                        List<ItemTag> spleenTags = spleen.tags.ToList();
                        spleenTags.Add(ItemTag.Damage);
                        spleen.tags = spleenTags.ToArray();
                    }

                    // Damage handling and stat recalculation are both edited for this item: one in
                    // the damage pipeline and one in RecalculateStats.
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_JusticeDamage;
                    IL.RoR2.CharacterBody.RecalculateStats += IL_JusticeStats;

                    // justiceArmor is shown unscaled as a flat armor amount. The 5 hits and 8
                    // seconds are fixed text.
                    string justiceDesc = $"After hitting an enemy <style=cIsDamage>5</style> times, deal <style=cIsDamage>{LegendaryConfigs.justiceDamage.Value * 100}% <style=cStack>(+{LegendaryConfigs.justiceDamageStack.Value * 100}% per stack)</style> damage</style> to them while reducing their <style=cIsDamage>armor</style> by <style=cIsDamage>{LegendaryConfigs.justiceArmor.Value}</style> for <style=cIsDamage>8 seconds</style>.";

                    LanguageAPI.Add("ITEM_ARMORREDUCTIONONHIT_DESC", justiceDesc);
                }

                // Aegis
                if (LegendaryConfigs.aegisEnable.Value)
                {
                    // Second manipulator on HealthComponent.Heal. It is applied after the
                    // N'kuhana's Opinion edit when both items are enabled.
                    IL.RoR2.HealthComponent.Heal += IL_AegisHeal;

                    // The 1.5x full-health bonus is fixed text. Only the two barrier fractions
                    // come from config.
                    string aegisDesc = $"Whenever you <style=cIsHealing>heal</style>, gain an additional <style=cIsHealing>{LegendaryConfigs.aegisBarrier.Value * 100}%</style> <style=cStack>(+{LegendaryConfigs.aegisBarrierStack.Value * 100}% per stack)</style> of the healing as <style=cIsHealing>temporary barrier</style>. While at <style=cIsHealing>full health</style>, all barrier you receive is increased by <style=cIsDamage>1.5x</style>.";
                    LanguageAPI.Add("ITEM_BARRIERONOVERHEAL_DESC", aegisDesc);

                    string aegisPickup = $"Healing grants temporary barrier. All barrier gains are increased at full health.";
                    LanguageAPI.Add("ITEM_BARRIERONOVERHEAL_PICKUP", aegisPickup);
                }

                // Orphaned Photons
                if (LegendaryConfigs.orphanEnable.Value)
                {
                    // These three detours cover item inheritance, the speed-based damage boost and
                    // petting.
                    On.RoR2.Items.PhysicsProjectileBehavior.isMovementItem += OnOrphanInherit;
                    On.EntityStates.FriendUnit.KineticAura.GetDamageBoostFromSpeed += OnOrphanCalculate;
                    On.RoR2.FriendUnitController.PetFriendUnit += OnOrphanPet;
                    // The skill's recharge is set from config, and the description below reads the
                    // same value, so the text matches the actual cooldown.
                    orphanSkill.baseRechargeInterval = LegendaryConfigs.orphanCooldown.Value;

                    ItemDef orphan = Addressables.LoadAssetAsync<ItemDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC3_Items_PhysicsProjectile.PhysicsProjectile_asset).WaitForCompletion();
                    if (orphan)
                    {
                        List<ItemTag> orphanTags = orphan.tags.ToList();
                        // Adds the Healing tag, using the same copy-and-reassign pattern as the
                        // other tag edits.
                        orphanTags.Add(ItemTag.Healing);
                        orphan.tags = orphanTags.ToArray();
                    }

                    // The hurtbox and AI edits below run only when Configs.HasSuperCyan is false.
                    // Otherwise the unit's body and AI stay as the game ships them.
                    if (!Configs.HasSuperCyan)
                    {
                        // Takes the first HurtBoxGroup found under the body prefab, and edits
                        // every hurtbox it lists.
                        HurtBoxGroup hurtBoxGroup = orphanBody.GetComponentInChildren<HurtBoxGroup>();
                        foreach (HurtBox hurtbox in hurtBoxGroup.hurtBoxes)
                        {
                            // Scales each axis by 2.5, so a box's volume grows by about 15.6
                            // times. Running this again would compound to 6.25 times per axis.
                            hurtbox.transform.localScale *= 2.5f;
                        }

                        // yup, he needed MORE juice
                        GameObject friendUnitMaster = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC3_FriendUnit.FriendUnitMaster_prefab).WaitForCompletion();
                        // Only drivers on the master prefab's root object are returned. Drivers
                        // whose customName matches none of the cases below are left unchanged.
                        AISkillDriver[] drivers = friendUnitMaster.GetComponents<AISkillDriver>();
                        foreach (AISkillDriver driver in drivers)
                        {
                            switch (driver.customName)
                            {
                                // use ability
                                case "KineticAura":
                                    // Mathf.Max only ever widens the range: a maxDistance of 30
                                    // becomes 50, and 70 stays 70.
                                    driver.maxDistance = Mathf.Max(50, driver.maxDistance);
                                    driver.requireSkillReady = true; // only once cleanse is ready
                                    driver.shouldSprint = true;
                                    // Resetting the current enemy on the next driver selection
                                    // lets the AI pick a fresh target after each aura use.
                                    driver.resetCurrentEnemyOnNextDriverSelection = true;
                                    // Requiring line of sight for both selection and activation
                                    // keeps the driver from being chosen or firing through walls.
                                    driver.activationRequiresTargetLoS = true;
                                    driver.selectionRequiresTargetLoS = true;
                                    break;
                                // strafe
                                case "StrafeAroundEnemy":
                                    // Mathf.Min sets minDistance to 0 unless it is already
                                    // negative, so strafing can start at any range up to the
                                    // maximum.
                                    driver.minDistance = Mathf.Min(0, driver.minDistance);
                                    // The strafe range is widened to at least 20; larger values
                                    // are kept.
                                    driver.maxDistance = Mathf.Max(20, driver.maxDistance);
                                    break;
                                // wiggle wiggle
                                // dont want to use jetpack because it has a delay
                                case "NavigateToEnemy":
                                    // The chase range is widened to at least 60.
                                    driver.maxDistance = Mathf.Max(60, driver.maxDistance);
                                    // With neither an aim target nor line of sight required, this
                                    // driver can still be picked while the enemy is hidden, so the
                                    // unit keeps closing in.
                                    driver.selectionRequiresAimTarget = false;
                                    driver.selectionRequiresTargetLoS = false;
                                    break;
                            }
                        }
                    }

                    // orphanDamage fills both the base and per-stack figure. This is the default
                    // text used when orphanVelocity is true.
                    string orphanDesc = $"Gain a <style=cIsHealing>friendly Solus unit</style> that <style=cIsUtility>inherits your items</style> and launches itself at enemies for <style=cIsDamage>{LegendaryConfigs.orphanDamage.Value * 100}% <style=cStack>(+{LegendaryConfigs.orphanDamage.Value * 100}% per stack)</style> damage</style>. The unit can be pet once every {LegendaryConfigs.orphanCooldown.Value} seconds to <style=cIsHealing>cleanse negative effects</style> and <style=cIsHealing>restore health</style>.";
                    // When orphanVelocity is false, the text is swapped for a version that also
                    // mentions speed-scaled damage.
                    if (!LegendaryConfigs.orphanVelocity.Value) orphanDesc = $"Gain a <style=cIsHealing>friendly Solus unit</style> that launches itself at enemies for <style=cIsDamage>{LegendaryConfigs.orphanDamage.Value * 100}% <style=cStack>(+{LegendaryConfigs.orphanDamage.Value * 100}% per stack)</style> damage</style>. The unit <style=cIsUtility>inherits your items</style> and deals <style=cIsDamage>more damage the faster it moves</style>. The unit can be pet once every {LegendaryConfigs.orphanCooldown.Value} seconds to <style=cIsHealing>cleanse negative effects</style> and <style=cIsHealing>restore health</style>.";

                    LanguageAPI.Add("ITEM_PHYSICSPROJECTILE_DESC", orphanDesc);

                    string orphanPickup = $"Gain a buddy who inherits your items and launches itself at enemies to deal damage.";
                    LanguageAPI.Add("ITEM_PHYSICSPROJECTILE_PICKUP", orphanPickup);
                }

                // Happiest Mask
                if (LegendaryConfigs.maskEnable.Value)
                {
                    // Happiest Mask's kill behaviour is removed from the shared OnCharacterDeath
                    // body, and the description below states the damage-taken trigger.
                    IL.RoR2.GlobalEventManager.OnCharacterDeath += IL_RemoveMaskKill;

                    ItemDef ghost = Addressables.LoadAssetAsync<ItemDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_GhostOnKill.GhostOnKill_asset).WaitForCompletion();
                    if (ghost)
                    {
                        List<ItemTag> ghostTags = ghost.tags.ToList();
                        // List.Remove drops only the first matching tag, and does nothing if
                        // SprintRelated is absent.
                        ghostTags.Remove(ItemTag.SprintRelated);
                        ghost.tags = ghostTags.ToArray();
                    }

                    // The mask damage values are multiplied by 10 for display. For example, a
                    // maskDamageStack of 1.5 shows as 15%.
                    string maskDamageStack = Utils.GetStackDesc(LegendaryConfigs.maskDamageStack.Value * 10, "%");
                    // The reduction stack value is negated and scaled. For example, 0.1 reaches
                    // GetStackDesc as -10.
                    string maskReductionStat = Utils.GetStackDesc(LegendaryConfigs.maskReductionStack.Value * -100, "%");
                    // maskReduction is shown as raw seconds, with the scaled per-stack percentage
                    // appended.
                    string maskDesc = $"Whenever you take damage from an enemy, summon a <style=cIsUtility>ghost</style> of that enemy with <style=cIsDamage>+{LegendaryConfigs.maskDamage.Value * 10}%{maskDamageStack} damage</style> to fight for you for up to <style=cIsUtility>50s</style>. Bosses create <style=cIsUtility>greater wisp ghosts</style> instead. Each time you summon a <style=cIsUtility>ghost</style>, the durations of all your other ghosts are <style=cDeath>reduced by {LegendaryConfigs.maskReduction.Value}s</style>{maskReductionStat}.";
                    LanguageAPI.Add("ITEM_GHOSTONKILL_DESC", maskDesc);

                    string maskPickup = $"Taking damage summons a ghost of the attacker to fight for you.";
                    LanguageAPI.Add("ITEM_GHOSTONKILL_PICKUP", maskPickup);
                }

                // Frost Relic
                if (LegendaryConfigs.frostEnable.Value)
                {
                    var getItemDefMethod = AccessTools.Method(typeof(IcicleBodyBehavior), "GetItemDef");
                    // Reuses the same RemoveItemBehaviour handler as Warbonds. The handler
                    // receives only the original delegate, not the type being hooked.
                    Main.hooks.Add(new Hook(getItemDefMethod, new Func<Func<ItemDef>, ItemDef>(RemoveItemBehaviour)));

                    // The activation hook and the FixedUpdate IL edit together cover both the
                    // moment the storm starts and its per-tick growth.
                    On.RoR2.IcicleAuraController.OnIciclesActivated += OnFrostRelicActivated;
                    IL.RoR2.IcicleAuraController.FixedUpdate += IL_FrostRelicUpdate;

                    ItemDef icicle = Addressables.LoadAssetAsync<ItemDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Icicle.Icicle_asset).WaitForCompletion();
                    if (icicle)
                    {
                        List<ItemTag> icicleTags = icicle.tags.ToList();
                        // Removes SprintRelated from the icicle asset in the same way as for the
                        // mask.
                        icicleTags.Remove(ItemTag.SprintRelated);
                        icicle.tags = icicleTags.ToArray();
                    }

                    // A timer stack of 0.1 is shown as -10, marking a shorter combat wait per
                    // stack.
                    string frostTimerStack = Utils.GetStackDesc(LegendaryConfigs.frostTimerStack.Value * -100, "%");
                    string frostRadiusStack = Utils.GetStackDesc(LegendaryConfigs.frostRadiusScaleStack.Value, "m");
                    // The per-stack maximum is the per-second stack growth times frostDuration.
                    // For example, 0.5m × 10 = 5m.
                    string frostMaxRadiusStack = Utils.GetStackDesc(LegendaryConfigs.frostRadiusScaleStack.Value * LegendaryConfigs.frostDuration.Value, "m");
                    // The maximums multiply the per-second growth by frostDuration. For example, a
                    // radius scale of 1m and damage scale of 0.1 over 10 give +10m and +100%. The
                    // \r\n\r\n pair puts a blank line between the two paragraphs.
                    string frostDesc = $"After being in combat for at least <style=cIsUtility>{LegendaryConfigs.frostTimer.Value} seconds</style>{frostTimerStack}, an <style=cIsDamage>ice storm</style> forms around you in a <style=cIsUtility>{LegendaryConfigs.frostRadius.Value}m area</style>, dealing <style=cIsDamage>{LegendaryConfigs.frostDamage.Value * 100}%</style> base damage per second and <style=cIsUtility>slowing</style> enemies.\r\n\r\nThe ice storm grows by <style=cIsUtility>+{LegendaryConfigs.frostRadiusScale.Value}m{frostRadiusStack}</style> and <style=cIsDamage>+{LegendaryConfigs.frostDamageScale.Value * 100}%</style> base damage every second <style=cIsUtility>until you leave combat</style>, up to a maximum of <style=cIsUtility>+{LegendaryConfigs.frostRadiusScale.Value * LegendaryConfigs.frostDuration.Value}m{frostMaxRadiusStack}</style> and <style=cIsDamage>+{LegendaryConfigs.frostDamageScale.Value * 100 * LegendaryConfigs.frostDuration.Value}%</style> base damage. Once at full size, the ice storm has a <style=cIsDamage>50% chance</style> per second to inflict <style=cIsUtility>Frost</style>.";
                    LanguageAPI.Add("ITEM_ICICLE_DESC", frostDesc);

                    string frostPickup = $"Staying in combat causes an ice storm to form around you, slowing nearby enemies and eventually freezing them.";
                    LanguageAPI.Add("ITEM_ICICLE_PICKUP", frostPickup);

                }

                // Brilliant Behemoth
                if (LegendaryConfigs.behemothEnable.Value)
                {
                    // The explosion is changed inside OnHitAllProcess, which runs for every hit.
                    IL.RoR2.GlobalEventManager.OnHitAllProcess += IL_BehemothProcess;

                    // The 4m base radius and 1.5m per-stack radius are fixed text. Only the damage
                    // fractions read config.
                    string behemothDesc = $"All your <style=cIsDamage>attacks explode</style> in a <style=cIsDamage>4m </style> <style=cStack>(+1.5m per stack)</style> radius for a bonus <style=cIsDamage>{LegendaryConfigs.behemothDamage.Value * 100}%</style> <style=cStack>(+{LegendaryConfigs.behemothDamageStack.Value * 100}% per stack)</style> TOTAL damage to nearby enemies.";
                    LanguageAPI.Add("ITEM_BEHEMOTH_DESC", behemothDesc);
                }

                // Laser Scope
                if (LegendaryConfigs.scopeEnable.Value)
                {
                    // Third manipulator on CharacterBody.RecalculateStats in this method.
                    IL.RoR2.CharacterBody.RecalculateStats += IL_RemoveScopeStats;

                    // scopeChance and scopeCrit are shown raw as percentages, scopeMult as a
                    // multiplier, and scopeMultStack ×100 as a per-stack percentage.
                    string scopeDesc = $"Your <style=cIsDamage>critical strikes</style> have a <style=cIsDamage>{LegendaryConfigs.scopeChance.Value}%</style> chance to deal <style=cIsDamage>{LegendaryConfigs.scopeMult.Value}x damage</style> <style=cStack>(+{LegendaryConfigs.scopeMultStack.Value * 100}% per stack)</style>. Increases crit chance by <style=cIsDamage>{LegendaryConfigs.scopeCrit.Value}%</style>.";
                    LanguageAPI.Add("ITEM_CRITDAMAGE_DESC", scopeDesc);

                    // The pickup line always says 5x and does not read scopeMult.
                    string scopePickup = $"Your critical strikes have a chance to deal 5x damage.";
                    LanguageAPI.Add("ITEM_CRITDAMAGE_PICKUP", scopePickup);
                }
            }
        }
    }
}
