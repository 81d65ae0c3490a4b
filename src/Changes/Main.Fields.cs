/*
 * Holds the shared state for the partial class `Main`: plugin-presence checks, prefab and buff
 * references, one config entry per tunable value, and a random number generator. Each `Has…`
 * property asks the BepInEx chainloader whether a plugin with a given GUID is loaded. Every other
 * member except `rng` is a static reference field or auto-property that stays null until something
 * assigns it, and all instances of `Main` share them. The config properties are grouped under
 * short section comments. Most groups start with a bool entry, followed by float or int entries
 * for numeric tunables.
 */
using RoR2;
using UnityEngine;
using BepInEx.Configuration;

namespace GalvoVel.Changes
{
    public partial class Main
    {
        /// <summary>
        /// This is an expression-bodied property, not a cached field. Each read performs a fresh
        /// `ContainsKey` lookup on `Chainloader.PluginInfos`, which is keyed by plugin GUID. The
        /// result therefore reflects whichever plugins the chainloader has registered at the moment
        /// of the read. The match is exact, so the GUID string must equal the loaded plugin's GUID
        /// character for character.
        /// </summary>
        internal static bool HasFlatItemBuff => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.kking117.FlatItemBuff");
        /// <summary>
        /// Same lookup pattern as the property above, with a different GUID. The checks are
        /// independent, so any number of them can be true at once.
        /// </summary>
        internal static bool HasBubbetsItems => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("bubbet.bubbetsitems");
        /// <summary>
        /// Checks a different GUID in the same way. A plugin that registers under another GUID does
        /// not make this true.
        /// </summary>
        internal static bool HasStarstorm => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.TeamMoonstorm");
        /// <summary>
        /// Recomputed on every access like the other presence checks. In a hot path, reading it
        /// once into a local avoids repeating the dictionary lookup.
        /// </summary>
        internal static bool HasSeekingTheVoid => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("acanthi.SeekingTheVoid");
        /// <summary>
        /// Because the value is not stored, a check made before the plugin is registered and one
        /// made after can return different results.
        /// </summary>
        internal static bool HasTooManyItems => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("shirograhm.TooManyItems");
        /// <summary>
        /// Same exact-GUID presence check against the chainloader's plugin table.
        /// </summary>
        internal static bool HasVanillaVoid => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.Zenithrium.vanillaVoid");
        /// <summary>
        /// Same exact-GUID presence check against the chainloader's plugin table.
        /// </summary>
        internal static bool HasMeltdown => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.pittabread.Meltdown");
        /// <summary>
        /// Same exact-GUID presence check against the chainloader's plugin table.
        /// </summary>
        internal static bool HasNautilus => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.Hex3.Nautilus");
        /// <summary>
        /// Same exact-GUID presence check against the chainloader's plugin table.
        /// </summary>
        internal static bool HasRigsArsenal => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("RigsInRags.RigsArsenal");
        /// <summary>
        /// Same exact-GUID presence check against the chainloader's plugin table.
        /// </summary>
        internal static bool HasSpikestrip => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("com.groovesalad.GrooveSaladSpikestripContent");
        /// <summary>
        /// The last of the presence checks. Like the rest, it returns false when no plugin with
        /// this GUID is registered, and it never throws for an absent key.
        /// </summary>
        internal static bool HasSuperCyan => BepInEx.Bootstrap.Chainloader.PluginInfos.ContainsKey("Samuel17.SuperCyanTweaks");

        /// <summary>
        /// This is a static `GameObject` reference, so one object is shared by every `Main`
        /// instance, and it is null until assigned. Unity overloads `==` for `UnityEngine.Object`,
        /// so after the object is destroyed, a null comparison returns true even though the C#
        /// reference is still set.
        /// </summary>
        public static GameObject transmitterPrefab;

        /// <summary>
        /// Shares the same rules as `transmitterPrefab`: a single static reference, null until
        /// assigned, and subject to Unity's destroyed-object equality.
        /// </summary>
        public static GameObject daisyFieldPrefab;

        #region Buffs

        /// <summary>
        /// Each `BuffDef` field in this region is a static reference that starts out null. Reading
        /// one before it is assigned yields null, so any buff lookup or application that uses it
        /// needs it set first.
        /// </summary>
        public static BuffDef IgnitionCooldown;

        /// <summary>
        /// Static and null until assigned, like the other buff fields in this region.
        /// </summary>
        public static BuffDef ScytheCooldown;

        /// <summary>
        /// Static and null until assigned, like the other buff fields in this region.
        /// </summary>
        public static BuffDef OpticsBuff;

