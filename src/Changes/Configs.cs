/*
 * Builds the mod's settings with BepInEx. Each item group gets its own settings file under the
 * BepInEx config folder, and every tunable value for that group is bound into a static ConfigEntry
 * property. A set of read-only properties reports whether particular companion plugins are
 * registered with the BepInEx chainloader. Configs.SetupConfig is the single entry point: it
 * creates each ConfigFile, stores it in a static field, and passes it straight to the matching
 * nested class's CreateConfigEntries, which calls Bind once per setting. Every ConfigEntry
 * property stays null until that call has run, so the rest of the mod must call SetupConfig before
 * it reads any entry's Value. The section and key strings given to Bind identify each setting
 * inside its file, so they are the lasting link to files that users have already edited.
 */
using R2API;
using On;
using RoR2;
using System;
using System.Linq;
using BepInEx.Configuration;
using UnityEngine;
using BepInEx.Bootstrap;
using BepInEx;
using System.Reflection;
using IL.RoR2.UI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using AK.Wwise;
using RoR2.ExpansionManagement;
using RoR2.UI;
using RoR2.ContentManagement;

namespace GalvoVel.Changes
{
	/// <summary>
	/// Configs holds no instance state; every member is static, so all code shares the same
	/// ConfigFile objects and entries. The nested static classes serve as containers that group
	/// entries by the file they are bound into.
	/// </summary>
	public class Configs
	{
        /// <summary>
        /// Each of these fields keeps the ConfigFile that SetupConfig opened for one item group,
        /// and the matching nested class binds its entries into it. They are null until SetupConfig
        /// runs. Calling SetupConfig again replaces them with new ConfigFile objects for the same
        /// paths.
        /// </summary>
        public static ConfigFile cfgCommon;
        public static ConfigFile cfgUncommon;
        public static ConfigFile cfgLegendary;
        public static ConfigFile cfgBoss;
        /// <summary>
        /// cfgVoid collects the void-tier entries, several of whose descriptions name a companion
        /// plugin as required.
        /// </summary>
        public static ConfigFile cfgVoid;
        public static ConfigFile cfgHallowed;
        public static ConfigFile cfgLunar;
        /// <summary>
        /// cfgEquipment receives the equipment entries, which mostly set cooldowns and damage
        /// coefficients rather than per-stack amounts.
        /// </summary>
        public static ConfigFile cfgEquipment;

        /// <summary>
        /// True when Chainloader.PluginInfos, the dictionary BepInEx keys by plugin GUID, holds
        /// this exact GUID. The getter runs the lookup on every read instead of caching it, so the
        /// answer reflects the dictionary at the moment of the call. warpedEchoEnable's description
        /// lists this companion as a requirement.
        /// </summary>
        internal static bool HasFlatItemBuff
        {
            get
            {
                // Only the presence of the key is tested; no version of the companion is compared,
                // and the key string has to match the registered GUID character for character.
                return Chainloader.PluginInfos.ContainsKey("com.kking117.FlatItemBuff");
            }
        }