        /// <summary>
        /// Static and null until assigned, like the other buff fields in this region.
        /// </summary>
        public static BuffDef TransmitterCooldown;

        /// <summary>
        /// Paired by name with `GenesisBuffPrecise` below, but the two are separate fields.
        /// Assigning one does not set the other.
        /// </summary>
        public static BuffDef GenesisBuff;

        /// <summary>
        /// Independent of `GenesisBuff`. It must be assigned on its own before use.
        /// </summary>
        public static BuffDef GenesisBuffPrecise;

        /// <summary>
        /// Static and null until assigned, like the other buff fields in this region.
        /// </summary>
        public static BuffDef SpareAmmunition;

        /// <summary>
        /// Static and null until assigned, like the other buff fields in this region.
        /// </summary>
        public static BuffDef StealthDamageBuff;

        /// <summary>
        /// Static and null until assigned, like the other buff fields in this region.
        /// </summary>
        public static BuffDef ChronoRechargeBuff;

        /// <summary>
        /// The last buff reference in the region. It starts null like the others.
        /// </summary>
        public static BuffDef EmbryoBuff;

        #endregion

        #region config

        //OP
        public static ConfigEntry<bool> stunGrenadeEnable { get; set; }
        /// <summary>
        /// Every config property in this region is a static auto-property with a public setter, and
        /// each starts null. Reading `.Value` before an entry has been created and assigned throws
        /// a `NullReferenceException`. Once bound, `.Value` returns the entry's current setting, so
        /// code that reads it at use time sees any change made to the entry afterwards.
        /// </summary>
        public static ConfigEntry<float> stunGrenadeDamage { get; set; }

        /// <summary>
        /// A bool entry. Like the other bool entries, it is read through `.Value` as true or false.
        /// </summary>
        public static ConfigEntry<bool> apRoundsEnable { get; set; }
        /// <summary>
        /// A float entry, so its `.Value` can hold fractional amounts.
        /// </summary>
        public static ConfigEntry<float> apRoundsEliteDamage { get; set; }

        //r8
        public static ConfigEntry<bool> lanternEnable { get; set; }
        /// <summary>
        /// This group mixes float entries with int entries. Here the float ones can carry
        /// fractions, while `lanternAlly` and `lanternAllyStack` hold whole numbers only.
        /// </summary>
        public static ConfigEntry<float> lanternSpeed { get; set; }
        public static ConfigEntry<float> lanternSpeedStack { get; set; }
        public static ConfigEntry<float> lanternRegen { get; set; }
        public static ConfigEntry<float> lanternRegenStack { get; set; }
        /// <summary>
        /// An int entry. Combining it with float values promotes it to float in C# arithmetic, but
        /// dividing two ints truncates.
        /// </summary>
        public static ConfigEntry<int> lanternAlly { get; set; }
        public static ConfigEntry<int> lanternAllyStack { get; set; }
        public static ConfigEntry<float> lanternRadius { get; set; }
        public static ConfigEntry<float> lanternRadiusStack { get; set; }

        public static ConfigEntry<bool> warpedEchoEnable { get; set; }
        public static ConfigEntry<float> warpedEchoDuration { get; set; }
        public static ConfigEntry<float> warpedEchoDurationStack { get; set; }
        public static ConfigEntry<float> warpedEchoStats { get; set; }
        /// <summary>
        /// An int entry inside a group whose other numeric entries are float.
        /// </summary>
        public static ConfigEntry<int> warpedEchoCap { get; set; }
        /// <summary>
        /// These two entries sit in the same block as the group above, with no blank line between
        /// them, but they use their own name stem.
        /// </summary>
        public static ConfigEntry<bool> bungusEnable { get; set; }
        public static ConfigEntry<float> bungusTimer { get; set; }

        public static ConfigEntry<bool> meatEnable { get; set; }
        public static ConfigEntry<float> meatHealth { get; set; }
        public static ConfigEntry<float> meatDuration { get; set; }
        public static ConfigEntry<float> meatDurationStack { get; set; }
        public static ConfigEntry<float> meatRegen { get; set; }
        /// <summary>
        /// `meatMax` and `meatMaxStack` are the int entries in a group whose other numeric entries
        /// are float.
        /// </summary>
        public static ConfigEntry<int> meatMax { get; set; }
        public static ConfigEntry<int> meatMaxStack { get; set; }

        public static ConfigEntry<bool> chronicEnable { get; set; }
        public static ConfigEntry<float> multikillDuration { get; set; }
        public static ConfigEntry<float> multikillDamage { get; set; }
        public static ConfigEntry<float> multikillDamageStack { get; set; }

        public static ConfigEntry<bool> antlersEnable { get; set; }
        public static ConfigEntry<float> antlersSpeed { get; set; }
        public static ConfigEntry<float> antlersDuration { get; set; }
        public static ConfigEntry<float> antlersDurationStack { get; set; }
        public static ConfigEntry<float> antlersInterval { get; set; }
        public static ConfigEntry<float> antlersIntervalStack { get; set; }
        public static ConfigEntry<float> antlersDecayRate { get; set; }
        public static ConfigEntry<float> antlersDurationReduction { get; set; }

        public static ConfigEntry<bool> warbannerEnable { get; set; }
        public static ConfigEntry<float> warbannerStats { get; set; }
        public static ConfigEntry<float> warbannerStatsStack { get; set; }
        /// <summary>
        /// `warbannerMax` and `warbannerMaxStack` are int entries, while `warbannerStats`,
        /// `warbannerStatsStack` and `warbannerRadius` are float.
        /// </summary>
        public static ConfigEntry<int> warbannerMax { get; set; }
        public static ConfigEntry<int> warbannerMaxStack { get; set; }
        public static ConfigEntry<float> warbannerRadius { get; set; }

        public static ConfigEntry<bool> toothEnable { get; set; }
        public static ConfigEntry<float> toothRangeIncrease { get; set; }
        public static ConfigEntry<float> toothHealStack { get; set; }

        public static ConfigEntry<bool> slugEnable { get; set; }
        public static ConfigEntry<float> slugRegen { get; set; }

        public static ConfigEntry<bool> penniesEnable { get; set; }
        /// <summary>
        /// `penniesGold` and `penniesGoldStack` are int entries, while `penniesArmor` and
        /// `penniesDuration` are float.
        /// </summary>
        public static ConfigEntry<int> penniesGold { get; set; }
        public static ConfigEntry<int> penniesGoldStack { get; set; }
        public static ConfigEntry<float> penniesArmor { get; set; }
        public static ConfigEntry<float> penniesDuration { get; set; }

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

        public static ConfigEntry<bool> chanceDollEnable { get; set; }
        public static ConfigEntry<float> chanceDollScrap { get; set; }
        public static ConfigEntry<float> chanceDollUpgrade { get; set; }

        //r7
        public static ConfigEntry<bool> ignitionEnable { get; set; }
        /// <summary>
        /// An int entry in a group otherwise made of float entries.
        /// </summary>
        public static ConfigEntry<int> ignitionBurnBonus { get; set; }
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
        public static ConfigEntry<float> faradaySpeedJumpCap { get; set; }
        public static ConfigEntry<float> faradayCharge { get; set; }
        public static ConfigEntry<float> faradayChargeStack { get; set; }
        public static ConfigEntry<float> faradayDamage { get; set; }
        public static ConfigEntry<float> faradayDamageStack { get; set; }
        public static ConfigEntry<float> faradayRadius { get; set; }
        public static ConfigEntry<float> faradayRadiusStack { get; set; }

        public static ConfigEntry<bool> transmitterEnable { get; set; }
        public static ConfigEntry<float> transmitterCooldown { get; set; }
        public static ConfigEntry<float> transmitterBarrier { get; set; }
        public static ConfigEntry<float> transmitterPulseBarrier { get; set; }
        public static ConfigEntry<float> transmitterPulseRadius { get; set; }

        public static ConfigEntry<bool> bandolierEnable { get; set; }
        public static ConfigEntry<float> bandolierSpeed { get; set; }
        public static ConfigEntry<float> bandolierChance { get; set; }
        /// <summary>
        /// An int entry. The two other numeric entries in this group are float.
        /// </summary>
        public static ConfigEntry<int> bandolierStocks { get; set; }

        public static ConfigEntry<bool> markEnable { get; set; }
        public static ConfigEntry<float> markDamage { get; set; }
        public static ConfigEntry<float> markDuration { get; set; }
        public static ConfigEntry<float> markDurationStack { get; set; }
        public static ConfigEntry<float> markChance { get; set; }

        public static ConfigEntry<bool> finEnable { get; set; }
        public static ConfigEntry<float> finDamage { get; set; }
        public static ConfigEntry<float> finChance { get; set; }
        public static ConfigEntry<float> finForce { get; set; }
        public static ConfigEntry<float> finForceScale { get; set; }

        public static ConfigEntry<bool> stealthEnable { get; set; }
        public static ConfigEntry<float> stealthDamage { get; set; }
        public static ConfigEntry<float> stealthWindow { get; set; }
        public static ConfigEntry<float> stealthCooldown { get; set; }
        public static ConfigEntry<float> stealthCooldownStack { get; set; }
        public static ConfigEntry<float> stealthThreshold { get; set; }