        /// <summary>
        /// Reports whether the companion plugin with this GUID is registered. The descriptions of
        /// boneVisorEnable in the common file and seepingEnable in the lunar file name this
        /// companion as a requirement.
        /// </summary>
        internal static bool HasBubbetsItems
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("bubbet.bubbetsitems");
            }
        }

        /// <summary>
        /// Presence check for the companion that the descriptions of coffeeEnable, horseshoeEnable,
        /// jetBootsEnable and lampEnable list as required. horseshoeEnable's description also
        /// requires the companion behind HasMeltdown, so that change depends on both checks.
        /// </summary>
        internal static bool HasStarstorm
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("com.TeamMoonstorm");
            }
        }

        /// <summary>
        /// Presence check for the companion that toxicoEnable and toxicoName depend on, going by
        /// the description of toxicoEnable in the void file.
        /// </summary>
        internal static bool HasSeekingTheVoid
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("acanthi.seekingthevoid");
            }
        }

        /// <summary>
        /// Presence check for the companion that milkEnable, loafEnable and crucifixEnable name in
        /// their descriptions. Those entries span two files, common and lunar, so one companion can
        /// affect settings in several groups.
        /// </summary>
        internal static bool HasTooManyItems
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("shirograhm.TooManyItems");
            }
        }

        /// <summary>
        /// Presence check for the companion required, per their descriptions, by coolantEnable,
        /// lotusEnable, coreEnable and burdenEnable in the void file.
        /// </summary>
        internal static bool HasVanillaVoid
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("com.Zenithrium.vanillaVoid");
            }
        }

        /// <summary>
        /// Presence check for the companion that batteryEnable requires on its own and
        /// horseshoeEnable requires together with the companion checked by HasStarstorm.
        /// </summary>
        internal static bool HasMeltdown
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("com.pittabread.Meltdown");
            }
        }

        /// <summary>
        /// Presence check for the companion that the descriptions of welliesEnable and opticsEnable
        /// in the void file give as required.
        /// </summary>
        internal static bool HasNautilus
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("com.Hex3.Nautilus");
            }
        }

        /// <summary>
        /// Presence check for the companion that pyreEnable's description requires; that entry
        /// changes how another plugin's item behaves rather than tuning numbers here.
        /// </summary>
        internal static bool HasRigsArsenal
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("RigsInRags.RigsArsenal");
            }
        }

        /// <summary>
        /// Presence check against a single GUID, using the same dictionary lookup as the properties
        /// above; it is re-evaluated on each read.
        /// </summary>
        internal static bool HasSpikestrip
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("com.groovesalad.GrooveSaladSpikestripContent");
            }
        }

        /// <summary>
        /// Presence check against a single GUID; like the others, it is internal, so only code in
        /// this assembly can query it.
        /// </summary>
        internal static bool HasSuperCyan
        {
            get
            {
                return Chainloader.PluginInfos.ContainsKey("Samuel17.SuperCyanTweaks");
            }
        }

        /// <summary>
        /// Creates the eight group files and binds each group's entries straight after its file
        /// exists. The groups are independent, so their relative order carries no meaning, but
        /// within each pair the ConfigFile must be constructed before CreateConfigEntries receives
        /// it, or Bind would run on a null reference.
        /// </summary>
        public static void SetupConfig(ConfigFile cfg)
        {
            // Path.Combine joins the BepInEx config folder, the mod's subfolder and the file name.
            // The true argument is saveOnInit, so BepInEx writes the file as soon as the object is
            // built, which creates it on a first run. When the file already exists, its stored
            // values are loaded and later win over the defaults passed to Bind.
            cfgCommon = new ConfigFile(System.IO.Path.Combine(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "com.Renvirix.GalvoVel"), "CommonItems.cfg"), true);
            // Binding fills the CommonConfigs properties; until this line runs, every one of them
            // is null.
            CommonConfigs.CreateConfigEntries(cfgCommon);
            // Each group gets its own file name, so identical section and key pairs in different
            // groups, such as "Enable Changes", never collide.
            cfgUncommon = new ConfigFile(System.IO.Path.Combine(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "com.Renvirix.GalvoVel"), "UncommonItems.cfg"), true);
            UncommonConfigs.CreateConfigEntries(cfgUncommon);
            // Legendary entries go to their own file, so a user can reset this tier by deleting
            // one file without touching the others.
            cfgLegendary = new ConfigFile(System.IO.Path.Combine(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "com.Renvirix.GalvoVel"), "LegendaryItems.cfg"), true);
            LegendaryConfigs.CreateConfigEntries(cfgLegendary);
            // Boss-tier file, following the same construct-then-bind pattern.
            cfgBoss = new ConfigFile(System.IO.Path.Combine(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "com.Renvirix.GalvoVel"), "BossItems.cfg"), true);
            BossConfigs.CreateConfigEntries(cfgBoss);
            // The void file is written whether or not the companion plugins its entries mention
            // are installed, because binding never consults the Has properties.
            cfgVoid = new ConfigFile(System.IO.Path.Combine(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "com.Renvirix.GalvoVel"), "VoidItems.cfg"), true);
            VoidConfigs.CreateConfigEntries(cfgVoid);
            // Hallowed-tier file, same pattern as the groups before it.
            cfgHallowed = new ConfigFile(System.IO.Path.Combine(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "com.Renvirix.GalvoVel"), "HallowedItems.cfg"), true);
            HallowedConfigs.CreateConfigEntries(cfgHallowed);
            // Lunar-tier file; its entries follow the same Enable-then-tuning layout.
            cfgLunar = new ConfigFile(System.IO.Path.Combine(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "com.Renvirix.GalvoVel"), "LunarItems.cfg"), true);
            LunarConfigs.CreateConfigEntries(cfgLunar);
            // Equipment file; equipment uses the same binding approach as the item tiers.
            cfgEquipment = new ConfigFile(System.IO.Path.Combine(System.IO.Path.Combine(BepInEx.Paths.ConfigPath, "com.Renvirix.GalvoVel"), "Equipment.cfg"), true);
            // Once this returns, every entry assigned in the CreateConfigEntries methods holds a
            // value: the stored one if the file already had that section and key, otherwise the
            // default literal.
            EquipmentConfigs.CreateConfigEntries(cfgEquipment);
        }

        /// <summary>
        /// Holds the common-tier entries, grouped by item with an Enable Changes switch followed by
        /// that item's tuning values. The setters are public, but the shown code assigns these
        /// properties only inside CreateConfigEntries.
        /// </summary>
        public static class CommonConfigs
        {
            public static ConfigEntry<bool> stunGrenadeEnable { get; set; }
            /// <summary>
            /// A ConfigEntry&lt;float&gt; must be bound with a float literal such as 2f; Bind
            /// infers its type parameter from the default argument, and a plain 2 would produce
            /// ConfigEntry&lt;int&gt;, which cannot be assigned here.
            /// </summary>
            public static ConfigEntry<float> stunGrenadeDamage { get; set; }

            public static ConfigEntry<bool> apRoundsEnable { get; set; }
            public static ConfigEntry<float> apRoundsEliteDamage { get; set; }

            /// <summary>
            /// The lantern group mixes float values for per-buff bonuses and radius with int values
            /// for buff caps, matching the literal types used in its Bind calls.
            /// </summary>
            public static ConfigEntry<bool> lanternEnable { get; set; }
            public static ConfigEntry<float> lanternSpeed { get; set; }
            public static ConfigEntry<float> lanternSpeedStack { get; set; }
            public static ConfigEntry<float> lanternRegen { get; set; }
            public static ConfigEntry<float> lanternRegenStack { get; set; }
            /// <summary>
            /// Buff caps are whole numbers, so they are typed int; a user typing a fractional value
            /// into the file does not fit this type.
            /// </summary>
            public static ConfigEntry<int> lanternAlly { get; set; }
            public static ConfigEntry<int> lanternAllyStack { get; set; }
            public static ConfigEntry<float> lanternRadius { get; set; }
            public static ConfigEntry<float> lanternRadiusStack { get; set; }

            /// <summary>
            /// Echo settings pair a base duration with a per-extra-stack increment, a pattern
            /// repeated across most groups in this file.
            /// </summary>
            public static ConfigEntry<bool> warpedEchoEnable { get; set; }
            public static ConfigEntry<float> warpedEchoDuration { get; set; }
            public static ConfigEntry<float> warpedEchoDurationStack { get; set; }
            public static ConfigEntry<float> warpedEchoStats { get; set; }
            /// <summary>
            /// Cap is an int because its default literal 1 is an int; it counts delayed hits per
            /// item stack.
            /// </summary>
            public static ConfigEntry<int> warpedEchoCap { get; set; }

            public static ConfigEntry<bool> bungusEnable { get; set; }
            public static ConfigEntry<float> bungusTimer { get; set; }

            /// <summary>
            /// Steak settings: flat health, on-kill regen buff duration, regen per buff stack and
            /// an int buff cap with its per-stack increment.
            /// </summary>
            public static ConfigEntry<bool> meatEnable { get; set; }
            public static ConfigEntry<float> meatHealth { get; set; }
            public static ConfigEntry<float> meatDuration { get; set; }
            public static ConfigEntry<float> meatDurationStack { get; set; }
            public static ConfigEntry<float> meatRegen { get; set; }
            public static ConfigEntry<int> meatMax { get; set; }
            public static ConfigEntry<int> meatMaxStack { get; set; }

            /// <summary>
            /// chronicEnable governs the three multikill entries below it, despite their different
            /// prefix; all four share one section in the file.
            /// </summary>
            public static ConfigEntry<bool> chronicEnable { get; set; }
            public static ConfigEntry<float> multikillDuration { get; set; }
            public static ConfigEntry<float> multikillDamage { get; set; }
            public static ConfigEntry<float> multikillDamageStack { get; set; }

            /// <summary>
            /// Antlers settings split into speed per buff, orb spawn interval, buff duration and a
            /// decay schedule.
            /// </summary>
            public static ConfigEntry<bool> antlersEnable { get; set; }
            public static ConfigEntry<float> antlersSpeed { get; set; }
            public static ConfigEntry<float> antlersDuration { get; set; }
            public static ConfigEntry<float> antlersDurationStack { get; set; }
            public static ConfigEntry<float> antlersInterval { get; set; }
            public static ConfigEntry<float> antlersIntervalStack { get; set; }
            public static ConfigEntry<float> antlersDecayRate { get; set; }
            public static ConfigEntry<float> antlersDurationReduction { get; set; }

            /// <summary>
            /// Warbanner stacking entries count stacks across the whole team, per their
            /// descriptions, unlike most stacking values here, which count the holder's own stacks.
            /// </summary>
            public static ConfigEntry<bool> warbannerEnable { get; set; }
            public static ConfigEntry<float> warbannerStats { get; set; }
            public static ConfigEntry<float> warbannerStatsStack { get; set; }
            public static ConfigEntry<int> warbannerMax { get; set; }
            public static ConfigEntry<int> warbannerMaxStack { get; set; }
            public static ConfigEntry<float> warbannerRadius { get; set; }

            public static ConfigEntry<bool> toothEnable { get; set; }
            /// <summary>
            /// A second bool beside the Enable switch; it toggles one part of the tooth change
            /// separately from the whole change.
            /// </summary>
            public static ConfigEntry<bool> toothHealShare { get; set; }
            public static ConfigEntry<float> toothRangeIncrease { get; set; }
            public static ConfigEntry<float> toothHealStack { get; set; }

            public static ConfigEntry<bool> slugEnable { get; set; }
            public static ConfigEntry<float> slugRegen { get; set; }

            public static ConfigEntry<bool> psgEnable { get; set; }
            public static ConfigEntry<float> psgShield { get; set; }

            public static ConfigEntry<bool> stickyEnable { get; set; }
            public static ConfigEntry<float> stickyDamage { get; set; }
            public static ConfigEntry<float> stickyProc { get; set; }

            public static ConfigEntry<bool> elixirEnable { get; set; }
            /// <summary>
            /// Three independent bool switches refine the elixir change; each can be turned off
            /// while elixirEnable stays on.
            /// </summary>
            public static ConfigEntry<bool> elixirCombat { get; set; }
            public static ConfigEntry<bool> elixirRefill { get; set; }
            public static ConfigEntry<bool> elixirPickup { get; set; }
            public static ConfigEntry<float> elixirHeal { get; set; }
            public static ConfigEntry<float> elixirRegen { get; set; }
            public static ConfigEntry<float> elixirDuration { get; set; }

            public static ConfigEntry<bool> watchEnable { get; set; }
            public static ConfigEntry<float> watchDuration { get; set; }
            public static ConfigEntry<float> watchDamage { get; set; }

            public static ConfigEntry<bool> crowbarEnable { get; set; }
            public static ConfigEntry<float> crowbarDamage { get; set; }
            public static ConfigEntry<float> crowbarDamageStack { get; set; }
            public static ConfigEntry<float> crowbarCooldown { get; set; }
            public static ConfigEntry<float> crowbarCooldownStack { get; set; }

            public static ConfigEntry<bool> fireworkEnable { get; set; }
            public static ConfigEntry<float> fireworkDamage { get; set; }

            public static ConfigEntry<bool> ecliteEnable { get; set; }
            public static ConfigEntry<float> ecliteHeal { get; set; }
            public static ConfigEntry<float> ecliteHealStack { get; set; }

            public static ConfigEntry<bool> gasolineEnable { get; set; }
            public static ConfigEntry<float> gasolineDamage { get; set; }

            public static ConfigEntry<bool> topazEnable { get; set; }
            public static ConfigEntry<float> topazDuration { get; set; }
            public static ConfigEntry<float> topazDurationStack { get; set; }

            /// <summary>
            /// Pennies settings cover gold, barrier fraction and a cooldown with a per-stack
            /// reduction.
            /// </summary>
            public static ConfigEntry<bool> penniesEnable { get; set; }
            public static ConfigEntry<int> penniesGold { get; set; }
            public static ConfigEntry<int> penniesGoldStack { get; set; }
            public static ConfigEntry<float> penniesBarrier { get; set; }
            public static ConfigEntry<float> penniesBarrierStack { get; set; }
            public static ConfigEntry<float> penniesBarrierPercent { get; set; }
            public static ConfigEntry<float> penniesBarrierPercentStack { get; set; }
            public static ConfigEntry<float> penniesCooldown { get; set; }
            public static ConfigEntry<float> penniesCooldownStack { get; set; }

            public static ConfigEntry<bool> milkEnable { get; set; }
            public static ConfigEntry<float> milkHealth { get; set; }
            public static ConfigEntry<float> milkRetaliate { get; set; }

            public static ConfigEntry<bool> loafEnable { get; set; }
            public static ConfigEntry<float> loafRegenChance { get; set; }

            public static ConfigEntry<bool> coffeeEnable { get; set; }
            public static ConfigEntry<float> coffeeBuffDuration { get; set; }
            public static ConfigEntry<float> coffeeMoveSpeed { get; set; }
            public static ConfigEntry<float> coffeeAttackSpeed { get; set; }

            public static ConfigEntry<bool> horseshoeEnable { get; set; }
            public static ConfigEntry<float> uraniumHorseshoeDamage { get; set; }

            public static ConfigEntry<bool> boneVisorEnable { get; set; }
            public static ConfigEntry<float> boneDuration { get; set; }
            public static ConfigEntry<float> boneDurationStack { get; set; }
            public static ConfigEntry<float> boneProcChance { get; set; }
            public static ConfigEntry<float> boneProcStack { get; set; }

            /// <summary>
            /// Binds every common-tier setting into cfg. Each call looks up its section and key in
            /// the file; if they are found, the stored value is used, otherwise the default is
            /// written out with the description beside it. Changing a default here therefore has no
            /// effect for users whose file already holds the old value, and renaming a section or
            /// key means the old stored value is no longer read.
            /// </summary>
            public static void CreateConfigEntries(ConfigFile cfg)
            {
                // Sections are named after the item and the kind of change; every section opens
                // with an "Enable Changes" bool that defaults to true, so a fresh file turns every
                // change on.
                stunGrenadeEnable = cfg.Bind("Stun Grenade Buff", "Enable Changes", true, "Enables the changes to stun grenade.");
                // The description's scale is 1 = 100% damage, so the default 2 means a proc
                // dealing 200% damage.
                stunGrenadeDamage = cfg.Bind("Stun Grenade Buff", "Damage", 2f, "The damage coefficient of the proc. (1 = 100% damage)");

                apRoundsEnable = cfg.Bind("AP Rounds Buff", "Enable Changes", true, "Enables the changes to armor piercing rounds.");
                // The description counts this per item stack, so with the default 0.05, three
                // stacks amount to a 0.15 bonus against elites under that wording.
                apRoundsEliteDamage = cfg.Bind("AP Rounds Buff", "Elite Damage Bonus", 0.05f, "Damage bonus granted against elites for each stack of the item. (1 = 100% bonus damage)");

                lanternEnable = cfg.Bind("Bolstering Lantern Rework", "Enable Changes", true, "Enables the changes to bolstering lantern.");
                // Per buff stack; at the default 0.07, four lantern buffs correspond to 0.28,
                // which is 28% attack speed.
                lanternSpeed = cfg.Bind("Bolstering Lantern Rework", "Attack Speed", 0.07f, "Base attack speed bonus granted per buff stack. (1 = 100% attack speed)");
                // A default of 0 makes extra item stacks add nothing to the per-buff attack speed
                // unless a user raises it.
                lanternSpeedStack = cfg.Bind("Bolstering Lantern Rework", "Attack Speed Stacking", 0f, "Attack speed bonus granted for each additional stack of the item, per buff stack.");
                lanternRegen = cfg.Bind("Bolstering Lantern Rework", "Health Regen", 0.7f, "Base health regen bonus granted per buff stack. (1 = 1 hp/s)");
                lanternRegenStack = cfg.Bind("Bolstering Lantern Rework", "Health Regen Stacking", 0f, "Health regen bonus granted for each additional stack of the item, per buff stack.");
                // The description gives 4 buffs for the first item stack; with lanternAllyStack's
                // 2 per additional stack, three stacks allow 4 + 2 + 2 = 8 buffs.
                lanternAlly = cfg.Bind("Bolstering Lantern Rework", "Max Buffs", 4, "Maximum number of buffs you can have with one stack of the item.");
                lanternAllyStack = cfg.Bind("Bolstering Lantern Rework", "Max Buff Stacking", 2, "Maximum number of buffs you can have with each additional stack of the item.");
                // The description's scale is 1 = 0.5m, so the default 40 stands for a 20 m radius,
                // and lanternRadiusStack's 4 adds 2 m per extra stack.
                lanternRadius = cfg.Bind("Bolstering Lantern Rework", "Radius", 40f, "Base area of effect size of the item. (1 = 0.5m)");
                lanternRadiusStack = cfg.Bind("Bolstering Lantern Rework", "Radius Stacking", 4f, "Bonus area of effect size for each additional stack of the item.");

                warpedEchoEnable = cfg.Bind("Warped Echo Rework", "Enable Changes", true, "Enables the changes to stun grenade. Requires FlatItemBuff.");
                // In seconds; with warpedEchoDurationStack at 0.25, three stacks give 2.5 + 0.25 +
                // 0.25 = 3.0 seconds before the delayed hit lands.
                warpedEchoDuration = cfg.Bind("Warped Echo Rework", "Delayed Damage Duration", 2.5f, "Base duration of the delayed damage (in seconds) before it hits.");
                warpedEchoDurationStack = cfg.Bind("Warped Echo Rework", "Duration Stacking", 0.25f, "Bonus duration of the delayed damage (in seconds) for each additional stack of the item.");
                // A fraction on the 1 = 100% scale applied per delayed hit, so two delayed hits at
                // the default correspond to 0.3.
                warpedEchoStats = cfg.Bind("Warped Echo Rework", "Stat Bonuses", 0.15f, "Base increase to attack, movement, and cooldown speed per delayed hit. (1 = 100% increase)");
                // An int cap per item stack; with the default 1, three stacks allow three delayed
                // hits at once.
                warpedEchoCap = cfg.Bind("Warped Echo Rework", "Max Buffs", 1, "Maximum amount of hits that can be delayed for each stack of the item.");

                bungusEnable = cfg.Bind("Bungus Buff", "Enable Changes", true, "Enables the changes to bustling fungus.");
                // In seconds of standing still before the fungus activates.
                bungusTimer = cfg.Bind("Bungus Buff", "Timer", 0.25f, "Amount of time (in seconds) while standing still that it takes for bustling fungus to activate.");

                meatEnable = cfg.Bind("Bison Steak Buff", "Enable Changes", true, "Enables the changes to bison steak.");
                // A flat HP amount per item stack, bound before the buff settings even though it
                // is declared first in the property list; bind order does not matter to lookup.
                meatHealth = cfg.Bind("Bison Steak Buff", "Health Increase", 30f, "Amount of HP gained for each stack of the item.");
                // Regen in hp/s per buff stack; combined with meatMax and meatMaxStack, three item
                // stacks allow 2 + 1 + 1 = 4 buffs, or 6 hp/s at the default.
                meatRegen = cfg.Bind("Bison Steak Buff", "Health Regen", 1.5f, "Amount of health regeneration gained per buff stack. (1 = 1 hp/s)");
                // Base seconds of the on-kill buff; meatDurationStack adds 1 s per extra stack, so
                // three stacks give 5 s.
                meatDuration = cfg.Bind("Bison Steak Buff", "Regen Duration", 3f, "Base duration (in seconds) of the regeneration buff on kill.");
                meatDurationStack = cfg.Bind("Bison Steak Buff", "Regen Duration Stacking", 1f, "Duration of the regeneration buff on kill for each additional stack of the item.");
                meatMax = cfg.Bind("Bison Steak Buff", "Max Buffs", 2, "Maximum number of buffs you can have with one stack of the item.");
                meatMaxStack = cfg.Bind("Bison Steak Buff", "Max Buff Stacking", 1, "Maximum number of buffs you can have with each additional stack of the item.");
                // This section is the home of the multikill entries that follow, even though their
                // property names do not start with chronic.
                chronicEnable = cfg.Bind("Chronic Expansion Rebalance", "Enable Changes", true, "Enables the changes to chronic expansion.");
                // Per buff stack; with the stacking value 0.005, two item stacks give 0.03 per
                // buff, and ten buffs at that rate come to 0.3.
                multikillDamage = cfg.Bind("Chronic Expansion Rebalance", "Damage", 0.025f, "Base damage bonus granted per buff stack. (1 = 100% bonus damage)");
                multikillDamageStack = cfg.Bind("Chronic Expansion Rebalance", "Damage Stacking", 0.005f, "Damage bonus granted for each additional stack of the item, per buff stack.");
                // In seconds; the same duration applies regardless of item stack count, going by
                // this group's entries.
                multikillDuration = cfg.Bind("Chronic Expansion Rebalance", "Buff Duration", 10f, "Duration of the buff (in seconds).");

                warbannerEnable = cfg.Bind("Warbanner Rework", "Enable Changes", true, "Enables the changes to warbanner.");
                // Base bonus on the 1 = 100% scale; the stacking entry adds 0.075 per additional
                // team stack, so three team stacks reach 0.15 + 0.075 + 0.075 = 0.3.
                warbannerStats = cfg.Bind("Warbanner Rework", "Stat Bonus", 0.15f, "Base percent increase to attack speed, movement speed, and damage with the warbanner buff. (1 = 100% increase)");
                warbannerStatsStack = cfg.Bind("Warbanner Rework", "Stat Bonus Stacking", 0.075f, "Bonus percent increase to attack speed, movement speed, and damage for each additional warbanner stack on your team. (1 = 100% increase)");
                // An int count of banners at once, raised by warbannerMaxStack for each extra team
                // stack.
                warbannerMax = cfg.Bind("Warbanner Rework", "Banner Count", 1, "Max number of banners that can be placed at once.");
                warbannerMaxStack = cfg.Bind("Warbanner Rework", "Banner Count Stacking", 1, "Max number of banners that can be placed at once for each additional warbanner stack on your team.");
                // The radius is given directly in meters, unlike lanternRadius, which uses
                // half-meter units.
                warbannerRadius = cfg.Bind("Warbanner Rework", "Buff Radius", 20f, "Size (in meters) of the warbanner effect.");

                antlersEnable = cfg.Bind("Elusive Antlers Rework", "Enable Changes", true, "Enables the changes to elusive antlers.");
                // A fraction per antlers buff stack; five buff stacks at the default amount to 0.5
                // under the per-stack wording.
                antlersSpeed = cfg.Bind("Elusive Antlers Rework", "Speed Bonus", 0.1f, "Base percent increase to movement speed for each stack of the elusive antlers buff. (1 = 100% speed)");
                antlersInterval = cfg.Bind("Elusive Antlers Rework", "Spawn Interval", 7f, "Base time (in seconds) between energy orb spawns.");
                // A fractional reduction of the 7 s interval per extra item stack, on the 1 = 100%
                // scale.
                antlersIntervalStack = cfg.Bind("Elusive Antlers Rework", "Spawn Interval Stacking", 0.1f, "Spawn interval time reduction for each additional stack of the item. (1 = 100% reduction)");
                antlersDuration = cfg.Bind("Elusive Antlers Rework", "Buff Duration", 10f, "Base duration (in seconds) of the elusive antlers buff.");
                antlersDurationStack = cfg.Bind("Elusive Antlers Rework", "Buff Duration Stacking", 1f, "Bonus duration (in seconds) of the elusive antlers buff for each additional stack of the item.");
                // The description excludes the first buff stack, so with four buff stacks, three
                // of them count toward the 0.1-per-stack reduction.
                antlersDurationReduction = cfg.Bind("Elusive Antlers Rework", "Buff Duration Reduction", 0.1f, "Percent decrease to the buff duration time for each stack of the elusive antlers buff that you have (excluding the first stack).");
                // Seconds between losses of one buff stack.
                antlersDecayRate = cfg.Bind("Elusive Antlers Rework", "Buff Decay Rate", 1f, "Time (in seconds) between buff reductions.");

                gasolineEnable = cfg.Bind("Gasoline Nerf", "Enable Changes", true, "Enables the changes to gasoline.");
                // Per the description, this coefficient changes only the initial hit and leaves
                // the damage over time alone.
                gasolineDamage = cfg.Bind("Gasoline Nerf", "Base Damage", 0.75f, "Base damage coefficient of the item (does not affect the damage over time). (1 = 100% damage)");

                ecliteEnable = cfg.Bind("Eclipse Lite Rework", "Enable Changes", true, "Enables the changes to eclipse lite.");
                // Scaled by the skill's cooldown: a skill with an 8 s cooldown at the default
                // 0.005 gives 0.04, which is 4% of health, with one stack.
                ecliteHeal = cfg.Bind("Eclipse Lite Rework", "Healing", 0.005f, "Base percentage of health to heal per second of the skill's cooldown. (1 = 100% health)");
                // Added once per extra stack, so two stacks raise the per-second-of-cooldown rate
                // to 0.0075.
                ecliteHealStack = cfg.Bind("Eclipse Lite Rework", "Heal Stacking", 0.0025f, "Bonus percentage of health to heal for each additional stack of the item.");

                penniesEnable = cfg.Bind("Roll of Pennies Rework", "Enable Changes", true, "Enables the changes to roll of pennies.");
                // An int amount of gold; penniesGoldStack adds 2 per extra stack, so three stacks
                // give 9.
                penniesGold = cfg.Bind("Roll of Pennies Rework", "Gold", 5, "Base gold to gain from this item.");
                penniesGoldStack = cfg.Bind("Roll of Pennies Rework", "Gold Stacking", 2, "Bonus gold to gain for each additional stack of the item.");
                // A fraction of barrier on the 1 = 100% scale; its stacking entry defaults to 0,
                // so extra stacks add no barrier unless changed.
                penniesBarrierPercent = cfg.Bind("Roll of Pennies Rework", "Barrier Percent", 0.15f, "Base barrier percentage to gain from this item. (1 = 100% barrier)");
                penniesBarrierPercentStack = cfg.Bind("Roll of Pennies Rework", "Barrier Percent Stacking", 0f, "Bonus barrier percentage to gain for each additional stack of the item.");
                // In seconds; penniesCooldownStack reduces it by a fraction per extra stack on the
                // 1 = 100% scale.
                penniesCooldown = cfg.Bind("Roll of Pennies Rework", "Cooldown", 10f, "Cooldown time (in seconds) between activations of this item.");
                penniesCooldownStack = cfg.Bind("Roll of Pennies Rework", "Cooldown Stacking", 0.2f, "Cooldown time reduction for each additional stack of this item. (1 = 100% reduction)");

                topazEnable = cfg.Bind("Topaz Brooch Buff", "Enable Changes", true, "Enables the changes to topaz brooch.");
                // In seconds; its stacking entry notes diminishing returns, so the total is not a
                // plain sum of increments.
                topazDuration = cfg.Bind("Topaz Brooch Buff", "Duration", 0.5f, "Base duration (in seconds) of the barrier decay prevention.");
                topazDurationStack = cfg.Bind("Topaz Brooch Buff", "Duration Stacking", 0.25f, "Bonus duration (in seconds) of the barrier decay prevention for each additional stack of the item. Has diminishing returns.");

                toothEnable = cfg.Bind("Monster Tooth Buff", "Enable Changes", true, "Enables the changes to monster tooth.");
                // A bool tuning switch inside the tooth section, so the sharing part can be turned
                // off while the rest of the change stays active.
                toothHealShare = cfg.Bind("Monster Tooth Buff", "Heal Sharing", true, "Shares any orbs that your drones/minions pick up with you.");
                // Meters added to the healing orb pickup range.
                toothRangeIncrease = cfg.Bind("Monster Tooth Buff", "Pickup Range Increase", 6f, "Distance (in meters) to increase the healing orb pickup range by.");

                slugEnable = cfg.Bind("Cautious Slug Buff", "Enable Changes", true, "Enables the changes to cautious slug.");
                // Per stack of the item; the description says it scales with level, so 3.6 is the
                // base amount rather than a fixed regen.
                slugRegen = cfg.Bind("Cautious Slug Buff", "Regeneration", 3.6f, "Out of danger health regeneration to gain per stack of the item. Scales with level.");

                psgEnable = cfg.Bind("Personal Shield Generator Buff", "Enable Changes", true, "Enables the changes to personal shield generator.");
                // A fraction on the 1 = 100% shield scale, per item stack.
                psgShield = cfg.Bind("Personal Shield Generator Buff", "Shield", 0.1f, "Amount of shield to gain for each stack of the item. (1 = 100% shield)");

                elixirEnable = cfg.Bind("Power Elixir Rebalance", "Enable Changes", true, "Enables the changes to power elixir.");
                // A bool that changes when the item is consumed; the 7 s and 25% figures appear
                // only in this description text, not as separate settings.
                elixirCombat = cfg.Bind("Power Elixir Rebalance", "Requires Combat", true, "Now only consumes the item if you are in combat (have used a combat skill in the last 7s). Can be consumed retroactively if you enter combat while below 25% health.");
                elixirRefill = cfg.Bind("Power Elixir Rebalance", "Refill Empty Bottle", true, "Causes you to additionally refill an empty bottle when a power elixir is picked up. Also prevents the item from being temporary.");
                // Both this switch and elixirRefill say they prevent the item from being
                // temporary, so turning either one on has that side effect according to the
                // descriptions.
                elixirPickup = cfg.Bind("Power Elixir Rebalance", "Heal On Pickup", true, "Causes you to immediately heal upon picking up power elixir. Also prevents the item from being temporary.");
                elixirHeal = cfg.Bind("Power Elixir Rebalance", "Instant Healing", 0.5f, "Amount of health to immediately heal upon consuming the item or picking it up (is that behaviour is enabled). (1 = 100% health)");
                // A fraction of health per second of the regen buff; at the defaults, 0.1 for
                // elixirDuration's 5 s totals 0.5 of health on top of the instant heal.
                elixirRegen = cfg.Bind("Power Elixir Rebalance", "Healing Per Second", 0.1f, "Amount of health to heal per second of the potion regen buff. (1 = 100% health)");
                elixirDuration = cfg.Bind("Power Elixir Rebalance", "Healing Duration", 5f, "Duration (in seconds) of the regen buff upon consuming the item.");

                watchEnable = cfg.Bind("Delicate Watch Rebalance", "Enable Changes", true, "Enables the changes to delicate watch.");
                // A fraction per item stack on the 1 = 100% bonus damage scale.
                watchDamage = cfg.Bind("Delicate Watch Rebalance", "Damage Bonus", 0.15f, "Damage bonus per stack of the item. (1 = 100% bonus damage)");
                // Base seconds for one watch to break while below 25% health.
                watchDuration = cfg.Bind("Delicate Watch Rebalance", "Break Duration", 3f, "Base time (in seconds) that it takes for a single watch to break while below 25% health.");

                stickyEnable = cfg.Bind("Sticky Bomb Buff", "Enable Changes", true, "Enables the changes to sticky bomb.");
                // The description marks this coefficient as relative to TOTAL damage, a different
                // base from entries marked as plain or base damage, so equal numbers across those
                // entries are not equal strength.
                stickyDamage = cfg.Bind("Sticky Bomb Buff", "Damage", 2f, "Damage coefficient of the sticky bomb per stack of the item. (1 = 100% TOTAL damage)");
                // A proc coefficient for the bomb; 0.25 makes its hits count at a quarter weight
                // for on-hit effects.
                stickyProc = cfg.Bind("Sticky Bomb Buff", "Proc Coefficient", 0.25f, "Proc coefficient of the sticky bomb.");

                crowbarEnable = cfg.Bind("Crowbar Rework", "Enable Changes", true, "Enables the changes to crowbar.");
                // Base bonus on the 1 = 100% scale; crowbarDamageStack adds the same 0.6 per extra
                // stack, so two stacks give 1.2.
                crowbarDamage = cfg.Bind("Crowbar Rework", "Damage Bonus", 0.6f, "Base damage bonus granted by the crowbar hit. (1 = 100% bonus damage)");
                crowbarDamageStack = cfg.Bind("Crowbar Rework", "Damage Bonus Stacking", 0.6f, "Damage bonus for each additional stack of the item.");
                // In seconds per enemy; crowbarCooldownStack defaults to 0, so extra stacks leave
                // the 15 s unchanged.
                crowbarCooldown = cfg.Bind("Crowbar Rework", "Cooldown", 15f, "Base cooldown time (in seconds) between uses of the item on the same enemy.");
                crowbarCooldownStack = cfg.Bind("Crowbar Rework", "Cooldown Stacking", 0f, "Cooldown reduction for each additional stack of the item. (1 = 100% reduction)");

                fireworkEnable = cfg.Bind("Bundle of Fireworks Rebalance", "Enable Changes", true, "Enables the changes to bundle of fireworks.");
                // Damage coefficient per firework on the 1 = 100% scale.
                fireworkDamage = cfg.Bind("Bundle of Fireworks Rebalance", "Damage", 2.5f, "Damage coefficient of the fireworks. (1 = 100% damage)");

                milkEnable = cfg.Bind("Milk Carton Buff", "Enable Changes", true, "Enables the changes to milk carton. Requires TooManyItems.");
                // A flat HP amount per item stack of the carton.
                milkHealth = cfg.Bind("Milk Carton Buff", "Health Increase", 20f, "Amount of HP gained for each stack of the item.");
                // On the 1 = 100% scale per item stack, so the default 2 means 200% of the elite's
                // damage per stack.
                milkRetaliate = cfg.Bind("Milk Carton Buff", "Elite Retaliation", 2f, "Amount of damage retaliated from elites for each stack of the item. (1 = 100%)");

                loafEnable = cfg.Bind("Loaf of Bread Buff", "Enable Changes", true, "Enables the changes to loaf of bread. Requires TooManyItems.");
                // On the 100 = 100% scale, so 20 means a one-in-five chance.
                loafRegenChance = cfg.Bind("Loaf of Bread Buff", "Regen Chance", 20f, "Percent chance to regain a loaf of bread after it scraps itself. (100 = 100% chance)");

                coffeeEnable = cfg.Bind("Coffee Bag Rework", "Enable Changes", true, "Enables the changes to coffee bag. Requires Starstorm2.");
                // Base buff seconds; the speed bonuses below apply per item stack and per buff
                // stack together.
                coffeeBuffDuration = cfg.Bind("Coffee Bag Rework", "Duration", 5f, "Base duration (in seconds) of the coffee buff.");
                // Multiplied across item and buff stacks by the description's wording, so two
                // items and three buffs at 0.07 correspond to 0.42.
                coffeeMoveSpeed = cfg.Bind("Coffee Bag Rework", "Move Speed", 0.07f, "Move speed bonus granted for each stack of the item, per buff stack. (1 = 100% move speed)");
                coffeeAttackSpeed = cfg.Bind("Coffee Bag Rework", "Attack Speed", 0.075f, "Attack speed bonus granted for each stack of the item, per buff stack. (1 = 100% attack speed)");

                horseshoeEnable = cfg.Bind("Uranium Horseshoe Buff", "Enable Changes", true, "Enables the changes to uranium horseshoe. Requires Starstorm2 and Meltdown.");
                // A fraction per item stack on the 1 = 100% bonus damage scale, applied to
                // radiation damage.
                uraniumHorseshoeDamage = cfg.Bind("Uranium Horseshoe Buff", "Radiation Damage", 0.05f, "Radiation damage bonus granted for each stack of the item. (1 = 100% bonus damage)");

                boneVisorEnable = cfg.Bind("Bone Visor Rework", "Enable Changes", true, "Enables the changes to bone visor. Requires BubbetsItems.");
                // Base seconds; boneDurationStack adds 1 s per extra stack.
                boneDuration = cfg.Bind("Bone Visor Rework", "Duration", 5f, "Base duration (in seconds) of the barrier regeneration buff.");
                boneDurationStack = cfg.Bind("Bone Visor Rework", "Duration Stacking", 1f, "Duration of the barrier regeneration buff for each additional stack of the item.");
                // On the 100 = 100% scale; with boneProcStack's 1.5 per extra stack, three stacks
                // reach 9, a 9% chance.
                boneProcChance = cfg.Bind("Bone Visor Rework", "Proc Chance", 6f, "Base percent chance to drop a bone shard on hit. (100 = 100% chance)");
                boneProcStack = cfg.Bind("Bone Visor Rework", "Proc Chance Stacking", 1.5f, "Percent chance to drop a bone shard for each additional stack of the item.");
            }
        }

        /// <summary>
        /// Holds the uncommon-tier entries, with the same layout as the common group: an Enable
        /// switch per item followed by its tuning values.
        /// </summary>
        public static class UncommonConfigs
        {
            public static ConfigEntry<bool> chanceDollEnable { get; set; }
            public static ConfigEntry<float> chanceDollScrap { get; set; }
            public static ConfigEntry<float> chanceDollUpgrade { get; set; }

            public static ConfigEntry<bool> ignitionEnable { get; set; }
            /// <summary>
            /// Both ignition entries below are ints: a damage multiplier counted in whole steps and
            /// a hit count.
            /// </summary>
            public static ConfigEntry<int> ignitionBurnBonus { get; set; }
            public static ConfigEntry<int> ignitionHits { get; set; }
            public static ConfigEntry<float> ignitionCooldownTime { get; set; }
            public static ConfigEntry<float> ignitionCooldownStack { get; set; }
            public static ConfigEntry<float> ignitionBurnDamage { get; set; }

            public static ConfigEntry<bool> scytheEnable { get; set; }
            public static ConfigEntry<float> scytheHeal { get; set; }
            public static ConfigEntry<float> scytheHealStack { get; set; }
            public static ConfigEntry<float> scytheCooldownTime { get; set; }

            public static ConfigEntry<bool> infusionEnable { get; set; }
            public static ConfigEntry<float> infusionSpeed { get; set; }

            public static ConfigEntry<bool> faradayEnable { get; set; }
            /// <summary>
            /// Faraday settings cover a speed and jump cap, charge rate, blast damage and blast
            /// radius, each with a stacking increment.
            /// </summary>
            public static ConfigEntry<float> faradaySpeedJumpCap { get; set; }
            public static ConfigEntry<float> faradayCharge { get; set; }
            public static ConfigEntry<float> faradayChargeStack { get; set; }
            public static ConfigEntry<float> faradayDamage { get; set; }
            public static ConfigEntry<float> faradayDamageStack { get; set; }
            public static ConfigEntry<float> faradayRadius { get; set; }
            public static ConfigEntry<float> faradayRadiusStack { get; set; }

            public static ConfigEntry<bool> transmitterEnable { get; set; }
            /// <summary>
            /// Transmitter settings split barrier into an activation amount and a per-enemy amount.
            /// </summary>
            public static ConfigEntry<float> transmitterCooldown { get; set; }
            public static ConfigEntry<float> transmitterBarrier { get; set; }
            public static ConfigEntry<float> transmitterPulseBarrier { get; set; }
            public static ConfigEntry<float> transmitterPulseRadius { get; set; }

            public static ConfigEntry<bool> bandolierEnable { get; set; }
            public static ConfigEntry<float> bandolierSpeed { get; set; }
            public static ConfigEntry<float> bandolierChance { get; set; }
            public static ConfigEntry<int> bandolierStocks { get; set; }

            public static ConfigEntry<bool> markEnable { get; set; }
            public static ConfigEntry<float> markDamage { get; set; }
            public static ConfigEntry<float> markDuration { get; set; }
            public static ConfigEntry<float> markDurationStack { get; set; }
            /// <summary>
            /// A chance on the 100 = 100% scale, unlike the fractional damage and duration values
            /// beside it.
            /// </summary>
            public static ConfigEntry<float> markChance { get; set; }

            public static ConfigEntry<bool> finEnable { get; set; }
            public static ConfigEntry<float> finDamage { get; set; }
            public static ConfigEntry<float> finChance { get; set; }
            public static ConfigEntry<float> finForce { get; set; }
            /// <summary>
            /// The fin's knockback has a fixed part and a part scaled by the hit's damage
            /// coefficient.
            /// </summary>
            public static ConfigEntry<float> finForceScale { get; set; }

            public static ConfigEntry<bool> stealthEnable { get; set; }
            public static ConfigEntry<float> stealthDamage { get; set; }
            public static ConfigEntry<float> stealthWindow { get; set; }
            public static ConfigEntry<float> stealthCooldown { get; set; }
            public static ConfigEntry<float> stealthCooldownStack { get; set; }
            /// <summary>
            /// A fraction of health lost before activation, on the 1 = 100% scale.
            /// </summary>
            public static ConfigEntry<float> stealthThreshold { get; set; }

            public static ConfigEntry<bool> chronoEnable { get; set; }
            public static ConfigEntry<float> chronoDuration { get; set; }
            public static ConfigEntry<float> chronoRecharge { get; set; }
            public static ConfigEntry<float> chronoRadius { get; set; }

            public static ConfigEntry<bool> tomeEnable { get; set; }
            public static ConfigEntry<float> tomeChance { get; set; }

            public static ConfigEntry<bool> daisyEnable { get; set; }
            public static ConfigEntry<float> daisyHeal { get; set; }
            public static ConfigEntry<float> daisyHealStack { get; set; }
            public static ConfigEntry<float> daisyInterval { get; set; }

            public static ConfigEntry<bool> harpoonEnable { get; set; }
            public static ConfigEntry<float> harpoonBonus { get; set; }
            /// <summary>
            /// Harpoon buff counts are ints, a base amount plus an amount per extra stack.
            /// </summary>
            public static ConfigEntry<int> harpoonCount { get; set; }
            public static ConfigEntry<int> harpoonCountStack { get; set; }
            public static ConfigEntry<float> harpoonDuration { get; set; }

            /// <summary>
            /// The fuel change has only an on/off switch and no tuning values in this file.
            /// </summary>
            public static ConfigEntry<bool> fuelEnable { get; set; }

            public static ConfigEntry<bool> kjaroEnable { get; set; }
            public static ConfigEntry<float> kjaroDamage { get; set; }
            public static ConfigEntry<float> kjaroDamageStack { get; set; }

            public static ConfigEntry<bool> runaldEnable { get; set; }
            public static ConfigEntry<float> runaldDamage { get; set; }
            public static ConfigEntry<float> runaldDamageStack { get; set; }

            public static ConfigEntry<bool> atgEnable { get; set; }
            public static ConfigEntry<float> atgDamage { get; set; }
            public static ConfigEntry<float> atgDamageStack { get; set; }

            public static ConfigEntry<bool> bucklerEnable { get; set; }
            public static ConfigEntry<float> bucklerDecay { get; set; }

            public static ConfigEntry<bool> compulsionEnable { get; set; }
            public static ConfigEntry<float> compulsionBarrier { get; set; }
            public static ConfigEntry<float> compulsionBarrierStack { get; set; }
            public static ConfigEntry<float> compulsionStats { get; set; }

            public static ConfigEntry<bool> shippingEnable { get; set; }
            public static ConfigEntry<int> shippingDrones { get; set; }
            public static ConfigEntry<int> shippingDroneStack { get; set; }
            public static ConfigEntry<float> shippingRegen { get; set; }
            public static ConfigEntry<float> shippingRegenStack { get; set; }
            public static ConfigEntry<float> shippingArmor { get; set; }
            public static ConfigEntry<float> shippingArmorStack { get; set; }

            public static ConfigEntry<bool> dynamiteEnable { get; set; }
            public static ConfigEntry<float> dynamiteDamage { get; set; }
            public static ConfigEntry<float> dynamiteDamageStack { get; set; }
            public static ConfigEntry<float> dynamiteDroneDamage { get; set; }
            public static ConfigEntry<float> dynamiteDroneDamageStack { get; set; }

            public static ConfigEntry<bool> seedEnable { get; set; }
            public static ConfigEntry<float> seedHeal { get; set; }
            public static ConfigEntry<float> seedHealStack { get; set; }

            public static ConfigEntry<bool> whipEnable { get; set; }
            public static ConfigEntry<float> whipSpeed { get; set; }

            public static ConfigEntry<bool> kineticEnable { get; set; }
            public static ConfigEntry<float> kineticShield { get; set; }
            public static ConfigEntry<float> kineticArmor { get; set; }
            public static ConfigEntry<float> kineticDamage { get; set; }
            public static ConfigEntry<float> kineticDamageStack { get; set; }

            public static ConfigEntry<bool> squidEnable { get; set; }
            public static ConfigEntry<float> squidDuration { get; set; }
            public static ConfigEntry<float> squidDurationStack { get; set; }
            public static ConfigEntry<float> squidHealthStack { get; set; }
            public static ConfigEntry<float> squidMax { get; set; }

            public static ConfigEntry<bool> jetBootsEnable { get; set; }
            public static ConfigEntry<float> jetBootsDamage { get; set; }
            public static ConfigEntry<float> jetBootsDamageStack { get; set; }

            public static ConfigEntry<bool> batteryEnable { get; set; }
            public static ConfigEntry<float> batteryDamage { get; set; }
            public static ConfigEntry<float> batteryDamageStack { get; set; }
            public static ConfigEntry<float> batteryDamageChance { get; set; }

            /// <summary>
            /// Binds every uncommon-tier setting into cfg, following the same lookup rules as the
            /// common group: stored values win, missing ones get their default and description.
            /// </summary>
            public static void CreateConfigEntries(ConfigFile cfg)
            {
                chanceDollEnable = cfg.Bind("Chance Doll Rework", "Enable Changes", true, "Enables the changes to chance doll.");
                // On the 100 = 100% scale per item stack, so two dolls give 20 under the
                // description's wording.
                chanceDollScrap = cfg.Bind("Chance Doll Rework", "Scrap Chance", 10f, "Percent chance to gain white scrap when a chance shrine fails, for each stack of the item. (100 = 100% chance)");
                // A single chance not tied to stack count in its description.
                chanceDollUpgrade = cfg.Bind("Chance Doll Rework", "Upgrade Chance", 50f, "Percent chance to upgrade a chance shrine reward.");

                ignitionEnable = cfg.Bind("Ignition Tank Rework", "Enable Changes", true, "Enables the changes to ignition tank.");
                // An int multiplier on the 1 = 100% more damage scale, per item stack, so the
                // default 2 per stack means three times the ignite damage with one stack.
                ignitionBurnBonus = cfg.Bind("Ignition Tank Rework", "Ignite Multiplier", 2, "Ignite damage multiplier for each stack of the item. (1 = 100% more damage)");
                // In seconds; ignitionCooldownStack removes a fraction per extra stack on the 1 =
                // 100% scale.
                ignitionCooldownTime = cfg.Bind("Ignition Tank Rework", "Ignite Cooldown", 6f, "Cooldown time (in seconds) for the ignite on hit effect.");
                ignitionCooldownStack = cfg.Bind("Ignition Tank Rework", "Ignite Cooldown Stacking", 0.1f, "Cooldown reduction for each additional stack of the item. (1 = 100% reduction)");
                ignitionBurnDamage = cfg.Bind("Ignition Tank Rework", "Ignite Base Damage", 2.5f, "Base damage of the ignite on hit effect. (1 = 100% damage)");
                // An int number of skill hits needed before the ignite effect fires.
                ignitionHits = cfg.Bind("Ignition Tank Rework", "Ignite Hits", 5, "Number of skill hits required to activate the ignite on hit effect");

                scytheEnable = cfg.Bind("Harvesters Scythe Rework", "Enable Changes", true, "Enables the changes to harvesters scythe.");
                // Flat healing; with scytheHealStack at 20, three stacks heal 60.
                scytheHeal = cfg.Bind("Harvesters Scythe Rework", "Heal Amount", 20f, "Base healing recieved from the item.");
                scytheHealStack = cfg.Bind("Harvesters Scythe Rework", "Heal Amount Stacking", 20f, "Healing recieved from each additional stack of the item.");
                // Seconds between uses, independent of stack count in this group.
                scytheCooldownTime = cfg.Bind("Harvesters Scythe Rework", "Cooldown", 2f, "Cooldown time (in seconds) between uses of the item.");

                infusionEnable = cfg.Bind("Infusion Buff", "Enable Changes", true, "Enables the changes to infusion.");
                // A maximum speed fraction per stack on the 1 = 100% scale.
                infusionSpeed = cfg.Bind("Infusion Buff", "Speed Boost", 0.1f, "Maximum speed boost to recieve from each stack of the item. (1 = 100% bonus speed)");

                faradayEnable = cfg.Bind("Faraday Spur Rebalance", "Enable Changes", true, "Enables the changes to faraday spur.");
                // The speed and jump bonus at full charge; the default 1 corresponds to +100%.
                faradaySpeedJumpCap = cfg.Bind("Faraday Spur Rebalance", "Speed & Jump Height Cap", 1f, "Speed/jump bonus granted by this item at max charge. (1 = 100% bonus speed)");
                // A multiplier on the built-in charge rate where 1 means unchanged, so 1.25 is 25%
                // faster.
                faradayCharge = cfg.Bind("Faraday Spur Rebalance", "Charge Rate", 1.25f, "Base charge rate multiplier for faraday spur. Flat buff to the vanilla charge rate. (1 = no changes)");
                faradayChargeStack = cfg.Bind("Faraday Spur Rebalance", "Charge Rate Stacking", 0.5f, "Bonus charge speed granted for each additional stack of the item. (1 = 100% faster charge rate)");
                // Coefficient at max charge; faradayDamageStack adds 4 per extra stack, so two
                // stacks reach 12.
                faradayDamage = cfg.Bind("Faraday Spur Rebalance", "Max Damage", 8f, "Damage coeffecient of the blast at max charge. (1 = 100% base damage)");
                faradayDamageStack = cfg.Bind("Faraday Spur Rebalance", "Max Damage Stacking", 4f, "Max damage coeffecient of the blast for each additional stack of the item.");
                // Meters at max charge; the stacking entry defaults to 0, so the radius does not
                // grow with stacks unless changed.
                faradayRadius = cfg.Bind("Faraday Spur Rebalance", "Max Radius Base", 40f, "Radius of the blast at max charge. (1 = 1m radius)");
                faradayRadiusStack = cfg.Bind("Faraday Spur Rebalance", "Max Radius Stacking", 0f, "Max radius of the blast for each additional stack of the item.");

                transmitterEnable = cfg.Bind("Unstable Transmitter Rework", "Enable Changes", true, "Enables the changes to unstable transmitter.");
                // A max-HP fraction; adding transmitterPulseBarrier's 0.05 for each enemy in
                // range, four enemies bring the total to 0.3 + 0.2 = 0.5.
                transmitterBarrier = cfg.Bind("Unstable Transmitter Rework", "Barrier Amount", 0.3f, "Barrier amount to recieve on activation, proportional to max HP. (1 = 100% barrier)");
                transmitterPulseBarrier = cfg.Bind("Unstable Transmitter Rework", "Barrier Per Hit", 0.05f, "Additional barrier to recieve for each enemy within the radius, proportional to max HP.");
                // Radius in meters within which enemies are counted for the per-hit barrier.
                transmitterPulseRadius = cfg.Bind("Unstable Transmitter Rework", "Pulse Radius", 30f, "Radius of the unstable transmitter pulse. (1 = 1m radius)");
                // Seconds before the item regenerates.
                transmitterCooldown = cfg.Bind("Unstable Transmitter Rework", "Cooldown", 200f, "Cooldown time (in seconds) before this item regenerates.");

                bandolierEnable = cfg.Bind("Bandolier Rework", "Enable Changes", true, "Enables the changes to bandolier.");
                // A fraction per spare ammunition stack on the 1 = 100% scale.
                bandolierSpeed = cfg.Bind("Bandolier Rework", "Attack Speed", 0.2f, "Attack speed bonus per stack of spare ammunition. (1 = 100% attack speed)");
                // On the 100 = 100% scale.
                bandolierChance = cfg.Bind("Bandolier Rework", "Drop Chance", 20f, "Chance for ammo packs to drop on kill. (100 = 100% chance)");
                // An int per ammo pack, per item stack.
                bandolierStocks = cfg.Bind("Bandolier Rework", "Recharge Stocks", 1, "The amount of spare ammunition to get per ammo pack, for each stack of the item.");

                markEnable = cfg.Bind("Death Mark Rework", "Enable Changes", true, "Enables the changes to death mark.");
                // Counted per debuff on the marked enemy, so an enemy carrying four debuffs at the
                // default 0.15 corresponds to 0.6.
                markDamage = cfg.Bind("Death Mark Rework", "Damage Bonus", 0.15f, "Amount of bonus damage to deal to enemies that are marked for death, for each debuff applied to them. (1 = 100% bonus damage)");
                // Base seconds; markDurationStack adds 2 s per extra stack, so two stacks give 6
                // s.
                markDuration = cfg.Bind("Death Mark Rework", "Duration", 4f, "Base duration (in seconds) of the death mark debuff.");
                markDurationStack = cfg.Bind("Death Mark Rework", "Duration Stacking", 2f, "Bonus duration (in seconds) of the death mark debuff, for each additional stack of the item.");
                // Chance on the 100 = 100% scale per hit.
                markChance = cfg.Bind("Death Mark Rework", "Proc Chance", 10f, "Chance on hit to mark enemies for death. (100 = 100% chance)");

                finEnable = cfg.Bind("Breaching Fin Rework", "Enable Changes", true, "Enables the changes to breaching fin.");
                // A fraction per item stack on the 1 = 100% scale.
                finDamage = cfg.Bind("Breaching Fin Rework", "Damage Bonus", 0.75f, "Damage bonus for each stack of the item. (1 = 100% damage)");
                // On the 100 = 100% scale; the description states the proc coefficient does not
                // affect it.
                finChance = cfg.Bind("Breaching Fin Rework", "Proc Chance", 25f, "Chance on hit for the item to activate, unaffected by proc coefficient. (100 = 100% chance)");
                // Added to finForceScale times the hit's damage coefficient, so a hit with
                // coefficient 3 gives 1250 + 250 × 3 = 2000.
                finForce = cfg.Bind("Breaching Fin Rework", "Base Knockback Force", 1250f, "Base knockback force applied by the item.");
                finForceScale = cfg.Bind("Breaching Fin Rework", "Scaling Knockback Force", 250f, "Additional knockback force applied by the item, multiplied by the damage coefficient of the hit.");

                stealthEnable = cfg.Bind("Old War Stealthkit Buff", "Enable Changes", true, "Enables the changes to old war stealthkit.");
                // A fraction per item stack while invisible, on the 1 = 100% scale.
                stealthDamage = cfg.Bind("Old War Stealthkit Buff", "Damage Bonus", 0.25f, "Damage bonus gained while invisible for each stack of the item. (1 = 100% damage)");
                // Seconds the bonus persists after invisibility ends.
                stealthWindow = cfg.Bind("Old War Stealthkit Buff", "Damage Window", 2f, "Amount of time (in seconds) that the damage bonus lasts for after losing invisibility.");
                // Health lost before activation, as a fraction on the 1 = 100% scale.
                stealthThreshold = cfg.Bind("Old War Stealthkit Buff", "Health Threshold", 0.5f, "Amount of health that must be lost before the item activates. (1 = 100% health)");
                // Base seconds; stealthCooldownStack removes a fraction per extra stack.
                stealthCooldown = cfg.Bind("Old War Stealthkit Buff", "Cooldown", 25f, "Base cooldown time (in seconds) between activations of the item.");
                stealthCooldownStack = cfg.Bind("Old War Stealthkit Buff", "Cooldown Stacking", 0.1f, "Cooldown time reduction for each additional stack of the item. (1 = 100% time reduction)");

                chronoEnable = cfg.Bind("Chronobauble Buff", "Enable Changes", true, "Enables the changes to chronobauble.");
                // Seconds of slow applied by the bauble.
                chronoDuration = cfg.Bind("Chronobauble Buff", "Slow Duration", 4f, "Slow debuff duration (in seconds) of the item.");
                // Counted per slowed enemy and per item stack, so five slowed enemies with one
                // stack correspond to 0.3.
                chronoRecharge = cfg.Bind("Chronobauble Buff", "Recharge Amount", 0.06f, "Skill recharge rate increase per slowed enemy, for each stack of the item. (1 = 100% Recharge Speed)");
                // Radius in meters used for counting slowed enemies.
                chronoRadius = cfg.Bind("Chronobauble Buff", "Radius", 30f, "Radius of the recharge effect (in meters).");

                tomeEnable = cfg.Bind("Ghors Tome Buff", "Enable Changes", true, "Enables the changes to ghor's tome.");
                // The value is a gold drop chance on the 100 = 100% scale per item stack, as the
                // description states.
                tomeChance = cfg.Bind("Ghors Tome Buff", "Slow Duration", 6f, "Gold drop chance on kill or interactable activation for each stack of the item. (100 = 100% chance)");

                daisyEnable = cfg.Bind("Lepton Daisy Rework", "Enable Changes", true, "Enables the changes to lepton daisy.");
                // A fraction of missing health per second; with the stacking value 0.03, two
                // stacks heal 0.10 of missing health per second.
                daisyHeal = cfg.Bind("Lepton Daisy Rework", "Heal Fraction", 0.07f, "Base percentage of missing health to heal per second. (1 = 100% missing health)");
                daisyHealStack = cfg.Bind("Lepton Daisy Rework", "Heal Fraction Stacking", 0.03f, "Bonus percentage of missing health to heal for each additional stack of the item.");

                harpoonEnable = cfg.Bind("Hunters Harpoon Rework", "Enable Changes", true, "Enables the changes to hunters harpoon.");
                // A fraction per buff stack, so a full default count of five buff stacks
                // corresponds to 1.0, or +100%.
                harpoonBonus = cfg.Bind("Hunters Harpoon Rework", "Speed Bonus", 0.2f, "Percent increase to utility skill recharge speed and movement speed for each stack of the buff. (1 = 100% increase)");
                // Seconds per buff stack with one-at-a-time decay, so five stacks fade over 5 ×
                // 0.4 = 2 s.
                harpoonDuration = cfg.Bind("Hunters Harpoon Rework", "Buff Duration", 0.4f, "Duration of each stack of the buff (in seconds). The buff decays one stack at a time.");
                // An int number of buff stacks per kill; harpoonCountStack adds 1 per extra stack,
                // so three stacks give 7.
                harpoonCount = cfg.Bind("Hunters Harpoon Rework", "Buff Count", 5, "Base amount of buff stacks to recieve when killing an enemy.");
                harpoonCountStack = cfg.Bind("Hunters Harpoon Rework", "Buff Count Stacking", 1, "Bonus amount of buff stacks to recieve for each additional stack of the item.");

                // A bare switch; the change it governs takes no tuning values from this file.
                fuelEnable = cfg.Bind("Fuel Cell Nerf", "Enable Changes", true, "Enables the changes to fuel cell.");

                kjaroEnable = cfg.Bind("Kjaros Band Nerf", "Enable Changes", true, "Enables the changes to kjaro's band.");
                // A TOTAL-damage coefficient; its stacking entry adds 1.35 per extra stack, so two
                // stacks give 4.05.
                kjaroDamage = cfg.Bind("Kjaros Band Nerf", "Damage Coefficient", 2.7f, "Base damage coefficient of the tornado. (1 = 100% TOTAL damage)");
                kjaroDamageStack = cfg.Bind("Kjaros Nerf", "Damage Coefficient Stacking", 1.35f, "Bonus damage coefficient of the tornado for each additional stack of the item.");

                runaldEnable = cfg.Bind("Runalds Band Nerf", "Enable Changes", true, "Enables the changes to runald's band.");
                // A TOTAL-damage coefficient; two stacks with runaldDamageStack's 1.2 give 3.6.
                runaldDamage = cfg.Bind("Runalds Band Nerf", "Damage Coefficient", 2.4f, "Base damage coefficient of the blast. (1 = 100% TOTAL damage)");
                runaldDamageStack = cfg.Bind("Runalds Band Nerf", "Damage Coefficient Stacking", 1.2f, "Bonus damage coefficient of the blast for each additional stack of the item.");

                atgEnable = cfg.Bind("AtG Missile Nerf", "Enable Changes", true, "Enables the changes to atg missile.");
                // A TOTAL-damage coefficient; two stacks with atgDamageStack's 1.5 give 4.5.
                atgDamage = cfg.Bind("AtG Missile Nerf", "Damage Coefficient", 3f, "Base damage coefficient of the missile. (1 = 100% TOTAL damage)");
                atgDamageStack = cfg.Bind("AtG Missile Nerf", "Damage Coefficient Stacking", 1.5f, "Bonus damage coefficient of the missile for each additional stack of the item.");

                bucklerEnable = cfg.Bind("Rose Buckler Buff", "Enable Changes", true, "Enables the changes to rose buckler.");
                // On the 1 = -100% decay scale, so 0.4 means barrier decays 40% slower while
                // sprinting.
                bucklerDecay = cfg.Bind("Rose Buckler Buff", "Barrier Decay Rate", 0.4f, "How much to reduce barrier decay rate by while sprinting. (1 = -100% barrier decay)");

                compulsionEnable = cfg.Bind("Collectors Compulsion Rebalance", "Enable Changes", true, "Enables the changes to collector's compulsion.");
                // Flat barrier per pickup; compulsionBarrierStack adds 5 per extra stack, so three
                // stacks give 20.
                compulsionBarrier = cfg.Bind("Collectors Compulsion Rebalance", "Barrier", 10f, "Base amount of barrier to gain per pickup.");
                compulsionBarrierStack = cfg.Bind("Collectors Compulsion Rebalance", "Barrier Stacking", 5f, "Bonus amount of barrier for each additional stack of the item.");
                // Per buff stack on the 1 = +100% scale.
                compulsionStats = cfg.Bind("Collectors Compulsion Rebalance", "Stat Bonus", 0.025f, "Increase to all stats per stack of the buff. (1 = +100% stats)");

                shippingEnable = cfg.Bind("Shipping Request Form Rework", "Enable Changes", true, "Enables the changes to shipping request form.");
                // An int drone count; shippingDroneStack adds 1 per extra stack, so three stacks
                // summon 4.
                shippingDrones = cfg.Bind("Shipping Request Form Rework", "Strike Drones", 2, "Base amount of strike drones to summon from the beacon.");
                shippingDroneStack = cfg.Bind("Shipping Request Form Rework", "Strike Drone Stacking", 1, "Bonus amount of strike drones to summon for each additional stack of the item.");
                // Flat armor for all drones; with shippingArmorStack's 5, three stacks give 35.
                shippingArmor = cfg.Bind("Shipping Request Form Rework", "Drone Armor", 25f, "Base amount of armor for all your drones to gain.");
                shippingArmorStack = cfg.Bind("Shipping Request Form Rework", "Drone Armor Stacking", 5f, "Bonus amount of armor for all your drones to gain for each additional stack of the item.");
                // A regen multiplier on the 1 = +100% scale; the stacking entry adds the same 0.5
                // per extra stack.
                shippingRegen = cfg.Bind("Shipping Request Form Rework", "Drone Regeneration", 0.5f, "Base health regen multiplier for all your drones to gain. (1 = +100% regen)");
                shippingRegenStack = cfg.Bind("Shipping Request Form Rework", "Drone Regeneration Stacking", 0.5f, "Bonus health regen multiplier for all your drones to gain for each additional stack of the item.");

                dynamiteEnable = cfg.Bind("Box of Dynamite Buff", "Enable Changes", true, "Enables the changes to box of dynamite.");
                // Coefficient on the 1 = 100% scale; dynamiteDamageStack adds 1.2 per extra stack,
                // so two stacks reach 4.2.
                dynamiteDamage = cfg.Bind("Box of Dynamite Buff", "Dynamite Damage", 3f, "Base damage coefficient of the dynamite. (1 = 100% damage)");
                dynamiteDamageStack = cfg.Bind("Box of Dynamite Buff", "Dynamite Damage Stacking", 1.2f, "Bonus damage coefficient of the dynamite for each additional stack of the item.");
                // A drone damage fraction on the 1 = +100% scale, with the same 0.1 added per
                // extra stack.
                dynamiteDroneDamage = cfg.Bind("Box of Dynamite Buff", "Drone Damage", 0.1f, "Base drone damage bonus from the item. (1 = +100% damage)");
                dynamiteDroneDamageStack = cfg.Bind("Box of Dynamite Buff", "Drone Damage Stacking", 0.1f, "Bonus drone damage bonus for each additional stack of the item.");

                jetBootsEnable = cfg.Bind("Prototype Jet Boots Rebalance", "Enable Changes", true, "Enables the changes to prototype jet boots. Requires Starstorm2.");
                // Base coefficient; with jetBootsDamageStack's 1.5, two stacks reach 6.
                jetBootsDamage = cfg.Bind("Prototype Jet Boots Rebalance", "Damage", 4.5f, "Base damage coefficient of the item. (1 = 100% damage)");
                jetBootsDamageStack = cfg.Bind("Prototype Jet Boots Rebalance", "Damage Stacking", 1.5f, "Bonus damage coefficient for each additional stack of the item.");

                batteryEnable = cfg.Bind("Volatile Thorium Battery Rebalance", "Enable Changes", true, "Enables the changes to volatile thorium battery. Requires Meltdown.");
                // Base coefficient of the wave; two stacks with batteryDamageStack's 0.8 reach
                // 2.8.
                batteryDamage = cfg.Bind("Volatile Thorium Battery Rebalance", "Damage", 2f, "Base damage coefficient of the radiation wave. (1 = 100% damage)");
                batteryDamageStack = cfg.Bind("Volatile Thorium Battery Rebalance", "Damage Stacking", 0.8f, "Bonus damage coefficient granted for each additional stack of the item.");
                // On the 100 = 100% scale, rolled per radiation damage tick according to the
                // description.
                batteryDamageChance = cfg.Bind("Volatile Thorium Battery Rebalance", "Radiation Wave Proc Chance", 20f, "Percent chance per radiation damage tick for the item to proc. (100 = 100% chance)");
            }
        }

        /// <summary>
        /// Holds the legendary-tier entries; some groups add extra bool switches beside Enable
        /// Changes, such as compatibility and behaviour toggles.
        /// </summary>
        public static class LegendaryConfigs
        {
            public static ConfigEntry<bool> duplicatorEnable { get; set; }
            /// <summary>
            /// A compatibility switch that defaults to false and, per its description, is meant to
            /// be turned on when a particular other plugin is installed; no Has property covers
            /// that plugin, so the user sets it by hand.
            /// </summary>
            public static ConfigEntry<bool> duplicatorCompat { get; set; }
            public static ConfigEntry<float> duplicatorDropChance { get; set; }
            /// <summary>
            /// An int number of seconds, added per item stack.
            /// </summary>
            public static ConfigEntry<int> duplicatorDuration { get; set; }

            public static ConfigEntry<bool> vultureEnable { get; set; }
            public static ConfigEntry<bool> vultureHeal { get; set; }
            public static ConfigEntry<float> vultureEliteDamage { get; set; }
            public static ConfigEntry<float> vultureDropChance { get; set; }
            public static ConfigEntry<float> vultureHealPercent { get; set; }

            public static ConfigEntry<bool> raincoatEnable { get; set; }
            public static ConfigEntry<float> raincoatCooldownTime { get; set; }
            public static ConfigEntry<float> raincoatCooldownStack { get; set; }
            public static ConfigEntry<float> raincoatBarrier { get; set; }
            public static ConfigEntry<float> raincoatDuration { get; set; }

            public static ConfigEntry<bool> warbondsEnable { get; set; }
            /// <summary>
            /// An int gold requirement; its description says it scales over time, so 15 is a
            /// starting amount.
            /// </summary>
            public static ConfigEntry<int> warbondsGoldCost { get; set; }
            public static ConfigEntry<float> warbondsDamage { get; set; }
            public static ConfigEntry<float> warbondsDamageStack { get; set; }

            public static ConfigEntry<bool> icbmEnable { get; set; }
            public static ConfigEntry<float> icbmDamage { get; set; }
            public static ConfigEntry<float> icbmDamageStack { get; set; }
            public static ConfigEntry<float> icbmCooldown { get; set; }
            public static ConfigEntry<float> icbmCooldownStack { get; set; }

            public static ConfigEntry<bool> daggerEnable { get; set; }
            public static ConfigEntry<float> daggerDamage { get; set; }
            public static ConfigEntry<float> daggerDamageStack { get; set; }

            public static ConfigEntry<bool> runicEnable { get; set; }
            public static ConfigEntry<float> runicBonusDamage { get; set; }
            public static ConfigEntry<float> runicBonusChanceStack { get; set; }

            public static ConfigEntry<bool> teslaEnable { get; set; }
            public static ConfigEntry<float> teslaDamage { get; set; }
            public static ConfigEntry<float> teslaRange { get; set; }

            public static ConfigEntry<bool> networkEnable { get; set; }
            public static ConfigEntry<float> networkDamage { get; set; }

            public static ConfigEntry<bool> behemothEnable { get; set; }
            public static ConfigEntry<float> behemothDamage { get; set; }
            public static ConfigEntry<float> behemothDamageStack { get; set; }

            public static ConfigEntry<bool> chaosEnable { get; set; }

            public static ConfigEntry<bool> sonorousEnable { get; set; }
            public static ConfigEntry<float> sonorousChance { get; set; }

            public static ConfigEntry<bool> alienEnable { get; set; }
            public static ConfigEntry<float> alienRecharge { get; set; }
            public static ConfigEntry<float> alienRechargeStack { get; set; }

            public static ConfigEntry<bool> fallbootsEnable { get; set; }
            public static ConfigEntry<float> fallbootsCooldown { get; set; }
            public static ConfigEntry<float> fallbootsDamageStack { get; set; }

            public static ConfigEntry<bool> plantEnable { get; set; }
            public static ConfigEntry<float> plantRadius { get; set; }
            public static ConfigEntry<float> plantRadiusStack { get; set; }
            public static ConfigEntry<float> plantDuration { get; set; }
            public static ConfigEntry<float> plantDurationStack { get; set; }
            public static ConfigEntry<float> plantDamage { get; set; }
            public static ConfigEntry<float> plantHeal { get; set; }
            public static ConfigEntry<float> plantDamageHeal { get; set; }

            public static ConfigEntry<bool> opinionEnable { get; set; }
            public static ConfigEntry<float> opinionDamage { get; set; }
            public static ConfigEntry<float> opinionDamageStack { get; set; }

            public static ConfigEntry<bool> discEnable { get; set; }
            /// <summary>
            /// Disc charges are ints: a cap for the first stack and an increment per extra stack.
            /// </summary>
            public static ConfigEntry<int> discCharge { get; set; }
            public static ConfigEntry<int> discChargeStack { get; set; }
            public static ConfigEntry<float> discDuration { get; set; }
            public static ConfigEntry<float> discImpactDamage { get; set; }
            public static ConfigEntry<float> discBlastDamage { get; set; }
            public static ConfigEntry<float> discDamageStack { get; set; }

            public static ConfigEntry<bool> meathookEnable { get; set; }
            public static ConfigEntry<float> meathookDamage { get; set; }
            public static ConfigEntry<float> meathookDamageStack { get; set; }

            public static ConfigEntry<bool> justiceEnable { get; set; }
            public static ConfigEntry<float> justiceArmor { get; set; }
            public static ConfigEntry<float> justiceDamage { get; set; }
            public static ConfigEntry<float> justiceDamageStack { get; set; }

            public static ConfigEntry<bool> aegisEnable { get; set; }
            public static ConfigEntry<float> aegisBarrier { get; set; }
            public static ConfigEntry<float> aegisBarrierStack { get; set; }

            public static ConfigEntry<bool> orphanEnable { get; set; }
            public static ConfigEntry<bool> orphanVelocity { get; set; }
            public static ConfigEntry<float> orphanDamage { get; set; }
            public static ConfigEntry<float> orphanCooldown { get; set; }
            public static ConfigEntry<float> orphanHeal { get; set; }

            public static ConfigEntry<bool> maskEnable { get; set; }
            /// <summary>
            /// Mask damage values are ints counting boosts, each worth 10% by the description.
            /// </summary>
            public static ConfigEntry<int> maskDamage { get; set; }
            public static ConfigEntry<int> maskDamageStack { get; set; }
            public static ConfigEntry<float> maskDuration { get; set; }
            public static ConfigEntry<float> maskReduction { get; set; }
            public static ConfigEntry<float> maskReductionStack { get; set; }

            public static ConfigEntry<bool> frostEnable { get; set; }
            public static ConfigEntry<float> frostTimer { get; set; }
            public static ConfigEntry<float> frostTimerStack { get; set; }
            public static ConfigEntry<float> frostDamage { get; set; }
            public static ConfigEntry<float> frostRadius { get; set; }
            public static ConfigEntry<float> frostDamageScale { get; set; }
            public static ConfigEntry<float> frostRadiusScale { get; set; }
            public static ConfigEntry<float> frostRadiusScaleStack { get; set; }
            /// <summary>
            /// An int number of seconds for the ice storm to reach full size.
            /// </summary>
            public static ConfigEntry<int> frostDuration { get; set; }

            public static ConfigEntry<bool> scopeEnable { get; set; }
            public static ConfigEntry<float> scopeChance { get; set; }
            public static ConfigEntry<float> scopeMult { get; set; }
            public static ConfigEntry<float> scopeMultStack { get; set; }
            public static ConfigEntry<float> scopeCrit { get; set; }

            /// <summary>
            /// Binds every legendary-tier setting into cfg, with the same lookup rules as the other
            /// groups.
            /// </summary>
            public static void CreateConfigEntries(ConfigFile cfg)
            {
                duplicatorEnable = cfg.Bind("Substandard Duplicator Rework", "Enable Changes", true, "Enables the changes to substandard duplicator.");
                // Defaults to false so the compatibility path stays off unless a user enables it.
                duplicatorCompat = cfg.Bind("Substandard Duplicator Rework", "TempItemsTooShort Compat", false, "Enable this if TempItemsTooShort is installed or else the game will blow itself up.");
                // On the 100 = 100% scale per kill.
                duplicatorDropChance = cfg.Bind("Substandard Duplicator Rework", "Proc Chance", 8f, "Percent chance to drop a temporary item on kill. (100 = 100% chance)");
                // An int count of seconds per item stack; three stacks add 90 seconds.
                duplicatorDuration = cfg.Bind("Substandard Duplicator Rework", "Duration", 30, "Duration increase (in seconds) for temporary items per stack of the item.");

                vultureEnable = cfg.Bind("Wake Of Vultures Rework", "Enable Changes", true, "Enables the changes to wake of vultures.");
                // Defaults to false, leaving the barrier behaviour in place unless a user opts
                // into healing.
                vultureHeal = cfg.Bind("Wake Of Vultures Rework", "Change to Healing", false, "Changes the barrier gain from wake of vultures into healing.");
                // Per item stack; applies only against elites above half health, per the
                // description.
                vultureEliteDamage = cfg.Bind("Wake Of Vultures Rework", "Elite Damage Bonus", 0.5f, "Damage bonus granted against elites above half health for each stack of the item. (1 = 100% bonus damage)");
                // A flat chance on the 100 = 100% scale per stack, so 2 means 2% with one stack.
                vultureDropChance = cfg.Bind("Wake Of Vultures Rework", "Elite Aspect Drop Chance", 2f, "Flat percent chance for an elite aspect to drop on kill for each stack of the item. (100 = 100% chance)");
                // A max-HP fraction gained per elite kill on the 1 = 100% scale.
                vultureHealPercent = cfg.Bind("Wake Of Vultures Rework", "Barrier Percent", 0.3f, "Max HP fraction to gain as barrier upon killing an elite. (1 = 100% barrier)");

                raincoatEnable = cfg.Bind("Bens Raincoat Rework", "Enable Changes", true, "Enables the changes to bens raincoat.");
                // Base seconds; raincoatCooldownStack removes 0.2 of the cooldown per extra stack
                // on the 1 = 100% scale.
                raincoatCooldownTime = cfg.Bind("Bens Raincoat Rework", "Cooldown", 15f, "Cooldown time (in seconds) between uses of the item.");
                raincoatCooldownStack = cfg.Bind("Bens Raincoat Rework", "Cooldown Stacking", 0.2f, "Cooldown reduction for each additional stack of the item. (1 = 100% reduction)");
                // A max-HP fraction of barrier on activation.
                raincoatBarrier = cfg.Bind("Bens Raincoat Rework", "Barrier Amount", 0.25f, "Barrier amount to recieve on activation, proportional to max HP. (1 = 100% barrier)");
                // Seconds of invulnerability on activation.
                raincoatDuration = cfg.Bind("Bens Raincoat Rework", "Invulnerability Time", 3f, "Duration of the invulnerability (in seconds) to recieve on activation.");

                warbondsEnable = cfg.Bind("War Bonds Rework", "Enable Changes", true, "Enables the changes to war bonds.");
                warbondsGoldCost = cfg.Bind("War Bonds Rework", "Gold Rewuirement", 15, "Required amount of gold to spend per barrage stack (scales over time).");
                // Base coefficient; warbondsDamageStack adds 3 per extra stack, so two stacks
                // reach 18.
                warbondsDamage = cfg.Bind("War Bonds Rework", "Barrage Damage", 15f, "Base damage coefficient of the barrage. (1 = 100% damage)");
                warbondsDamageStack = cfg.Bind("War Bonds Rework", "Barrage Damage Stacking", 3f, "Bonus damage coefficient of the barrage for each additional stack of the item.");

                icbmEnable = cfg.Bind("Pocket ICBM Rework", "Enable Changes", true, "Enables the changes to pocket icbm.");
                // Base coefficient; with icbmDamageStack's 0.5, three stacks reach 6.
                icbmDamage = cfg.Bind("Pocket ICBM Rework", "Auto-Missile Damage", 5f, "Base damage coefficient of the auto-missiles. (1 = 100% damage)");
                icbmDamageStack = cfg.Bind("Pocket ICBM Rework", "Auto-Missile Damage Stacking", 0.5f, "Bonus damage coefficient of the auto-missiles for each additional stack of the item.");
                // Base seconds between auto-missiles; the stacking entry reduces this by 0.25 per
                // extra stack.
                icbmCooldown = cfg.Bind("Pocket ICBM Rework", "Auto-Missile Interval", 10f, "Base time (in seconds) between auto-missiles.");
                icbmCooldownStack = cfg.Bind("Pocket ICBM Rework", "Auto-Missile Interval Stacking", 0.25f, "Time reduction for each additional stack of the item.");

                daggerEnable = cfg.Bind("Ceremonial Dagger Nerf", "Enable Changes", true, "Enables the changes to ceremonial dagger.");
                // On the 1 = 100% base damage scale; daggerDamageStack adds 0.75 per extra stack,
                // so two stacks give 2.25.
                daggerDamage = cfg.Bind("Ceremonial Dagger Nerf", "Damage Coefficient", 1.5f, "Base damage coefficient of the daggers. (1 = 100% base damage)");
                daggerDamageStack = cfg.Bind("Ceremonial Dagger Nerf", "Damage Coefficient Stacking", 0.75f, "Bonus damage coefficient of the daggers for each additional stack of the item.");

                runicEnable = cfg.Bind("Runic Lens Nerf", "Enable Changes", true, "Enables the changes to runic lens.");
                // Extra meteor damage for each 100% of the initial hit, so an initial hit of 400%
                // at the default adds 4 × 0.5 = 2.0.
                runicBonusDamage = cfg.Bind("Runic Lens Nerf", "Bonus Damage", 0.5f, "Bonus meteor damage for every 100% of damage dealt in the initial hit. (1 = 100% damage)");

                teslaEnable = cfg.Bind("Unstable Tesla Coil Nerf", "Enable Changes", true, "Enables the changes to unstable tesla coil.");
                // Per 0.5 s tick, so the default amounts to 3.6 per second.
                teslaDamage = cfg.Bind("Unstable Tesla Coil Nerf", "Damage", 1.8f, "Damage dealt from the lightning every 0.5s. (1 = 100% damage)");
                // Meters reached by the lightning.
                teslaRange = cfg.Bind("Unstable Tesla Coil Nerf", "Range", 30f, "Range (in meters) of the lightning.");

                networkEnable = cfg.Bind("Networked Suffering Nerf", "Enable Changes", true, "Enables the changes to networked suffering.");
                // A fraction of damage sent to the shared pool on the 1 = 100% scale.
                networkDamage = cfg.Bind("Networked Suffering Nerf", "Damage Sharing", 0.3f, "Percentage of damage that gets added to the shared damage pool. (1 = 100% damage)");

                sonorousEnable = cfg.Bind("Sonorous Whispers Rework", "Enable Changes", true, "Enables the changes to sonorous whispers.");
                // On the 100 = 100% scale, for non-elite bosses only.
                sonorousChance = cfg.Bind("Sonorous Whispers Rework", "Drop Chance", 35f, "Chance for boss items to drop from non-elite bosses. (100 = 100% chance)");

                alienEnable = cfg.Bind("Alien Head Rework", "Enable Changes", true, "Enables the changes to alien head.");
                // A fraction of the used skill's cooldown: with a 10 s skill, the default refunds
                // 2 s to the other skills.
                alienRecharge = cfg.Bind("Alien Head Rework", "Skill Recharge", 0.2f, "Base percentage of the skill's cooldown to recharge your other skills by. (1 = 100%)");
                // Added per extra stack, so two stacks refund 0.25 of the cooldown.
                alienRechargeStack = cfg.Bind("Alien Head Rework", "Skill Recharge Stacking", 0.05f, "Bonus percentage of the skill's cooldown to recharge your other skills by for each additional stack of the item.");

                plantEnable = cfg.Bind("Interstellar Desk Plant Rework", "Enable Changes", true, "Enables the changes to interstellar desk plant.");
                // Meters; plantRadiusStack adds 2.5 m per extra stack, so three stacks reach 15 m.
                plantRadius = cfg.Bind("Interstellar Desk Plant Rework", "Radius", 10f, "Base radius (in meters) of the plant.");
                plantRadiusStack = cfg.Bind("Interstellar Desk Plant Rework", "Radius Stacking", 2.5f, "Bonus radius (in meters) for each additional stack of the item.");
                // Seconds; the stacking entry adds 2.5 s per extra stack.
                plantDuration = cfg.Bind("Interstellar Desk Plant Rework", "Duration", 10f, "Base duration (in seconds) of the plant.");
                plantDurationStack = cfg.Bind("Interstellar Desk Plant Rework", "Duration Stacking", 2.5f, "Bonus duration (in seconds) for each additional stack of the item.");
                // Per second, non-lethal, and scaled by ambient level according to the
                // description.
                plantDamage = cfg.Bind("Interstellar Desk Plant Rework", "Damage", 1.5f, "Damage coefficient per second from the plant. The damage is non-lethal and scales with the ambient level. (1 = 100% damage)");
                // A health fraction per second on the 1 = 100% scale.
                plantHeal = cfg.Bind("Interstellar Desk Plant Rework", "Healing", 0.02f, "Healing per second from the plant. (1 = 100% health)");
                // Added per damage instance on top of plantHeal, per second.
                plantDamageHeal = cfg.Bind("Interstellar Desk Plant Rework", "Healing from Damage", 0.02f, "Additional healing per second for each damage instance. (1 = 100% health)");

                opinionEnable = cfg.Bind("Nkuhanas Opinion Rebalance", "Enable Changes", true, "Enables the changes to n'kuhana's opinion.");
                // A fraction of maximum health dealt as damage; with opinionDamageStack's 0.25,
                // two stacks deal 0.75.
                opinionDamage = cfg.Bind("Nkuhanas Opinion Rebalance", "Damage", 0.5f, "Base percentage of your maximum health to deal as damage. (1 = 100% health)");
                opinionDamageStack = cfg.Bind("Nkuhanas Opinion Rebalance", "Damage Stacking", 0.25f, "Bonus percentage of your maximum health to deal as damage for each additional stack of the item.");

                discEnable = cfg.Bind("Resonance Disc Rework", "Enable Changes", true, "Enables the changes to resonance disc.");
                // An int cap on stored charge; discChargeStack adds 1 per extra stack, so three
                // stacks hold 7.
                discCharge = cfg.Bind("Resonance Disc Rework", "Max Charge", 5, "Maximum amount of charge that you can have at a time. Each charge multiplies the damage of the disc.");
                discChargeStack = cfg.Bind("Resonance Disc Rework", "Max Charge Stacking", 1, "Bonus amount of charge that you can have at a time for each additional stack of the item.");
                // Seconds after the first charge before the disc launches itself.
                discDuration = cfg.Bind("Resonance Disc Rework", "Duration", 10f, "Time (in seconds) after gaining the first charge before the disc automatically launches itself at an enemy.");
                discImpactDamage = cfg.Bind("Resonance Disc Rework", "Impact Damage", 1f, "Base damage coefficient of the disc launch/return. (1 = 100% damage)");
                // Explosion coefficient, separate from the impact coefficient above it.
                discBlastDamage = cfg.Bind("Resonance Disc Rework", "Explosion Damage", 10f, "Base damage coefficient of the disc explosion. (1 = 100% damage)");
                // A multiplier where 1 doubles the damage, so the default 0.5 per extra stack
                // means 1.5× with two stacks.
                discDamageStack = cfg.Bind("Resonance Disc Rework", "Damage Stacking", 0.5f, "Bonus damage multiplier for each additional stack of the item. (1 = 2x damage)");

                meathookEnable = cfg.Bind("Sentient Meat Hook Rebalance", "Enable Changes", true, "Enables the changes to sentient meat hook.");
                // A TOTAL-damage coefficient; two stacks with meathookDamageStack's 0.5 give 2.
                meathookDamage = cfg.Bind("Sentient Meat Hook Rebalance", "Damage Coefficient", 1.5f, "Base damage coefficient of the hooks. (1 = 100% TOTAL damage)");
                meathookDamageStack = cfg.Bind("Sentient Meat Hook Rebalance", "Damage Coefficient Stacking", 0.5f, "Bonus damage coefficient of the hooks for each additional stack of the item.");

                justiceEnable = cfg.Bind("Shattering Justice Rebalance", "Enable Changes", true, "Enables the changes to shattering justice.");
                // Base coefficient; the stacking entry adds the same 7.5, so two stacks give 15.
                justiceDamage = cfg.Bind("Shattering Justice Rebalance", "Damage", 7.5f, "Base damage coefficient of the strike. (1 = 100% damage)");
                justiceDamageStack = cfg.Bind("Shattering Justice Rebalance", "Damage Stacking", 7.5f, "Bonus damage coefficient of the strike for each additional stack of the item.");
                // A flat armor reduction amount.
                justiceArmor = cfg.Bind("Shattering Justice Rebalance", "Armor Reduction", 40f, "Armor reduction applied by this item.");

                aegisEnable = cfg.Bind("Aegis Rework", "Enable Changes", true, "Enables the changes to aegis.");
                // A fraction of healing converted to barrier; two stacks with aegisBarrierStack's
                // 0.25 give 0.75.
                aegisBarrier = cfg.Bind("Aegis Rework", "Barrier", 0.5f, "Base percentage of healing to gain as barrier. (1 = 100% healing)");
                aegisBarrierStack = cfg.Bind("Aegis Rework", "Barrier Stacking", 0.25f, "Bonus percentage of healing to gain as barrier for each additional stack of the item.");

                orphanEnable = cfg.Bind("Orphaned Core Buff", "Enable Changes", true, "Enables the changes to orphaned core.");
                // Defaults to true, so the speed-based damage bonus is removed unless a user turns
                // this off.
                orphanVelocity = cfg.Bind("Orphaned Core Buff", "Remove Speed Scaling", true, "Removes the orphaned core speed damage bonus.");
                // Coefficient per item stack, so two stacks give 16.
                orphanDamage = cfg.Bind("Orphaned Core Buff", "Damage", 8f, "Base damage coefficient of the orphaned core attack per stack of the item. (1 = 100% damage)");
                // A max-HP fraction healed, applied to both parties per the description.
                orphanHeal = cfg.Bind("Orphaned Core Buff", "Healing", 0.15f, "Percentage of max hp to heal when petting best buddy. Applies to both you and best buddy. (1 = 100% health)");
                // Seconds between pets.
                orphanCooldown = cfg.Bind("Orphaned Core Buff", "Petting Cooldown", 5f, "Cooldown time (in seconds) for petting best buddy.");

                maskEnable = cfg.Bind("Happiest Mask Rework", "Enable Changes", true, "Enables the changes to happiest mask.");
                // Seconds each ghost lasts before penalties.
                maskDuration = cfg.Bind("Happiest Mask Rework", "Ghost Duration", 50f, "Duration (in seconds) of the summoned ghosts.");
                // Base seconds removed from a ghost each time another is summoned;
                // maskReductionStack cuts this penalty by 0.25 per extra stack.
                maskReduction = cfg.Bind("Happiest Mask Rework", "Time Penalty", 10f, "Base time (in seconds) to remove from a ghost's duration each time a new one is summoned.");
                maskReductionStack = cfg.Bind("Happiest Mask Rework", "Time Penalty Stacking", 0.25f, "Time penalty reduction for each additional stack of the item. (1 = 100% reduction)");
                // An int number of boosts at 10% each, so the default 25 means +250%, and
                // maskDamageStack's 15 adds +150% per extra stack.
                maskDamage = cfg.Bind("Happiest Mask Rework", "Ghost Damage", 25, "Base amount of damage boosts to give to the ghosts. (1 = +10% damage)");
                maskDamageStack = cfg.Bind("Happiest Mask Rework", "Ghost Damage Stacking", 15, "Bonus amount of damage boosts for each additional stack of the item.");

                frostEnable = cfg.Bind("Frost Relic Rework", "Enable Changes", true, "Enables the changes to frost relic.");
                // Seconds in combat before the storm starts; frostTimerStack reduces this per
                // extra stack.
                frostTimer = cfg.Bind("Frost Relic Rework", "Combat Timer", 5f, "Base time (in seconds) that you have to remain in combat for the ice storm to active.");
                frostTimerStack = cfg.Bind("Frost Relic Rework", "Combat Timer Stacking", 0.25f, "Combat time reduction for each additional stack of this item. (100% = 100% reduction)");
                // Starting radius in meters; with frostRadiusScale's 1 m per second and
                // frostDuration's 15 s to reach full size, one stack grows to 25 m.
                frostRadius = cfg.Bind("Frost Relic Rework", "Base Radius", 10f, "Base radius (in meters) of the ice storm.");
                frostRadiusScale = cfg.Bind("Frost Relic Rework", "Radius Per Second", 1f, "Additional radius (in meters) of the ice storm per second of it being active.");
                // Added per extra stack to the per-second growth, so two stacks grow 1.5 m per
                // second.
                frostRadiusScaleStack = cfg.Bind("Frost Relic Rework", "Radius Per Second Stacking", 0.5f, "Bonus radius (in meters) of the ice storm per second for each additional stack of the item.");
                // Base DPS on the 1 = 100% scale; with frostDamageScale's 0.25 per active second,
                // the storm reaches 8.75 at 15 s.
                frostDamage = cfg.Bind("Frost Relic Rework", "Base Damage", 5f, "Base DPS of the ice storm. (1 = 100% DPS)");
                frostDamageScale = cfg.Bind("Frost Relic Rework", "Damage Per Second", 0.25f, "Additional DPS of the ice storm per second of it being active.");
                frostDuration = cfg.Bind("Frost Relic Rework", "Scale Duration", 15, "Time (in seconds) that it takes for the ice storm to reach max size.");

                behemothEnable = cfg.Bind("Brilliant Behemoth Rebalance", "Enable Changes", true, "Enables the changes to brilliant behemoth.");
                // A TOTAL-damage coefficient; behemothDamageStack adds 0.1 per extra stack, so
                // three stacks reach 0.7.
                behemothDamage = cfg.Bind("Brilliant Behemoth Rebalance", "Damage", 0.5f, "Base damage coefficient of the explosions. (1 = 100% TOTAL damage)");
                behemothDamageStack = cfg.Bind("Brilliant Behemoth Rebalance", "Damage Stacking", 0.1f, "Bonus damage coefficient of the explosions for each additional stack of the item.");

                scopeEnable = cfg.Bind("Laser Scope Rework", "Enable Changes", true, "Enables the changes to laser scope.");
                // A multiplier where 2 means double damage, so 5 means five times.
                scopeMult = cfg.Bind("Laser Scope Rework", "Damage Multiplier", 5f, "Base damage multiplier applied by the item. (2 = 2x damage)");
                scopeMultStack = cfg.Bind("Laser Scope Rework", "Damage Multiplier Stacking", 0.25f, "Bonus increase to the total damage multiplier for each additional stack of the item. (1 = +100% multiplier increase)");
                // On the 100 = 100% scale, applied to hits that have already crit.
                scopeChance = cfg.Bind("Laser Scope Rework", "Supercrit Chance", 15f, "Percent chance for crits to become supercrits. (100 = 100% chance)");
                // A flat crit chance on the 100 = 100% scale.
                scopeCrit = cfg.Bind("Laser Scope Rework", "Crit Chance", 10f, "Crit chance bonus granted by the item. (100 = 100% crit chance)");
            }
        }

        /// <summary>
        /// Holds the boss-tier entries, including the only enemy-side toggle in these groups,
        /// genesisEnemyEnable.
        /// </summary>
        public static class BossConfigs
        {
            public static ConfigEntry<bool> knurlEnable { get; set; }
            public static ConfigEntry<float> knurlHP { get; set; }
            public static ConfigEntry<float> knurlRegen { get; set; }

            public static ConfigEntry<bool> genesisEnable { get; set; }
            public static ConfigEntry<bool> genesisEnemyEnable { get; set; }
            public static ConfigEntry<float> genesisDamage { get; set; }
            public static ConfigEntry<float> genesisDamageStack { get; set; }
            public static ConfigEntry<float> genesisCharge { get; set; }
            public static ConfigEntry<float> genesisChargeStack { get; set; }

            public static ConfigEntry<bool> glandEnable { get; set; }
            /// <summary>
            /// An int count of 10% steps per its description.
            /// </summary>
            public static ConfigEntry<int> glandBonus { get; set; }

            public static ConfigEntry<bool> planulaEnable { get; set; }
            public static ConfigEntry<float> planulaFlatHeal { get; set; }
            public static ConfigEntry<float> planulaPercentHeal { get; set; }
            public static ConfigEntry<float> planulaInterval { get; set; }
            public static ConfigEntry<float> planulaIntervalStack { get; set; }
            /// <summary>
            /// Embryo caps are ints: a base cap and an amount per extra stack.
            /// </summary>
            public static ConfigEntry<int> planulaMax { get; set; }
            public static ConfigEntry<int> planulaMaxStack { get; set; }

            public static ConfigEntry<bool> conductorEnable { get; set; }
            public static ConfigEntry<float> conductorChance { get; set; }
            public static ConfigEntry<float> conductorDuration { get; set; }
            public static ConfigEntry<float> conductorDurationStack { get; set; }
            public static ConfigEntry<float> conductorBoost { get; set; }
            public static ConfigEntry<float> conductorBoostStack { get; set; }

            public static ConfigEntry<bool> nucleusEnable { get; set; }
            public static ConfigEntry<float> nucleusBarrier { get; set; }
            public static ConfigEntry<float> nucleusBarrierDuration { get; set; }
            public static ConfigEntry<float> nucleusBarrierScale { get; set; }
            public static ConfigEntry<float> nucleusConstruct { get; set; }
            public static ConfigEntry<float> nucleusConstructStack { get; set; }
            public static ConfigEntry<float> nucleusConstructDuration { get; set; }
            /// <summary>
            /// Construct boosts are ints counted in 10% steps; health and attack speed each have a
            /// base and a per-stack amount.
            /// </summary>
            public static ConfigEntry<int> nucleusConstructHealth { get; set; }
            public static ConfigEntry<int> nucleusConstructHealthStack { get; set; }
            public static ConfigEntry<int> nucleusConstructSpeed { get; set; }
            public static ConfigEntry<int> nucleusConstructSpeedStack { get; set; }

            public static ConfigEntry<bool> discipleEnable { get; set; }
            public static ConfigEntry<float> discipleDamage { get; set; }
            public static ConfigEntry<float> discipleDamageStack { get; set; }

            public static ConfigEntry<bool> spleenEnable { get; set; }

            public static ConfigEntry<bool> lampEnable { get; set; }
            public static ConfigEntry<float> lampDamage { get; set; }
            public static ConfigEntry<float> lampDamageStack { get; set; }

            /// <summary>
            /// Binds every boss-tier setting into cfg, following the same rules as the other
            /// groups.
            /// </summary>
            public static void CreateConfigEntries(ConfigFile cfg)
            {
                knurlEnable = cfg.Bind("Titanic Knurl Rework", "Enable Changes", true, "Enables the changes to titanic knurl.");
                // HP per level per item stack, so two stacks at level 10 come to 200.
                knurlHP = cfg.Bind("Titanic Knurl Rework", "Level Health", 10f, "HP gained per level for each stack of the item.");
                // Regen per level per item stack on the 1 = 1 hp/s per level scale; two stacks at
                // level 10 give 10 hp/s.
                knurlRegen = cfg.Bind("Titanic Knurl Rework", "Level Regen", 0.5f, "Health regeneration gained per level for each stack of the item. (1 = 1 hp/s per level)");

                genesisEnable = cfg.Bind("Genesis Loop Rework", "Enable Changes", true, "Enables the changes to genesis loop.");
                // Defaults to false, so enemies carrying the item keep their unchanged behaviour
                // unless a user opts in.
                genesisEnemyEnable = cfg.Bind("Genesis Loop Rework", "Enable Changes On Enemies", false, "Enables the changes to genesis loop on all enemies with the item. Off by default for compatibility with SimulacrumAdditions.");
                // Charge per 1% of health lost, on the 100 = 100% charge scale.
                genesisCharge = cfg.Bind("Genesis Loop Rework", "Charge Rate", 1f, "Amount of charge to gain per 1% health lost when damaged. (100 = 100% charge)");
                genesisChargeStack = cfg.Bind("Genesis Loop Rework", "Charge Rate Stacking", 0.5f, "Bonus charge to gain per 1% health lost for each additional stack of the item.");

                glandEnable = cfg.Bind("Queens Gland Buff", "Enable Changes", true, "Enables the changes to queen's gland.");
                // An int in 10% steps, so the default 2 means a 20% bonus.
                glandBonus = cfg.Bind("Queens Gland Buff", "Stat Bonus", 2, "Extra health and damage bonuses granted to the spawned beetles. (1 = 10% bonus)");

                planulaEnable = cfg.Bind("Planula Rework", "Enable Changes", true, "Enables the changes to planula.");
                // Seconds between embryo stacks; planulaIntervalStack shortens this by 0.15 per
                // extra stack.
                planulaInterval = cfg.Bind("Planula Rework", "Embryo Interval", 2f, "Time (in seconds) between gaining stacks of the embryo buff.");
                planulaIntervalStack = cfg.Bind("Planula Rework", "Embryo Interval Stacking", 0.15f, "Interval time reduction for each additional stack of the item. (1 = 100% reduction)");
                // An int cap; planulaMaxStack adds 2 per extra stack, so two stacks hold 7.
                planulaMax = cfg.Bind("Planula Rework", "Embryo Count", 5, "Maximum amount of embryo stacks you can have at once");
                planulaMaxStack = cfg.Bind("Planula Rework", "Embryo Count Stacking", 2, "Maximum amount of embryo stacks you can have at once for each additional stack of the item");
                // Flat healing per consumed stack, added to planulaPercentHeal; five stacks on a
                // 1000 HP body heal 5 × (10 + 10) = 100.
                planulaFlatHeal = cfg.Bind("Planula Rework", "Flat Healing", 10f, "Flat amount of health to heal for each embryo stack consumed.");
                planulaPercentHeal = cfg.Bind("Planula Rework", "Fraction Healing", 0.01f, "Percentage of your maximum health to heal for each embryo stack consumed. (1 = 100% health)");

                conductorEnable = cfg.Bind("Faulty Conductor Rework", "Enable Changes", true, "Enables the changes to faulty conductor.");
                // Scaled by recharge time, so a skill with an 8 s recharge gets a 20% chance at
                // the default 2.5.
                conductorChance = cfg.Bind("Faulty Conductor Rework", "Proc Chance", 2.5f, "Percent chance for faulty conductor to activate for each second of the skill's recharge time. (100 = 100% chance)");
                // Base seconds; conductorDurationStack adds 2 s per extra stack.
                conductorDuration = cfg.Bind("Faulty Conductor Rework", "Duration", 6f, "Base duration (in seconds) of the energized buff.");
                conductorDurationStack = cfg.Bind("Faulty Conductor Rework", "Duration Stacking", 2f, "Bonus duration (in seconds) of the energized buff for each additional stack of the item.");
                // Fraction on the 1 = 100% scale; with conductorBoostStack's 0.1, two stacks give
                // 0.6.
                conductorBoost = cfg.Bind("Faulty Conductor Rework", "Stat Boost", 0.5f, "Base increase to attack speed, movement speed, and electrical damage while energized. (1 = 100% increase)");
                conductorBoostStack = cfg.Bind("Faulty Conductor Rework", "Stat Boost Stacking", 0.1f, "Bonus increase to attack speed, movement speed, and electrical damage for each additional stack of the item. (1 = 100% increase)");

                discipleEnable = cfg.Bind("Little Disciple Nerf", "Enable Changes", true, "Enables the changes to little disciple.");
                // Base coefficient; two stacks with discipleDamageStack's 1.5 give 4.
                discipleDamage = cfg.Bind("Little Disciple Nerf", "Damage Coefficient", 2.5f, "Base damage coefficient of the wisps. (1 = 100% damage)");
                discipleDamageStack = cfg.Bind("Little Disciple Nerf", "Damage Coefficient Stacking", 1.5f, "Bonus damage coefficient of the wisps for each additional stack of the item.");

                // A bare switch with no tuning values in this file.
                spleenEnable = cfg.Bind("Shatterspleen Nerf", "Enable Changes", true, "Enables the changes to shatterspleen.");

                nucleusEnable = cfg.Bind("Defense Nucleus Rework", "Enable Changes", true, "Enables the changes to defense nucleus.");
                // A barrier fraction per second of the buff, on the 1 = 100% scale.
                nucleusBarrier = cfg.Bind("Defense Nucleus Rework", "Barrier per Second", 0.05f, "Amount of barrier to gain per second of the buff. (1 = 100% barrier)");
                // A fraction of the equipment's base cooldown used as the buff's duration, bounded
                // below by nucleusBarrierDuration: a 40 s cooldown gives 5 s, while a 24 s
                // cooldown gives 3 s and so falls back to the 4 s minimum.
                nucleusBarrierScale = cfg.Bind("Defense Nucleus Rework", "Buff Duration", 0.125f, "Percentage of the equipment's base cooldown to use as a buff duration. (100% = 100% duration)");
                nucleusBarrierDuration = cfg.Bind("Defense Nucleus Rework", "Minimum Buff Duration", 4f, "Minimum duration (in seconds) of the barrier buff.");
                // The barrier fraction needed per construct; nucleusConstructStack reduces this
                // requirement by 0.1 per extra stack.
                nucleusConstruct = cfg.Bind("Defense Nucleus Rework", "Barrier per Construct", 0.2f, "Base amount of barrier needed to summon a construct. (1 = 100% barrier)");
                nucleusConstructStack = cfg.Bind("Defense Nucleus Rework", "Barrier per Construct Stacking", 0.1f, "Barrier requirement reduction for each additional stack of the item. (1 = 100% reduction)");
                // Seconds each allied construct lasts.
                nucleusConstructDuration = cfg.Bind("Defense Nucleus Rework", "Construct Duration", 30f, "Duration (in seconds) of the allied alpha constructs.");
                // An int count of 10% steps, so 20 means +200% max health; the stacking entry adds
                // +100% per extra stack.
                nucleusConstructHealth = cfg.Bind("Defense Nucleus Rework", "Health Boosts", 20, "Base amount of health boosts for the constructs to receive. (1 = +10% max health)");
                nucleusConstructHealthStack = cfg.Bind("Defense Nucleus Rework", "Health Boost Stacking", 10, "Bonus amount of health boosts for the constructs to receive for each additional stack of the item.");
                // An int count of 10% steps, so 10 means +100% attack speed; the stacking entry
                // adds +50% per extra stack.
                nucleusConstructSpeed = cfg.Bind("Defense Nucleus Rework", "Attack Speed Boosts", 10, "Base amount of attack speed boosts for the constructs to receive. (1 = +10% attack speed)");
                nucleusConstructSpeedStack = cfg.Bind("Defense Nucleus Rework", "Attack Speed Boost Stacking", 5, "Bonus amount of attack speed boosts for the constructs to receive for each additional stack of the item.");

                lampEnable = cfg.Bind("Shackled Lamp Buff", "Enable Changes", true, "Enables the changes to shackled lamp. Requires Starstorm2.");
                // Base coefficient; with lampDamageStack's 1.5, two stacks reach 5.
                lampDamage = cfg.Bind("Shackled Lamp Buff", "Damage", 3.5f, "Base damage coeffecient of the item. (1 = 100% damage)");
                lampDamageStack = cfg.Bind("Shackled Lamp Buff", "Damage Stacking", 1.5f, "Bonus damage coeffecient for each additional stack of the item.");
            }
        }

        /// <summary>
        /// Holds the void-tier entries, many of which tune items whose descriptions require
        /// companion plugins.
        /// </summary>
        public static class VoidConfigs
        {
            public static ConfigEntry<bool> seerEnable { get; set; }
            public static ConfigEntry<float> seerChance { get; set; }
            public static ConfigEntry<float> seerChanceStack { get; set; }

            public static ConfigEntry<bool> saferEnable { get; set; }
            public static ConfigEntry<float> saferCooldown { get; set; }
            public static ConfigEntry<float> saferCooldownStack { get; set; }

            public static ConfigEntry<bool> wungusEnable { get; set; }
            public static ConfigEntry<float> wungusHeal { get; set; }

            public static ConfigEntry<bool> singularityEnable { get; set; }
            public static ConfigEntry<float> singularityDamage { get; set; }
            public static ConfigEntry<float> singularityDamageStack { get; set; }
            public static ConfigEntry<float> singularityRadius { get; set; }
            public static ConfigEntry<float> singularityRadiusStack { get; set; }
            public static ConfigEntry<float> singularityThreshold { get; set; }
            public static ConfigEntry<float> singularityProc { get; set; }

            public static ConfigEntry<bool> shrimpEnable { get; set; }
            public static ConfigEntry<float> shrimpDamage { get; set; }
            public static ConfigEntry<float> shrimpDamageStack { get; set; }
            public static ConfigEntry<float> shrimpShield { get; set; }
            public static ConfigEntry<float> shrimpShieldStack { get; set; }

            public static ConfigEntry<bool> polyluteEnable { get; set; }
            public static ConfigEntry<float> polyluteDamage { get; set; }
            /// <summary>
            /// Strike count per extra stack is an int.
            /// </summary>
            public static ConfigEntry<int> polyluteHitStack { get; set; }

            public static ConfigEntry<bool> pyreEnable { get; set; }

            public static ConfigEntry<bool> welliesEnable { get; set; }
            public static ConfigEntry<float> welliesChance { get; set; }
            public static ConfigEntry<float> welliesDamage { get; set; }
            public static ConfigEntry<float> welliesDuration { get; set; }
            public static ConfigEntry<float> welliesDurationStack { get; set; }
            public static ConfigEntry<float> welliesForce { get; set; }

            public static ConfigEntry<bool> coolantEnable { get; set; }
            public static ConfigEntry<float> coolantDamage { get; set; }
            public static ConfigEntry<float> coolantDamageStack { get; set; }
            public static ConfigEntry<float> coolantRadius { get; set; }
            public static ConfigEntry<float> coolantRadiusStack { get; set; }
            public static ConfigEntry<float> coolantDuration { get; set; }
            public static ConfigEntry<float> coolantDurationStack { get; set; }
            /// <summary>
            /// An int count of Frost stacks applied per hit.
            /// </summary>
            public static ConfigEntry<int> coolantFrostCount { get; set; }

            public static ConfigEntry<bool> lotusEnable { get; set; }
            public static ConfigEntry<float> lotusDuration { get; set; }
            public static ConfigEntry<float> lotusDurationStack { get; set; }
            public static ConfigEntry<float> lotusSlow { get; set; }

            public static ConfigEntry<bool> toxicoEnable { get; set; }
            public static ConfigEntry<bool> toxicoName { get; set; }
            public static ConfigEntry<float> toxicoCooldown { get; set; }
            /// <summary>
            /// Spread target counts are ints: a base and a per-stack increment.
            /// </summary>
            public static ConfigEntry<int> toxicoTargets { get; set; }
            public static ConfigEntry<int> toxicoTargetsStack { get; set; }
            public static ConfigEntry<float> toxicoRange { get; set; }
            public static ConfigEntry<float> toxicoRangeStack { get; set; }
            public static ConfigEntry<float> toxicoRecharge { get; set; }
            public static ConfigEntry<float> toxicoRechargeStack { get; set; }

            public static ConfigEntry<bool> coreEnable { get; set; }
            public static ConfigEntry<float> coreDuration { get; set; }
            public static ConfigEntry<float> coreDurationStack { get; set; }
            public static ConfigEntry<float> coreSlowChance { get; set; }

            public static ConfigEntry<bool> burdenEnable { get; set; }
            public static ConfigEntry<float> burdenDamage { get; set; }
            public static ConfigEntry<float> burdenDamageStack { get; set; }
            public static ConfigEntry<float> burdenRadius { get; set; }
            public static ConfigEntry<float> burdenRadiusStack { get; set; }
            public static ConfigEntry<float> burdenDuration { get; set; }
            public static ConfigEntry<float> burdenThreshold { get; set; }

            public static ConfigEntry<bool> opticsEnable { get; set; }
            public static ConfigEntry<int> opticsSlots { get; set; }
            public static ConfigEntry<float> opticsDuration { get; set; }
            public static ConfigEntry<float> opticsDurationStack { get; set; }
            public static ConfigEntry<float> opticsChance { get; set; }
            public static ConfigEntry<float> opticsDamage { get; set; }

            /// <summary>
            /// Binds every void-tier setting into cfg; the entries are bound whether or not the
            /// companions named in their descriptions are present.
            /// </summary>
            public static void CreateConfigEntries(ConfigFile cfg)
            {
                seerEnable = cfg.Bind("Lost Seers Lenses Rework", "Enable Changes", true, "Enables the changes to lost seer's lenses.");
                // On the 100 = 100% scale, so the default 0.4 is a 0.4% chance, not 40%.
                seerChance = cfg.Bind("Lost Seers Lenses Rework", "Eradicate Chance", 0.4f, "Base percent chance on hit to eradicate enemies. (100 = 100% chance)");
                // Same scale, so two stacks give 0.7%.
                seerChanceStack = cfg.Bind("Lost Seers Lenses Rework", "Eradicate Chance Stacking", 0.3f, "Bonus percent chance on hit to eradicate enemies for each additional stack of the item. (100 = 100% chance)");

                saferEnable = cfg.Bind("Safer Spaces Rebalance", "Enable Changes", true, "Enables the changes to safer spaces.");
                // Seconds to recharge; saferCooldownStack reduces this by 0.15 per extra stack.
                saferCooldown = cfg.Bind("Safer Spaces Rebalance", "Recharge Time", 20f, "Time (in seconds) that it takes for safer spaces to recharge.");
                saferCooldownStack = cfg.Bind("Safer Spaces Rebalance", "Recharge Reduction Stacking", 0.15f, "Recharge time reduction for each additional stack of the item.");

                wungusEnable = cfg.Bind("Weeping Fungus Nerf", "Enable Changes", true, "Enables the changes to weeping fungus.");
                // A health fraction per second per stack, so two stacks heal 3% per second.
                wungusHeal = cfg.Bind("Weeping Fungus Nerf", "Healing", 0.015f, "Health percentage to heal per second for each stack of the item. (1 = 100% health)");

                singularityEnable = cfg.Bind("Singularity Band Rebalance", "Enable Changes", true, "Enables the changes to singularity band.");
                // A TOTAL-damage coefficient; with singularityDamageStack's 1.5, two stacks give
                // 4.5.
                singularityDamage = cfg.Bind("Singularity Band Rebalance", "Damage Coefficient", 3f, "Base damage coefficient of the black hole. (1 = 100% TOTAL damage)");
                singularityDamageStack = cfg.Bind("Singularity Band Rebalance", "Damage Coefficient Stacking", 1.5f, "Bonus damage coefficient of the black hole for each additional stack of the item.");
                // Meters; two stacks with the 1.5 stacking value reach 16.5 m.
                singularityRadius = cfg.Bind("Singularity Band Rebalance", "Radius", 15f, "Base area of effect size of the black hole. (1 = 1m).");
                singularityRadiusStack = cfg.Bind("Singularity Band Rebalance", "Radius Stacking", 1.5f, "Bonus area of effect size for each additional stack of the item.");
                // The hit's damage coefficient must reach 6, or 600%, before the item procs.
                singularityThreshold = cfg.Bind("Singularity Band Rebalance", "Damage Threshold", 6f, "Damage coefficient required to proc the item. (1 = 100% damage)");
                // A proc coefficient of 2 makes the black hole count double for on-hit effects.
                singularityProc = cfg.Bind("Singularity Band Rebalance", "Proc Coefficient", 2f, "Proc coefficient of the black hole.");

                shrimpEnable = cfg.Bind("Plasma Shrimp Rebalance", "Enable Changes", true, "Enables the changes to plasma shrimp.");
                // A TOTAL-damage coefficient; three stacks with shrimpDamageStack's 0.1 give 0.8.
                shrimpDamage = cfg.Bind("Plasma Shrimp Rebalance", "Damage Coefficient", 0.6f, "Base damage coefficient of the missiles. (1 = 100% TOTAL damage)");
                shrimpDamageStack = cfg.Bind("Plasma Shrimp Rebalance", "Damage Coefficient Stacking", 0.1f, "Bonus damage coefficient of the missiles for each additional stack of the item.");
                // A shield fraction; with the same 0.05 per extra stack, three stacks give 0.15.
                shrimpShield = cfg.Bind("Plasma Shrimp Rebalance", "Shield", 0.05f, "Base amount of shield granted by the item. (1 = 100% shield)");
                shrimpShieldStack = cfg.Bind("Plasma Shrimp Rebalance", "Shield Stacking", 0.05f, "Bonus amount of shield granted for each additional stack of the item.");

                polyluteEnable = cfg.Bind("Polylute Nerf", "Enable Changes", true, "Enables the changes to polylute.");
                // A TOTAL-damage coefficient for each strike.
                polyluteDamage = cfg.Bind("Polylute Nerf", "Damage Coefficient", 0.45f, "Base damage coefficient of the void lightning. (1 = 100% TOTAL damage)");
                // An int number of extra strikes per additional stack.
                polyluteHitStack = cfg.Bind("Polylute Nerf", "Strike Count Stacking", 2, "Bonus amount of void lightning strikes for each additional stack of the item.");

                // The only switch here keyed "Change Corruption" instead of "Enable Changes"; code
                // reading pyreEnable is unaffected by that key, but it is what users see and what
                // keeps their stored value.
                pyreEnable = cfg.Bind("Umbral Pyre Corruption", "Change Corruption", true, "Changes this item's corruption to bolstering lantern. For further configuration, use the config file from the original mod. Requires RigsArsenal.");

                welliesEnable = cfg.Bind("Waterlogged Wellies Rework", "Enable Changes", true, "Enables the changes to waterlogged wellies. Requires Nautilus.");
                // A crit damage fraction per stack while grounded.
                welliesDamage = cfg.Bind("Waterlogged Wellies Rework", "Grounded Crit Damage", 0.15f, "Crit damage bonus to gain for each stack of the item while grounded. (1 = 100% bonus damage)");
                // Crit chance on the 100 = 100% scale per stack while airborne.
                welliesChance = cfg.Bind("Waterlogged Wellies Rework", "Airborne Crit Chance", 15f, "Crit chance to gain for each stack of the item while airborne. (100 = 100% chance)");
                // Base seconds of the weak debuff; welliesDurationStack adds 0.5 s per extra
                // stack.
                welliesDuration = cfg.Bind("Waterlogged Wellies Rework", "Weak Duration", 2f, "Base duration of the weak debuff (in seconds) applied to airborne enemies whenever you land a critical hit.");
                welliesDurationStack = cfg.Bind("Waterlogged Wellies Rework", "Weak Duration Stacking", 0.5f, "Bonus duration of the weak debuff (in seconds) for each additional stack of the item.");
                // Pull force applied to airborne enemies on a crit.
                welliesForce = cfg.Bind("Waterlogged Wellies Rework", "Downward Pull Force", 175f, "Amount of pull force to apply to airborne enemies whenever you land a critical hit.");

                coolantEnable = cfg.Bind("Supercritical Coolant Rebalance", "Enable Changes", true, "Enables the changes to supercritical coolant. Requires VanillaVoid.");
                // Base damage on the 1 = 100% scale; two stacks with coolantDamageStack's 0.5
                // reach 2.5.
                coolantDamage = cfg.Bind("Supercritical Coolant Rebalance", "Damage", 2f, "Base damage of the item. (1 = 100% damage)");
                coolantDamageStack = cfg.Bind("Supercritical Coolant Rebalance", "Damage Stacking", 0.5f, "Bonus damage for each additional stack of the item.");
                // Meters; coolantRadiusStack adds 5 m per extra stack, so two stacks reach 20 m.
                coolantRadius = cfg.Bind("Supercritical Coolant Rebalance", "Radius", 15f, "Base area of effect size of the item. (1 = 1m).");
                coolantRadiusStack = cfg.Bind("Supercritical Coolant Rebalance", "Radius Stacking", 5f, "Bonus area of effect size for each additional stack of the item.");
                // Base seconds of Frost; the stacking entry adds 1 s per extra stack.
                coolantDuration = cfg.Bind("Supercritical Coolant Rebalance", "Frost Duration", 4f, "Base duration of the Frost debuff (in seconds) applied by the item.");
                coolantDurationStack = cfg.Bind("Supercritical Coolant Rebalance", "Frost Duration Stacking", 1f, "Bonus duration of the Frost debuff (in seconds) for each additional stack of the item.");
                // With 2 per hit and a freeze at 6 stacks, as the description states, an enemy
                // freezes on the third hit.
                coolantFrostCount = cfg.Bind("Supercritical Coolant Rebalance", "Frost Count", 2, "Amount of Frost debuff stacks that the item applies on hit (enemies freeze after 6 stacks).");

                lotusEnable = cfg.Bind("Crystalline Lotus Rework", "Enable Changes", true, "Enables the changes to crystalline lotus. Requires VanillaVoid.");
                // Base seconds of the field; lotusDurationStack adds 15 s per extra stack, so two
                // stacks last 60 s.
                lotusDuration = cfg.Bind("Crystalline Lotus Rework", "Duration", 45f, "Base duration (in seconds) of the slowing field.");
                lotusDurationStack = cfg.Bind("Crystalline Lotus Rework", "Duration Stacking", 15f, "Bonus duration (in seconds) of the slowing field for each additional stack of the item.");

                toxicoEnable = cfg.Bind("Drowning Ivy Rework", "Enable Changes", true, "Reverts drowning ivy back to a tweaked version of its old toxicodendron brine behaviour. Requires SeekingTheVoid.");
                // Defaults to true, so the name revert applies whenever the change itself is
                // enabled.
                toxicoName = cfg.Bind("Drowning Ivy Rework", "Revert Name", true, "Changes drowning ivy's name back to toxicodendron brine.");
                // Seconds of cooldown.
                toxicoCooldown = cfg.Bind("Drowning Ivy Rework", "Cooldown Time", 5f, "Cooldown time of the item.");
                // An int target count; toxicoTargetsStack adds 1 per extra stack, so three stacks
                // reach 4 enemies.
                toxicoTargets = cfg.Bind("Drowning Ivy Rework", "Spread Targets", 2, "Base number of enemies that the poison can spread to.");
                toxicoTargetsStack = cfg.Bind("Drowning Ivy Rework", "Spread Targets Stacking", 1, "Bonus number of enemies that the poison can spread to for each additional stack of the item.");
                // Range of the spread, with 5 added per extra stack.
                toxicoRange = cfg.Bind("Drowning Ivy Rework", "Poison Range", 25f, "Base range of the poison spread.");
                toxicoRangeStack = cfg.Bind("Drowning Ivy Rework", "Poison Range Stacking", 5f, "Bonus range of the poison spread for each additional stack of the item.");
                // A fraction of ability cooldown on the 1 = 100% scale; two stacks with
                // toxicoRechargeStack's 0.1 give 0.3.
                toxicoRecharge = cfg.Bind("Drowning Ivy Rework", "Ability Recharge", 0.2f, "Base ability cooldown reduction for killing poisoned enemies. (1 = 100% recharge)");
                toxicoRechargeStack = cfg.Bind("Drowning Ivy Rework", "Ability Recharge Stacking", 0.1f, "Bonus ability cooldown reduction for each additional stack of the item. (1 = 100% recharge)");

                coreEnable = cfg.Bind("Corrosive Core Buff", "Enable Changes", true, "Enables the changes to corrosive core. Requires VanillaVoid.");
                // Base seconds of tar; coreDurationStack adds 0.5 s per extra stack.
                coreDuration = cfg.Bind("Corrosive Core Buff", "Tar Duration", 2f, "Base duration of the tar debuff (in seconds) from the item.");
                coreDurationStack = cfg.Bind("Corrosive Core Buff", "Tar Duration Stacking", 0.5f, "Bonus duration of the tar debuff (in seconds) for each additional stack of the item.");
                // On the 100 = 100% scale per hit.
                coreSlowChance = cfg.Bind("Corrosive Core Buff", "Tar Chance", 6f, "Percent chance to apply Tar on hit. (100 = 100% chance)");

                burdenEnable = cfg.Bind("Executioners Burden Rework", "Enable Changes", true, "Enables the changes to exectioners burden. Requires VanillaVoid.");
                // Base coefficient; burdenDamageStack adds 3.5 per extra stack, so two stacks
                // reach 8.5.
                burdenDamage = cfg.Bind("Executioners Burden Rework", "Damage", 5f, "Base damage coefficient of the item. (1 = 100% damage)");
                burdenDamageStack = cfg.Bind("Executioners Burden Rework", "Damage Stacking", 3.5f, "Bonus damage coefficient for each additional stack of the item.");
                // Meters; two stacks reach 35 m with the 5 m stacking value.
                burdenRadius = cfg.Bind("Executioners Burden Rework", "Radius", 30f, "Base area of effect size of the item. (1 = 1m)");
                burdenRadiusStack = cfg.Bind("Executioners Burden Rework", "Radius Stacking", 5f, "Bonus area of effect size for each additional stack of the item.");
                // Seconds the dread debuff lasts.
                burdenDuration = cfg.Bind("Executioners Burden Rework", "Dread Duration", 8f, "Duration of the dread debuff (in seconds) applied by this item.");
                // A max-HP fraction; enemies under dread are executed below 0.25, a quarter of
                // their health.
                burdenThreshold = cfg.Bind("Executioners Burden Rework", "Dread Execute Threshold", 0.25f, "Percentage of max hp for enemies to be executed at while afflicted by dread. (1 = 100%)");

                opticsEnable = cfg.Bind("Obervers Optics Rework", "Enable Changes", true, "Enables the changes to observers optics. Requires Nautilus.");
                // Base seconds of the buff on equipment use; the stacking entry adds another 30 s
                // per extra stack.
                opticsDuration = cfg.Bind("Obervers Optics Rework", "Voidtouched Duration", 30f, "Base duration of the voidtouched buff (in seconds) upon activating an equipment.");
                opticsDurationStack = cfg.Bind("Obervers Optics Rework", "Voidtouched Duration Stacking", 30f, "Bonus duration of the voidtouched buff (in seconds) for each additional stack of the item.");
                // On the 100 = 100% scale per buff stack, so three buff stacks give 15.
                opticsChance = cfg.Bind("Obervers Optics Rework", "Collapse Chance", 5f, "Percent chance to collapse on hit per buff stack. (100 = 100% chance)");
                // Bonus collapse damage per buff stack on the 1 = 100% scale.
                opticsDamage = cfg.Bind("Obervers Optics Rework", "Collapse Damage", 0.25f, "Bonus collapse damage granted per puff stack. (1 = 100% bonus damage)");
            }
        }

        /// <summary>
        /// Holds the hallowed-tier entries; the corpse group carries a rename switch beside its
        /// Enable switch.
        /// </summary>
        public static class HallowedConfigs
        {
            public static ConfigEntry<bool> corpseEnable { get; set; }
            public static ConfigEntry<bool> corpseName { get; set; }
            public static ConfigEntry<float> corpseRadius { get; set; }
            public static ConfigEntry<float> corpseDuration { get; set; }
            public static ConfigEntry<float> corpseDurationStack { get; set; }
            public static ConfigEntry<float> corpseDamage { get; set; }
            public static ConfigEntry<float> corpseDamageStack { get; set; }
            public static ConfigEntry<float> corpseBossMult { get; set; }

            public static ConfigEntry<bool> dreamEnable { get; set; }
            public static ConfigEntry<float> dreamChance { get; set; }

            public static ConfigEntry<bool> infernalEnable { get; set; }
            /// <summary>
            /// An int number of hits before the mark's effect.
            /// </summary>
            public static ConfigEntry<int> infernalHits { get; set; }
            public static ConfigEntry<float> infernalDamage { get; set; }
            public static ConfigEntry<float> infernalDamageStack { get; set; }
            public static ConfigEntry<float> infernalDuration { get; set; }
            public static ConfigEntry<float> infernalDurationStack { get; set; }

            public static ConfigEntry<bool> avariceEnable { get; set; }
            public static ConfigEntry<float> avariceExecute { get; set; }

            public static ConfigEntry<bool> spiritEnable { get; set; }
            public static ConfigEntry<float> spiritRegen { get; set; }

            /// <summary>
            /// Binds every hallowed-tier setting into cfg.
            /// </summary>
            public static void CreateConfigEntries(ConfigFile cfg)
            {
                corpseEnable = cfg.Bind("Corpse Lily Rework", "Enable Changes", true, "Enables the changes to corpse lily.");
                // Defaults to true, so the rename applies whenever the rework is enabled.
                corpseName = cfg.Bind("Corpse Lily Rework", "Rename Item", true, "Changes corpse lily's name to carrion lily.");
                // Starting meters; with the 1 m per second growth from the description and the
                // default 5 s, the fumes reach 10 m.
                corpseRadius = cfg.Bind("Corpse Lily Rework", "Base Radius", 5f, "Base area (in meters) of the fumes.");
                corpseDuration = cfg.Bind("Corpse Lily Rework", "Duration", 5f, "Base duration (in seconds) of the fumes. The fumes expand by 1m per second.");
                // Seconds added per extra stack, so two stacks last 6 s.
                corpseDurationStack = cfg.Bind("Corpse Lily Rework", "Duration Stacking", 1f, "Bonus duration (in seconds) of the fumes for each additional stack of the item.");
                // Per-second coefficient of each Decay stack; the description gives stacks lasting
                // 3 s with one applied per second.
                corpseDamage = cfg.Bind("Corpse Lily Rework", "Decay Damage", 1.2f, "Base damage coefficient per second of the Decay debuff. Lasts for 3 seconds, and a new stack is applied every second. (1 = 100% damage)");
                // Added per extra stack, so two stacks give 1.5 per second.
                corpseDamageStack = cfg.Bind("Corpse Lily Rework", "Decay Damage Stacking", 0.3f, "Bonus damage coefficient per second of the Decay debuff for each additional stack of the item. (1 = 100% damage)");
                // A radius multiplier for boss kills, so a 10 m cloud becomes 25 m.
                corpseBossMult = cfg.Bind("Corpse Lily Rework", "Boss Multiplier", 2.5f, "Radius multiplier for the fumes when killing a boss. (2 = doubled radius)");

                dreamEnable = cfg.Bind("Dream Crucible Buff", "Enable Changes", true, "Enables the changes to dream crucible.");
                // On the 100 = 100% scale, rolled once per active crucible.
                dreamChance = cfg.Bind("Dream Crucible Buff", "Proc Chance", 50f, "Proc chance of the item. Rolls once for each active dream crucible. (100 = 100% chance)");

                infernalEnable = cfg.Bind("Infernal Mark Rebalance", "Enable Changes", true, "Enables the changes to infernal mark.");
                infernalHits = cfg.Bind("Infernal Mark Rebalance", "Hit Count", 8, "Number of hits required to trigger the item's effect.");
                // A fraction on the 1 = 100% bonus damage scale; with the same stacking value, two
                // stacks give 0.5.
                infernalDamage = cfg.Bind("Infernal Mark Rebalance", "Damage Bonus", 0.25f, "Bonus damage dealt to soul-branded enemies. (1 = 100% bonus damage)");
                infernalDamageStack = cfg.Bind("Infernal Mark Rebalance", "Damage Bonus Stacking", 0.25f, "Bonus damage dealt to soul-branded enemies for each additional stack of the item. (1 = 100% bonus damage)");
                // Base seconds; infernalDurationStack adds 2 s per extra stack.
                infernalDuration = cfg.Bind("Infernal Mark Rebalance", "Duration", 6f, "Base duration (in seconds) of the soul-brand debuff.");
                infernalDurationStack = cfg.Bind("Infernal Mark Rebalance", "Duration Stacking", 2f, "Bonus duration (in seconds) of the soul-brand debuff for each additional stack of the item.");

                avariceEnable = cfg.Bind("Totem of Avarice Buff", "Enable Changes", true, "Enables the changes to totem of avarice.");
                // A health fraction; goldified enemies die at or below 0.3 of their health by the
                // description.
                avariceExecute = cfg.Bind("Totem of Avarice Buff", "Execute Threshold", 0.3f, "Health threshold that goldified enemies are instantly killed at. (1 = 100% health)");

                spiritEnable = cfg.Bind("Vengeful Spirit Buff", "Enable Changes", true, "Enables the changes to vengeful spirit.");
                // A health fraction regenerated per second by the spirit.
                spiritRegen = cfg.Bind("Vengeful Spirit Buff", "Health Regeneration", 0.02f, "Percentage of health for the spirit to regenerate per second. (1 = 100% health)");
            }
        }

        /// <summary>
        /// Holds the lunar-tier entries; unlike most groups, some values here are penalties rather
        /// than bonuses.
        /// </summary>
        public static class LunarConfigs
        {
            public static ConfigEntry<bool> solitudeEnable { get; set; }
            public static ConfigEntry<float> solitudeCost { get; set; }
            public static ConfigEntry<float> solitudeExp { get; set; }

            public static ConfigEntry<bool> gestureEnable { get; set; }
            public static ConfigEntry<float> gestureChance { get; set; }
            public static ConfigEntry<float> gestureChanceStack { get; set; }
            public static ConfigEntry<float> gestureCooldown { get; set; }
            public static ConfigEntry<float> gestureCooldownStack { get; set; }
            public static ConfigEntry<float> gestureRechargeStack { get; set; }

            public static ConfigEntry<bool> crucifixEnable { get; set; }
            public static ConfigEntry<float> crucifixBurnPercent { get; set; }
            public static ConfigEntry<float> crucifixBurnStack { get; set; }
            public static ConfigEntry<float> crucifixResist { get; set; }
            public static ConfigEntry<float> crucifixHealReduction { get; set; }

            public static ConfigEntry<bool> seepingEnable { get; set; }
            public static ConfigEntry<float> seepingChance { get; set; }
            public static ConfigEntry<float> seepingChanceStack { get; set; }

            /// <summary>
            /// Binds every lunar-tier setting into cfg.
            /// </summary>
            public static void CreateConfigEntries(ConfigFile cfg)
            {
                solitudeEnable = cfg.Bind("Longstanding Solitude Rebalance", "Enable Changes", true, "Enables the changes to longstanding solitude.");
                // A price increase fraction per stack, so two stacks correspond to 0.5.
                solitudeCost = cfg.Bind("Longstanding Solitude Rebalance", "Cost Increase", 0.25f, "Percent increase in interactable prices for each stack of the item. (1 = 100%)");
                // An exp decrease fraction per stack on the same scale.
                solitudeExp = cfg.Bind("Longstanding Solitude Rebalance", "Exp Decrease", 0.25f, "Percent decrease in exp gains for each stack of the item. (1 = 100%)");

                gestureEnable = cfg.Bind("Gesture of the Drowned Rebalance", "Enable Changes", true, "Enables the changes to gesture of the drowned.");
                // On the 100 = 100% scale per debuff stack, unaffected by luck; gestureChanceStack
                // defaults to 0.
                gestureChance = cfg.Bind("Gesture of the Drowned Rebalance", "Fail Chance", 5f, "Base chance for equipment to fail per debuff stack. Unaffected by luck. (100 = 100% chance)");
                gestureChanceStack = cfg.Bind("Gesture of the Drowned Rebalance", "Fail Chance Stacking", 0f, "Bonus chance for equipment to fail per debuff stack, for each additional stack of the item. Unaffected by luck. (100 = 100% chance)");
                // An increase to the next recharge after a failure, on the 1 = +100% scale; the
                // description says it overrides the recharge reduction.
                gestureCooldown = cfg.Bind("Gesture of the Drowned Rebalance", "Failure Cooldown", 0.5f, "Base equipment recharge time increase for the next recharge after failing to active. Overrides the recharge time reduction while active. (1 = +100% recharge time)");
                gestureCooldownStack = cfg.Bind("Gesture of the Drowned Rebalance", "Failure Cooldown Stacking", 0.5f, "Bonus equipment recharge time increase after failing to active for each additional stack of the item. (1 = +100% recharge time)");
                // A reduction fraction per extra stack on the 1 = -100% scale.
                gestureRechargeStack = cfg.Bind("Gesture of the Drowned Rebalance", "Recharge Stacking", 0.5f, "Bonus equipment recharge time reduction for each additional stack of the item. (1 = -100% recharge time)");

                crucifixEnable = cfg.Bind("Crucifix Rework", "Enable Changes", true, "Enables the changes to crucifix. Requires TooManyItems.");
                // A healing reduction fraction per stack while burning.
                crucifixHealReduction = cfg.Bind("Crucifix Rework", "Healing Reduction", 0.5f, "Healing reduction while on fire for each stack of the item. (1 = 100% reduction)");
                // A resistance fraction where 1 is full immunity, so 0.95 leaves 5% of damage.
                crucifixResist = cfg.Bind("Crucifix Rework", "Damage Resistance", 0.95f, "Damage resistance granted by the item. (1 = 100% resistance)");
                // A max-HP fraction taken as burn; crucifixBurnStack reduces it by 0.1 per extra
                // stack on the 1 = 100% scale.
                crucifixBurnPercent = cfg.Bind("Crucifix Rework", "Burn Damage", 0.2f, "Percentage of max hp to take as burn damage. (1 = 100% hp)");
                crucifixBurnStack = cfg.Bind("Crucifix Rework", "Burn Damage Stacking", 0.1f, "Burn damage reduction per additional stack of the item. (1 = 100% reduction)");

                seepingEnable = cfg.Bind("Seeping Ocean Rework", "Enable Changes", true, "Enables the changes to seeping ocean. Requires BubbetsItems.");
                // On the 1 = 100% scale, so the default 0.04 is 4%; this is the reverse of
                // seerChance, whose 0.4 sits on the 100 = 100% scale.
                seepingChance = cfg.Bind("Seeping Ocean Rework", "Conversion Chance", 0.04f, "Base percent chance to convert items into random void items. (1 = 100% chance)");
                // Same 1 = 100% scale, so two stacks give 0.06, or 6%.
                seepingChanceStack = cfg.Bind("Seeping Ocean Rework", "Conversion Chance Stacking", 0.02f, "Bonus percent chance to convert items for each additional stack of the item. (1 = 100% chance)");
            }
        }

        /// <summary>
        /// Holds the equipment entries; most groups pair a cooldown in seconds with one or two
        /// effect values.
        /// </summary>
        public static class EquipmentConfigs
        {
            public static ConfigEntry<bool> showerEnable { get; set; }
            public static ConfigEntry<float> showerRecharge { get; set; }

            public static ConfigEntry<bool> cubeEnable { get; set; }
            public static ConfigEntry<float> cubeCooldown { get; set; }

            public static ConfigEntry<bool> hudEnable { get; set; }
            public static ConfigEntry<float> hudCooldown { get; set; }

            public static ConfigEntry<bool> backupEnable { get; set; }
            public static ConfigEntry<float> backupCooldown { get; set; }

            public static ConfigEntry<bool> elephantEnable { get; set; }
            public static ConfigEntry<float> elephantDuration { get; set; }

            public static ConfigEntry<bool> preonEnable { get; set; }
            public static ConfigEntry<float> preonCooldown { get; set; }
            public static ConfigEntry<float> preonDamage { get; set; }

            public static ConfigEntry<bool> launcherEnable { get; set; }
            public static ConfigEntry<float> launcherCooldown { get; set; }
            public static ConfigEntry<float> launcherDamage { get; set; }

            public static ConfigEntry<bool> molotovEnable { get; set; }
            public static ConfigEntry<float> molotovCooldown { get; set; }
            public static ConfigEntry<float> molotovDamage { get; set; }
            public static ConfigEntry<float> molotovSize { get; set; }

            public static ConfigEntry<bool> chrysalisEnable { get; set; }
            public static ConfigEntry<float> chrysalisCooldown { get; set; }
            public static ConfigEntry<float> chrysalisDuration { get; set; }
            /// <summary>
            /// Jump cost is an int percentage of the duration.
            /// </summary>
            public static ConfigEntry<int> chrysalisCost { get; set; }

            public static ConfigEntry<bool> cardEnable { get; set; }
            public static ConfigEntry<float> cardCooldown { get; set; }

            public static ConfigEntry<bool> deusEnable { get; set; }
            public static ConfigEntry<float> deusDamage { get; set; }
            public static ConfigEntry<float> deusRecharge { get; set; }
            /// <summary>
            /// A bool switch that widens the parry's reach to luck-based effects.
            /// </summary>
            public static ConfigEntry<bool> deusLuck { get; set; }

            public static ConfigEntry<bool> spriteEnable { get; set; }
            public static ConfigEntry<float> spriteCooldown { get; set; }
            public static ConfigEntry<float> spriteHeal { get; set; }
            public static ConfigEntry<float> spriteMultiplier { get; set; }
            public static ConfigEntry<float> spriteDuration { get; set; }

            public static ConfigEntry<bool> lifeEnable { get; set; }
            public static ConfigEntry<float> lifeDuration { get; set; }
            public static ConfigEntry<float> lifeOrbRate { get; set; }
            /// <summary>
            /// A bool switch controlling restoration at the start of each stage.
            /// </summary>
            public static ConfigEntry<bool> lifeRegenerate { get; set; }

            public static ConfigEntry<bool> vaseEnable { get; set; }
            public static ConfigEntry<float> vaseCooldown { get; set; }
            public static ConfigEntry<float> vaseBarrier { get; set; }
            public static ConfigEntry<float> vaseDamage { get; set; }
            public static ConfigEntry<float> vaseRadius { get; set; }
            public static ConfigEntry<float> vaseActiveDrain { get; set; }
            public static ConfigEntry<float> vasePassiveDrain { get; set; }

            public static ConfigEntry<bool> eggEnable { get; set; }
            public static ConfigEntry<float> eggCooldown { get; set; }
            public static ConfigEntry<float> eggImpact { get; set; }
            public static ConfigEntry<float> eggDamage { get; set; }
            public static ConfigEntry<float> eggDamageScale { get; set; }

            public static ConfigEntry<bool> fmpEnable { get; set; }
            public static ConfigEntry<float> fmpCooldown { get; set; }
            public static ConfigEntry<float> fmpDamage { get; set; }
            /// <summary>
            /// Pulse count is an int.
            /// </summary>
            public static ConfigEntry<int> fmpPulses { get; set; }
            public static ConfigEntry<float> fmpInterval { get; set; }

            public static ConfigEntry<bool> capacitorEnable { get; set; }
            public static ConfigEntry<float> capacitorCooldown { get; set; }
            public static ConfigEntry<float> capacitorDelay { get; set; }

            public static ConfigEntry<bool> recyclerEnable { get; set; }
            public static ConfigEntry<float> recyclerCooldown { get; set; }
            public static ConfigEntry<float> recyclerScrapChance { get; set; }

            public static ConfigEntry<bool> totemEnable { get; set; }

            /// <summary>
            /// Binds every equipment setting into cfg.
            /// </summary>
            public static void CreateConfigEntries(ConfigFile cfg)
            {
                showerEnable = cfg.Bind("Blast Shower Buff", "Enable Changes", true, "Enables the changes to blast shower.");
                // A recharge fraction on the 1 = 100% scale.
                showerRecharge = cfg.Bind("Blast Shower Buff", "Skill Recharge", 0.4f, "Skill recharge amount from this equipment. (1 = 100% recharge)");

                cubeEnable = cfg.Bind("Primordial Cube Buff", "Enable Changes", true, "Enables the changes to primordial cube.");
                // Cooldown in seconds, the same value as hudCooldown below.
                cubeCooldown = cfg.Bind("Primordial Cube Buff", "Cooldown", 45f, "Cooldown time (in seconds) of this equipment.");

                hudEnable = cfg.Bind("Ocular HUD Buff", "Enable Changes", true, "Enables the changes to ocular hud.");
                hudCooldown = cfg.Bind("Ocular HUD Buff", "Cooldown", 45f, "Cooldown time (in seconds) of this equipment.");

                backupEnable = cfg.Bind("The Backup Buff", "Enable Changes", true, "Enables the changes to the back-up.");
                // Seconds of cooldown.
                backupCooldown = cfg.Bind("The Backup Buff", "Cooldown", 90f, "Cooldown time (in seconds) of this equipment.");

                elephantEnable = cfg.Bind("Jade Elephant Buff", "Enable Changes", true, "Enables the changes to jade elephant.");
                // Seconds of the armor boost.
                elephantDuration = cfg.Bind("Jade Elephant Buff", "Duration", 7f, "Duration (in seconds) of the armor boost.");

                preonEnable = cfg.Bind("Preon Accumulator Buff", "Enable Changes", true, "Enables the changes to preon accumulator.");
                // Seconds; paired with a blast coefficient of 100, which on the 1 = 100% scale
                // means 10000% damage.
                preonCooldown = cfg.Bind("Preon Accumulator Buff", "Cooldown", 120f, "Cooldown time (in seconds) of this equipment.");
                preonDamage = cfg.Bind("Preon Accumulator Buff", "Blast Damage", 100f, "Damage coefficient of the energy explosion. (1 = 100% damage)");

                launcherEnable = cfg.Bind("Disposable Missile Launcher Buff", "Enable Changes", true, "Enables the changes to disposable missile launcher.");
                launcherCooldown = cfg.Bind("Disposable Missile Launcher Buff", "Cooldown", 40f, "Cooldown time (in seconds) of this equipment.");
                // Coefficient per missile.
                launcherDamage = cfg.Bind("Disposable Missile Launcher Buff", "Missile Damage", 4f, "Damage coefficient for each missile. (1 = 100% damage)");

                molotovEnable = cfg.Bind("Molotov Buff", "Enable Changes", true, "Enables the changes to molotov (6-pack).");
                molotovCooldown = cfg.Bind("Molotov Buff", "Cooldown", 30f, "Cooldown time (in seconds) of this equipment.");
                // Per second for each fire pool.
                molotovDamage = cfg.Bind("Molotov Buff", "Damage Over Time", 1.5f, "Damage coefficient per second for each fire pool. (1 = 100% damage)");
                // A size multiplier where 1 leaves the pools as they are.
                molotovSize = cfg.Bind("Molotov Buff", "Size Multiplier", 1.3f, "Size multiplier for the fire pools.");

                chrysalisEnable = cfg.Bind("Milky Chrysalis Rework", "Enable Changes", true, "Enables the changes to milky chrysalis.");
                chrysalisCooldown = cfg.Bind("Milky Chrysalis Rework", "Cooldown", 60f, "Cooldown time (in seconds) of this equipment.");
                // Seconds of infinite jumping.
                chrysalisDuration = cfg.Bind("Milky Chrysalis Rework", "Duration", 25f, "Infinite jump duration (in seconds) granted by milky chrysalis.");
                // Percent of the duration per double jump, so the default 4 allows 25 jumps before
                // the time runs out.
                chrysalisCost = cfg.Bind("Milky Chrysalis Rework", "Jump Duration Cost", 4, "Percentage of the duration to be spent each time you double jump with milky chrysalis. (1 = 1% duration)");

                cardEnable = cfg.Bind("Executive Card Rework", "Enable Changes", true, "Enables the changes to executive card.");
                cardCooldown = cfg.Bind("Executive Card Rework", "Cooldown", 30f, "Cooldown time (in seconds) of this equipment.");

                deusEnable = cfg.Bind("Deus Ex Machina Rebalance", "Enable Changes", true, "Enables the changes to deus ex machina.");
                // Defaults to true, covering on-hit effects from other plugins as well, per the
                // description.
                deusLuck = cfg.Bind("Deus Ex Machina Rebalance", "Affects Luck", true, "Allows deus ex machina to impact every on-hit effect that uses luck, including modded items.");
                // Damage coefficient of the parry.
                deusDamage = cfg.Bind("Deus Ex Machina Rebalance", "Proc Damage", 15f, "Damage coefficient of the parry. (1 = 100% damage)");
                // Fraction of the equipment cooldown refunded on a parry, on the 1 = 100% scale.
                deusRecharge = cfg.Bind("Deus Ex Machina Rebalance", "Recharge Fraction", 0.8f, "The equipment cooldown reduction gained on a successful parry. Affected by modifiers to equipment cooldowns. (1 = 100% recharge)");

                spriteEnable = cfg.Bind("Gnarled Woodsprite Rebalance", "Enable Changes", true, "Enables the changes to gnarled woodsprite.");
                spriteCooldown = cfg.Bind("Gnarled Woodsprite Rebalance", "Cooldown", 20f, "Cooldown time (in seconds) of this equipment.");
                // Missing-health fraction healed per second.
                spriteHeal = cfg.Bind("Gnarled Woodsprite Rebalance", "Missing Health Regeneration", 0.03f, "Amount of missing health to heal per second. (1 = 100% health)");
                // Seconds of the tripled healing.
                spriteDuration = cfg.Bind("Gnarled Woodsprite Rebalance", "Buff Duration", 4f, "Duration (in seconds) of the tripled healing effect.");

                lifeEnable = cfg.Bind("Seed of Life Rebalance", "Enable Changes", true, "Enables the changes to seed of life.");
                // Defaults to true, so the seed restores itself each stage unless disabled.
                lifeRegenerate = cfg.Bind("Seed of Life Rebalance", "Regenerate Per Stage", true, "Causes seed of life to restore itself at the start of each stage.");
                // Seconds of the revival buff; with lifeOrbRate's 2.5 orbs per second, the buff
                // spans 37.5 orbs' worth of spawning.
                lifeDuration = cfg.Bind("Seed of Life Rebalance", "Buff Duration", 15f, "Duration (in seconds) of the revival buff.");
                lifeOrbRate = cfg.Bind("Seed of Life Rebalance", "Orb Spawn Rate", 2.5f, "Amount of healing orbs for the consumed seed of life to spawn per second.");

                vaseEnable = cfg.Bind("Eccentric Vase Rebalance", "Enable Changes", true, "Enables the changes to eccentric vase.");
                vaseCooldown = cfg.Bind("Eccentric Vase Rebalance", "Cooldown", 60f, "Cooldown time (in seconds) of this equipment.");
                // Per-second coefficient within the radius set by vaseRadius.
                vaseDamage = cfg.Bind("Eccentric Vase Rebalance", "Damage per Second", 14f, "Damage coefficient per second of the eccentric vase effect. (1 = 100% damage)");
                vaseRadius = cfg.Bind("Eccentric Vase Rebalance", "Damage Radius", 20f, "Size (in meters) of the damage effect from eccentric vase.");
                // Barrier fraction gained per second of the effect.
                vaseBarrier = cfg.Bind("Eccentric Vase Rebalance", "Barrier per Second", 0.2f, "Barrier gain per second of the eccentric vase effect. (1 = 100% barrier)");
                // On the 100 = 100% scale, so 12.5 per second empties a full tunnel after 8 s of
                // use.
                vaseActiveDrain = cfg.Bind("Eccentric Vase Rebalance", "Active Charge Loss per Second", 12.5f, "Percentage of the tunnel's charge lost per second of using it. (100 = 100% charge)");
                // Same scale, so 2 per second drains a full tunnel after 50 s unused.
                vasePassiveDrain = cfg.Bind("Eccentric Vase Rebalance", "Passive Charge Loss per Second", 2f, "Percentage of the tunnel's charge lost per second of not using it. (100 = 100% charge)");

                eggEnable = cfg.Bind("Volcanic Egg Rebalance", "Enable Changes", true, "Enables the changes to volcanic egg.");
                eggCooldown = cfg.Bind("Volcanic Egg Rebalance", "Cooldown", 40f, "Cooldown time (in seconds) of this equipment.");
                // Coefficient for direct hits, separate from the explosion.
                eggImpact = cfg.Bind("Volcanic Egg Rebalance", "Impact Damage", 6f, "Base damage coefficient of direct hits with the volcanic egg. (1 = 100% damage)");
                eggDamage = cfg.Bind("Volcanic Egg Rebalance", "Blast Damage", 4f, "Base damage coefficient of the volcanic egg explosion. (1 = 100% damage)");
                // Added per second of travel, so a 1.5 s flight raises the blast from 4 to 10.
                eggDamageScale = cfg.Bind("Volcanic Egg Rebalance", "Blast Damage Scaling", 4f, "Additional damage of the volcanic egg explosion gained per second of travelling. (1 = 100% damage)");

                fmpEnable = cfg.Bind("Forgive Me Please Rebalance", "Enable Changes", true, "Enables the changes to forgive me please.");
                fmpCooldown = cfg.Bind("Forgive Me Please Rebalance", "Cooldown", 40f, "Cooldown time (in seconds) of this equipment.");
                // Coefficient of the curse effect.
                fmpDamage = cfg.Bind("Forgive Me Please Rebalance", "Curse Damage", 5f, "Damage coefficient of the curse effect. (1 = 100% damage)");
                // With fmpInterval's 1.5 s, three pulses end 3 s after the first.
                fmpPulses = cfg.Bind("Forgive Me Please Rebalance", "Pulse Count", 3, "Amount of pulses fired by forgive me please.");
                fmpInterval = cfg.Bind("Forgive Me Please Rebalance", "Pulse Interval", 1.5f, "Time (in seconds) between pulses.");

                capacitorEnable = cfg.Bind("Royal Capacitor Rebalance", "Enable Changes", true, "Enables the changes to royal capacitor.");
                capacitorCooldown = cfg.Bind("Royal Capacitor Rebalance", "Cooldown", 25f, "Cooldown time (in seconds) of this equipment.");
                // Seconds between activation and the strike.
                capacitorDelay = cfg.Bind("Royal Capacitor Rebalance", "Lightning Delay", 0.4f, "Delay time (in seconds) before the lightning strikes.");

                recyclerEnable = cfg.Bind("Recycler Rework", "Enable Changes", true, "Enables the changes to recycler.");
                // Seconds of cooldown.
                recyclerCooldown = cfg.Bind("Recycler Rework", "Cooldown", 15f, "Cooldown time (in seconds) of this equipment.");

                // A bare switch with no tuning values.
                totemEnable = cfg.Bind("Totem of Sacrifice Nerf", "Enable Changes", true, "Enables the changes to totem of sacrifice.");
            }
        }
	}
}