        public static ConfigEntry<bool> chronoEnable { get; set; }
        public static ConfigEntry<float> chronoDuration { get; set; }
        public static ConfigEntry<float> chronoRecharge { get; set; }
        public static ConfigEntry<float> chronoRadius { get; set; }

        public static ConfigEntry<bool> tomeEnable { get; set; }
        public static ConfigEntry<float> tomeChance { get; set; }

        public static ConfigEntry<bool> kineticEnable { get; set; }
        public static ConfigEntry<float> kineticShield { get; set; }
        public static ConfigEntry<float> kineticArmor { get; set; }
        public static ConfigEntry<float> kineticDamage { get; set; }
        public static ConfigEntry<float> kineticDamageStack { get; set; }

        public static ConfigEntry<bool> daisyEnable { get; set; }
        public static ConfigEntry<float> daisyHeal { get; set; }
        public static ConfigEntry<float> daisyHealStack { get; set; }
        public static ConfigEntry<float> daisyInterval { get; set; }

        public static ConfigEntry<bool> dynamiteEnable { get; set; }
        public static ConfigEntry<float> dynamiteDamage { get; set; }
        public static ConfigEntry<float> dynamiteDamageStack { get; set; }
        public static ConfigEntry<float> dynamiteRechargeStack { get; set; }

        public static ConfigEntry<bool> harpoonEnable { get; set; }
        public static ConfigEntry<float> harpoonBonus { get; set; }
        /// <summary>
        /// `harpoonCount` and `harpoonCountStack` are int entries, while `harpoonBonus` and
        /// `harpoonDuration` are float.
        /// </summary>
        public static ConfigEntry<int> harpoonCount { get; set; }
        public static ConfigEntry<int> harpoonCountStack { get; set; }
        public static ConfigEntry<float> harpoonDuration { get; set; }

        public static ConfigEntry<bool> seedEnable { get; set; }
        public static ConfigEntry<float> seedHealing { get; set; }
        public static ConfigEntry<float> seedHealFraction { get; set; }

        public static ConfigEntry<bool> whipEnable { get; set; }
        public static ConfigEntry<float> whipSpeed { get; set; }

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

        public static ConfigEntry<bool> duplicatorEnable { get; set; }
        /// <summary>
        /// A second bool in this group besides `duplicatorEnable`. The two are separate entries,
        /// and each has its own `.Value`.
        /// </summary>
        public static ConfigEntry<bool> duplicatorCompat { get; set; }
        public static ConfigEntry<float> duplicatorDropChance { get; set; }
        /// <summary>
        /// Declared as int, unlike most duration-named entries in this region, which are float.
        /// </summary>
        public static ConfigEntry<int> duplicatorDuration { get; set; }

        public static ConfigEntry<bool> vultureEnable { get; set; }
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
        /// An int entry. The damage entries in this group are float.
        /// </summary>
        public static ConfigEntry<int> warbondsGoldCost { get; set; }
        public static ConfigEntry<float> warbondsDamage { get; set; }
        public static ConfigEntry<float> warbondsDamageStack { get; set; }

        //r4
        public static ConfigEntry<bool> icbmEnable { get; set; }
        public static ConfigEntry<float> icbmDamage { get; set; }
        public static ConfigEntry<float> icbmDamageStack { get; set; }
        public static ConfigEntry<float> icbmCooldown { get; set; }
        public static ConfigEntry<float> icbmCooldownStack { get; set; }

        public static ConfigEntry<bool> sonorousEnable { get; set; }
        /// <summary>
        /// `sonorousHP` and `sonorousDamage` are int, while `sonorousBonusChance` is float.
        /// </summary>
        public static ConfigEntry<int> sonorousHP { get; set; }
        public static ConfigEntry<int> sonorousDamage { get; set; }
        public static ConfigEntry<float> sonorousBonusChance { get; set; }

        public static ConfigEntry<bool> genesisEnable { get; set; }
        /// <summary>
        /// A second bool in the group, separate from `genesisEnable`.
        /// </summary>
        public static ConfigEntry<bool> genesisEnemyEnable { get; set; }
        public static ConfigEntry<float> genesisDamage { get; set; }
        public static ConfigEntry<float> genesisDamageStack { get; set; }
        public static ConfigEntry<float> genesisCharge { get; set; }
        public static ConfigEntry<float> genesisChargeStack { get; set; }

        public static ConfigEntry<bool> knurlEnable { get; set; }
        public static ConfigEntry<float> knurlHP { get; set; }
        public static ConfigEntry<float> knurlRegen { get; set; }

        public static ConfigEntry<bool> glandEnable { get; set; }
        /// <summary>
        /// The only entry in this group besides the bool is int.
        /// </summary>
        public static ConfigEntry<int> glandBonus { get; set; }

        public static ConfigEntry<bool> planulaEnable { get; set; }
        public static ConfigEntry<float> planulaFlatHeal { get; set; }
        public static ConfigEntry<float> planulaPercentHeal { get; set; }
        public static ConfigEntry<float> planulaInterval { get; set; }
        public static ConfigEntry<float> planulaIntervalStack { get; set; }
        /// <summary>
        /// `planulaMax` and `planulaMaxStack` are int. The other numeric entries in this group are
        /// float.
        /// </summary>
        public static ConfigEntry<int> planulaMax { get; set; }
        public static ConfigEntry<int> planulaMaxStack { get; set; }

        public static ConfigEntry<bool> conductorEnable { get; set; }
        public static ConfigEntry<float> conductorChance { get; set; }
        public static ConfigEntry<float> conductorDuration { get; set; }
        public static ConfigEntry<float> conductorDurationStack { get; set; }
        public static ConfigEntry<float> conductorBoost { get; set; }
        public static ConfigEntry<float> conductorBoostStack { get; set; }

        public static ConfigEntry<bool> lampEnable { get; set; }
        public static ConfigEntry<float> lampDamage { get; set; }
        public static ConfigEntry<float> lampDamageStack { get; set; }

        public static ConfigEntry<bool> seerEnable { get; set; }
        public static ConfigEntry<float> seerChance { get; set; }
        public static ConfigEntry<float> seerChanceStack { get; set; }

        /// <summary>
        /// This group contains a single bool entry and no numeric entries.
        /// </summary>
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
        /// The only int entry in this group. The other numeric entries are float.
        /// </summary>
        public static ConfigEntry<int> coolantFrostCount { get; set; }

        public static ConfigEntry<bool> lotusEnable { get; set; }
        public static ConfigEntry<float> lotusDuration { get; set; }
        public static ConfigEntry<float> lotusDurationStack { get; set; }
        public static ConfigEntry<float> lotusSlow { get; set; }
        /// <summary>
        /// This begins a new name stem in the same block as the entries above, with no blank line
        /// between them.
        /// </summary>
        public static ConfigEntry<bool> singularityEnable { get; set; }
        public static ConfigEntry<float> singularityDamage { get; set; }
        public static ConfigEntry<float> singularityDamageStack { get; set; }
        public static ConfigEntry<float> singularityRadius { get; set; }
        public static ConfigEntry<float> singularityRadiusStack { get; set; }
        public static ConfigEntry<float> singularityThreshold { get; set; }
        public static ConfigEntry<float> singularityProc { get; set; }

        public static ConfigEntry<bool> toxicoEnable { get; set; }
        /// <summary>
        /// A second bool in the group, separate from `toxicoEnable`.
        /// </summary>
        public static ConfigEntry<bool> toxicoName { get; set; }
        public static ConfigEntry<float> toxicoCooldown { get; set; }
        /// <summary>
        /// `toxicoTargets` and `toxicoTargetsStack` are int, while the range and recharge entries
        /// are float.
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
        /// <summary>
        /// An int entry. The remaining numeric entries in this group are float.
        /// </summary>
        public static ConfigEntry<int> opticsSlots { get; set; }
        public static ConfigEntry<float> opticsDuration { get; set; }
        public static ConfigEntry<float> opticsDurationStack { get; set; }
        public static ConfigEntry<float> opticsChance { get; set; }
        public static ConfigEntry<float> opticsDamage { get; set; }

        //r3
        public static ConfigEntry<bool> solitudeEnable { get; set; }
        /// <summary>
        /// Both numeric entries in this group are float.
        /// </summary>
        public static ConfigEntry<float> solitudeCost { get; set; }
        public static ConfigEntry<float> solitudeExp { get; set; }

        public static ConfigEntry<bool> crucifixEnable { get; set; }
        /// <summary>
        /// All three numeric entries in this group are float.
        /// </summary>
        public static ConfigEntry<float> crucifixBurnPercent { get; set; }
        public static ConfigEntry<float> crucifixBurnStack { get; set; }
        public static ConfigEntry<float> crucifixResist { get; set; }

        #endregion
        /// <summary>
        /// Unlike every other member in this file, `rng` is a private instance field, so each
        /// `Main` instance holds its own `Xoroshiro128Plus`. It is null until assigned. A generator
        /// created from a fixed seed produces a repeatable sequence.
        /// </summary>
        private Xoroshiro128Plus rng;
    }
}
