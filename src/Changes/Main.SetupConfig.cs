/*
 * Registers every tunable value for the item changes with a BepInEx ConfigFile and stores each
 * returned ConfigEntry on Main. SetupConfig receives the file, and each Bind call gives a section
 * name, a key, a typed default and a description. BepInEx loads any value already saved under that
 * section and key, or writes the default when there is none. Sections group the settings by item,
 * and most open with a boolean "Enable Changes" switch followed by base and per-stack numbers.
 * Those entries only exist once this method has run.
 */
using BepInEx.Configuration;

namespace GalvoVel.Changes
{
    public partial class Main
    {
        // Config Binding Lines - Self-Explanatory 
        public void SetupConfig(ConfigFile cfg)
        {
            // The key "Enable Changes" repeats in nearly every section. That works because BepInEx
            // matches a stored value by section and key together. Renaming a section string here
            // therefore detaches every value users already saved under it, and all its entries go
            // back to their defaults.
            stunGrenadeEnable = cfg.Bind<bool>("Stun Grenade Buff", "Enable Changes", true, "Enables the changes to stun grenade.");
            // The coefficient uses the 1 = 100% scale, so the default 2 means a proc dealing 200%
            // damage.
            stunGrenadeDamage = cfg.Bind<float>("Stun Grenade Buff", "Damage", 2f, "The damage coefficient of the proc. (1 = 100% damage)");

            apRoundsEnable = cfg.Bind<bool>("AP Rounds Buff", "Enable Changes", true, "Enables the changes to armor piercing rounds.");
            // Per the description this scales with item stacks. Three stacks at 0.05 give 0.15, a
            // 15% bonus against elites.
            apRoundsEliteDamage = cfg.Bind<float>("AP Rounds Buff", "Elite Damage Bonus", 0.05f, "Damage bonus granted against elites for each stack of the item. (1 = 100% bonus damage)");

            // This section pairs each base value with a "Stacking" value. The descriptions define
            // the stacking value as an amount added for each stack beyond the first.
            lanternEnable = cfg.Bind<bool>("Bolstering Lantern Rework", "Enable Changes", true, "Enables the changes to bolstering lantern.");
            // Counted per buff stack. With the stacking default of 0, extra items do not raise the
            // per-buff amount, so four buff stacks give 4 × 0.07 = 0.28, a 28% attack speed bonus.
            lanternSpeed = cfg.Bind<float>("Bolstering Lantern Rework", "Attack Speed", 0.07f, "Base attack speed bonus granted per buff stack. (1 = 100% attack speed)");
            lanternSpeedStack = cfg.Bind<float>("Bolstering Lantern Rework", "Attack Speed Stacking", 0f, "Attack speed bonus granted for each additional stack of the item, per buff stack.");
            // Measured in hp/s per buff stack. Four buff stacks at 0.7 give 2.8 hp/s.
            lanternRegen = cfg.Bind<float>("Bolstering Lantern Rework", "Health Regen", 0.7f, "Base health regen bonus granted per buff stack. (1 = 1 hp/s)");
            lanternRegenStack = cfg.Bind<float>("Bolstering Lantern Rework", "Health Regen Stacking", 0f, "Health regen bonus granted for each additional stack of the item, per buff stack.");
            // Bound as int, unlike the float bonuses around it. With defaults, three items allow 4
            // + 2 × 2 = 8 buffs.
            lanternAlly = cfg.Bind<int>("Bolstering Lantern Rework", "Max Buffs", 4, "Maximum number of buffs you can have with one stack of the item.");
            lanternAllyStack = cfg.Bind<int>("Bolstering Lantern Rework", "Max Buff Stacking", 2, "Maximum number of buffs you can have with each additional stack of the item.");
            // Uses half-metre units (1 = 0.5m), unlike the metre-based radii in other sections.
            // The default 40 is 20m, and each extra stack adds 4, or 2m.
            lanternRadius = cfg.Bind<float>("Bolstering Lantern Rework", "Radius", 40f, "Base area of effect size of the item. (1 = 0.5m)");
            lanternRadiusStack = cfg.Bind<float>("Bolstering Lantern Rework", "Radius Stacking", 4f, "Bonus area of effect size for each additional stack of the item.");

            // The description notes that this change depends on another mod being installed.
            warpedEchoEnable = cfg.Bind<bool>("Warped Echo Rework", "Enable Changes", true, "Enables the changes to stun grenade. Requires FlatItemBuff.");
            // Measured in seconds. Per the descriptions, five stacks give 2.5 + 4 × 0.25 = 3.5
            // seconds before the delayed damage lands.
            warpedEchoDuration = cfg.Bind<float>("Warped Echo Rework", "Delayed Damage Duration", 2.5f, "Base duration of the delayed damage (in seconds) before it hits.");
            warpedEchoDurationStack = cfg.Bind<float>("Warped Echo Rework", "Duration Stacking", 0.25f, "Bonus duration of the delayed damage (in seconds) for each additional stack of the item.");
            // The bonus is counted per delayed hit, so two delayed hits at 0.15 would give 0.3.
            warpedEchoStats = cfg.Bind<float>("Warped Echo Rework", "Stat Bonuses", 0.15f, "Base increase to attack, movement, and cooldown speed per delayed hit. (1 = 100% increase)");
            // An int cap multiplied by item stacks. With the default of 1, three stacks allow
            // three delayed hits.
            warpedEchoCap = cfg.Bind<int>("Warped Echo Rework", "Max Buffs", 1, "Maximum amount of hits that can be delayed for each stack of the item.");
            
            bungusEnable = cfg.Bind<bool>("Bungus Buff", "Enable Changes", true, "Enables the changes to bustling fungus.");
            // Seconds of standing still before activation.
            bungusTimer = cfg.Bind<float>("Bungus Buff", "Timer", 0.25f, "Amount of time (in seconds) while standing still that it takes for bustling fungus to activate.");

            meatEnable = cfg.Bind<bool>("Bison Steak Buff", "Enable Changes", true, "Enables the changes to bison steak.");
            // Flat HP per stack, so three stacks give 90 HP.
            meatHealth = cfg.Bind<float>("Bison Steak Buff", "Health Increase", 30f, "Amount of HP gained for each stack of the item.");
            // Regeneration per buff stack in hp/s. Two buff stacks give 3 hp/s.
            meatRegen = cfg.Bind<float>("Bison Steak Buff", "Health Regen", 1.5f, "Amount of health regeneration gained per buff stack. (1 = 1 hp/s)");
            // The base duration covers the first stack. Per the descriptions, three stacks give 3
            // + 2 × 1 = 5 seconds.
            meatDuration = cfg.Bind<float>("Bison Steak Buff", "Regen Duration", 3f, "Base duration (in seconds) of the regeneration buff on kill.");
            meatDurationStack = cfg.Bind<float>("Bison Steak Buff", "Regen Duration Stacking", 1f, "Duration of the regeneration buff on kill for each additional stack of the item.");
            // Int cap. Three stacks allow 2 + 2 × 1 = 4 buffs.
            meatMax = cfg.Bind<int>("Bison Steak Buff", "Max Buffs", 2, "Maximum number of buffs you can have with one stack of the item.");
            meatMaxStack = cfg.Bind<int>("Bison Steak Buff", "Max Buff Stacking", 1, "Maximum number of buffs you can have with each additional stack of the item.");

            chronicEnable = cfg.Bind<bool>("Chronic Expansion Rebalance", "Enable Changes", true, "Enables the changes to chronic expansion.");
            // The bonus applies per buff stack. Three items give 0.03 + 2 × 0.005 = 0.04 per buff
            // stack, so ten buff stacks give 0.4, a 40% bonus.
            multikillDamage = cfg.Bind<float>("Chronic Expansion Rebalance", "Damage", 0.03f, "Base damage bonus granted per buff stack. (1 = 100% bonus damage)");
            multikillDamageStack = cfg.Bind<float>("Chronic Expansion Rebalance", "Damage Stacking", 0.005f, "Damage bonus granted for each additional stack of the item, per buff stack.");
            // Buff duration in seconds. No stacking entry exists for it.
            multikillDuration = cfg.Bind<float>("Chronic Expansion Rebalance", "Buff Duration", 9f, "Duration of the buff (in seconds).");

            warbannerEnable = cfg.Bind<bool>("Warbanner Rework", "Enable Changes", true, "Enables the changes to warbanner.");
            // Per the description, stacking counts warbanners across the whole team rather than on
            // one holder. A team total of three gives 0.15 + 2 × 0.075 = 0.3, a 30% bonus.
            warbannerStats = cfg.Bind<float>("Warbanner Rework", "Stat Bonus", 0.15f, "Base percent increase to attack speed, movement speed, and damage with the warbanner buff. (1 = 100% increase)");
            warbannerStatsStack = cfg.Bind<float>("Warbanner Rework", "Stat Bonus Stacking", 0.075f, "Bonus percent increase to attack speed, movement speed, and damage for each additional warbanner stack on your team. (1 = 100% increase)");
            // Int banner cap. It grows with the team-wide count like the stat bonus, so three team
            // stacks allow three banners.
            warbannerMax = cfg.Bind<int>("Warbanner Rework", "Banner Count", 1, "Max number of banners that can be placed at once.");
            warbannerMaxStack = cfg.Bind<int>("Warbanner Rework", "Banner Count Stacking", 1, "Max number of banners that can be placed at once for each additional warbanner stack on your team.");
            // Measured in metres, unlike the lantern's half-metre radius units.
            warbannerRadius = cfg.Bind<float>("Warbanner Rework", "Buff Radius", 20f, "Size (in meters) of the warbanner effect.");

            antlersEnable = cfg.Bind<bool>("Elusive Antlers Rework", "Enable Changes", true, "Enables the changes to elusive antlers.");
            antlersSpeed = cfg.Bind<float>("Elusive Antlers Rework", "Speed Bonus", 0.1f, "Base percent increase to movement speed for each stack of the elusive antlers buff. (1 = 100% speed)");
            // The base interval is in seconds. Its stacking value is a reduction on the 1 = 100%
            // scale, not seconds.
            antlersInterval = cfg.Bind<float>("Elusive Antlers Rework", "Spawn Interval", 7f, "Base time (in seconds) between energy orb spawns.");
            antlersIntervalStack = cfg.Bind<float>("Elusive Antlers Rework", "Spawn Interval Stacking", 0.1f, "Spawn interval time reduction for each additional stack of the item. (1 = 100% reduction)");
            // Per the descriptions, three stacks give 10 + 2 × 1 = 12 seconds of buff.
            antlersDuration = cfg.Bind<float>("Elusive Antlers Rework", "Buff Duration", 10f, "Base duration (in seconds) of the elusive antlers buff.");
            antlersDurationStack = cfg.Bind<float>("Elusive Antlers Rework", "Buff Duration Stacking", 1f, "Bonus duration (in seconds) of the elusive antlers buff for each additional stack of the item.");
            // A fractional reduction counted only for buff stacks after the first, so a single
            // buff stack is not shortened.
            antlersDurationReduction = cfg.Bind<float>("Elusive Antlers Rework", "Buff Duration Reduction", 0.1f, "Percent decrease to the buff duration time for each stack of the elusive antlers buff that you have (excluding the first stack).");
            // Seconds between each one-stack reduction of the buff.
            antlersDecayRate = cfg.Bind<float>("Elusive Antlers Rework", "Buff Decay Rate", 1f, "Time (in seconds) between buff reductions.");

            // The description notes a dependency on another mod.
            milkEnable = cfg.Bind<bool>("Milk Carton Buff", "Enable Changes", true, "Enables the changes to milk carton. Requires TooManyItems.");
            milkHealth = cfg.Bind<float>("Milk Carton Buff", "Health Increase", 20f, "Amount of HP gained for each stack of the item.");
            // Uses the 1 = 100% scale, so the default 2 per stack reflects 200% of the elite's
            // damage.
            milkRetaliate = cfg.Bind<float>("Milk Carton Buff", "Elite Retaliation", 2f, "Amount of damage retaliated from elites for each stack of the item. (1 = 100%)");

            loafEnable = cfg.Bind<bool>("Loaf of Bread Buff", "Enable Changes", true, "Enables the changes to loaf of bread. Requires TooManyItems.");
            // This chance uses the 100 = 100% scale, while several other sections use 1 = 100%.
            // The default 20 means 20%.
            loafRegenChance = cfg.Bind<float>("Loaf of Bread Buff", "Regen Chance", 20f, "Percent chance to regain a loaf of bread after it scraps itself. (100 = 100% chance)");

            // The description notes a dependency on another mod.
            coffeeEnable = cfg.Bind<bool>("Coffee Bag Rework", "Enable Changes", true, "Enables the changes to coffee bag. Requires Starstorm2.");
            coffeeBuffDuration = cfg.Bind<float>("Coffee Bag Rework", "Duration", 5f, "Base duration (in seconds) of the coffee buff.");
            // Multiplied by both item stacks and buff stacks. Two items with three buff stacks
            // give 2 × 3 × 0.07 = 0.42 move speed.
            coffeeMoveSpeed = cfg.Bind<float>("Coffee Bag Rework", "Move Speed", 0.07f, "Move speed bonus granted for each stack of the item, per buff stack. (1 = 100% move speed)");
            coffeeAttackSpeed = cfg.Bind<float>("Coffee Bag Rework", "Attack Speed", 0.075f, "Attack speed bonus granted for each stack of the item, per buff stack. (1 = 100% attack speed)");

            // The description notes a dependency on two other mods.
            horseshoeEnable = cfg.Bind<bool>("Uranium Horseshoe Buff", "Enable Changes", true, "Enables the changes to uranium horseshoe. Requires Starstorm2 and Meltdown.");
            // Per item stack. Four stacks give 0.2, a 20% radiation damage bonus.
            uraniumHorseshoeDamage = cfg.Bind<float>("Uranium Horseshoe Buff", "Radiation Damage", 0.05f, "Radiation damage bonus granted for each stack of the item. (1 = 100% bonus damage)");

            // The description notes a dependency on another mod.
            boneVisorEnable = cfg.Bind<bool>("Bone Visor Rework", "Enable Changes", true, "Enables the changes to bone visor. Requires BubbetsItems.");
            // Per the descriptions, three stacks give 5 + 2 × 1 = 7 seconds of barrier
            // regeneration.
            boneDuration = cfg.Bind<float>("Bone Visor Rework", "Duration", 5f, "Base duration (in seconds) of the barrier regeneration buff.");
            boneDurationStack = cfg.Bind<float>("Bone Visor Rework", "Duration Stacking", 1f, "Duration of the barrier regeneration buff for each additional stack of the item.");
            // Percent on the 100 = 100% scale. Three stacks give 6 + 2 × 1.5 = 9%.
            boneProcChance = cfg.Bind<float>("Bone Visor Rework", "Proc Chance", 6f, "Base percent chance to drop a bone shard on hit. (100 = 100% chance)");
            boneProcStack = cfg.Bind<float>("Bone Visor Rework", "Proc Chance Stacking", 1.5f, "Percent chance to drop a bone shard for each additional stack of the item.");

            chanceDollEnable = cfg.Bind<bool>("Chance Doll Rework", "Enable Changes", true, "Enables the changes to chance doll.");
            // Scales with every stack. Two stacks give 20% on a failed shrine.
            chanceDollScrap = cfg.Bind<float>("Chance Doll Rework", "Scrap Chance", 10f, "Percent chance to gain white scrap when a chance shrine fails, for each stack of the item. (100 = 100% chance)");
            // A flat chance with no stacking entry.
            chanceDollUpgrade = cfg.Bind<float>("Chance Doll Rework", "Upgrade Chance", 50f, "Percent chance to upgrade a chance shrine reward.");

            ignitionEnable = cfg.Bind<bool>("Ignition Tank Rework", "Enable Changes", true, "Enables the changes to ignition tank.");
            // An int multiplier per stack on the 1 = 100% scale. The default 2 means 200% more
            // ignite damage per stack.
            ignitionBurnBonus = cfg.Bind<int>("Ignition Tank Rework", "Ignite Multiplier", 2, "Ignite damage multiplier for each stack of the item. (1 = 100% more damage)");
            ignitionCooldownTime = cfg.Bind<float>("Ignition Tank Rework", "Cooldown", 5f, "Cooldown time (in seconds) for the ignite on hit effect.");
            // A fractional reduction on the 1 = 100% scale, applied for each stack after the
            // first, to the 5-second base above.
            ignitionCooldownStack = cfg.Bind<float>("Ignition Tank Rework", "Cooldown Stacking", 0.15f, "Cooldown reduction for each additional stack of the item. (1 = 100% reduction)");
            // Total damage of the ignite effect, not per-tick damage, on the 1 = 100% scale.
            ignitionBurnDamage = cfg.Bind<float>("Ignition Tank Rework", "Ignite Damage", 0.5f, "Total damage of the ignite on hit effect. (1 = 100% damage)");

            scytheEnable = cfg.Bind<bool>("Harvesters Scythe Rework", "Enable Changes", true, "Enables the changes to harvesters scythe.");
            // A flat heal amount. Three stacks give 20 + 2 × 20 = 60.
            scytheHeal = cfg.Bind<float>("Harvesters Scythe Rework", "Heal Amount", 20f, "Base healing recieved from the item.");
            scytheHealStack = cfg.Bind<float>("Harvesters Scythe Rework", "Heal Amount Stacking", 20f, "Healing recieved from each additional stack of the item.");
            // Seconds between uses. No stacking entry exists for it.
            scytheCooldownTime = cfg.Bind<float>("Harvesters Scythe Rework", "Cooldown", 2f, "Cooldown time (in seconds) between uses of the item.");

            infusionEnable = cfg.Bind<bool>("Infusion Buff", "Enable Changes", true, "Enables the changes to infusion.");
            // The upper limit of the speed boost per stack. Two stacks cap at 0.2.
            infusionSpeed = cfg.Bind<float>("Infusion Buff", "Speed Boost", 0.1f, "Maximum speed boost to recieve from each stack of the item. (1 = 100% bonus speed)");

            faradayEnable = cfg.Bind<bool>("Faraday Spur Rebalance", "Enable Changes", true, "Enables the changes to faraday spur.");
            // The maximum bonus reached at full charge. The default 1 means 100%.
            faradaySpeedJumpCap = cfg.Bind<float>("Faraday Spur Rebalance", "Speed & Jump Height Cap", 1f, "Speed/jump bonus granted by this item at max charge. (1 = 100% bonus speed)");
            // A multiplier on the existing charge rate, where 1 leaves it unchanged, so 1.25
            // charges a quarter faster. The stacking value below is added per extra stack on the
            // same scale.
            faradayCharge = cfg.Bind<float>("Faraday Spur Rebalance", "Charge Rate", 1.25f, "Base charge rate multiplier for faraday spur. Flat buff to the vanilla charge rate. (1 = no changes)");
            faradayChargeStack = cfg.Bind<float>("Faraday Spur Rebalance", "Charge Rate Stacking", 0.5f, "Bonus charge speed granted for each additional stack of the item. (1 = 100% faster charge rate)");
            // Damage coefficient at full charge. Three stacks give 8 + 2 × 4 = 16.
            faradayDamage = cfg.Bind<float>("Faraday Spur Rebalance", "Max Damage", 8f, "Damage coeffecient of the blast at max charge. (1 = 100% base damage)");
            faradayDamageStack = cfg.Bind<float>("Faraday Spur Rebalance", "Max Damage Stacking", 4f, "Max damage coeffecient of the blast for each additional stack of the item.");
            // Measured in metres. With the stacking default of 0, the radius stays at 40m
            // regardless of stacks.
            faradayRadius = cfg.Bind<float>("Faraday Spur Rebalance", "Max Radius Base", 40f, "Radius of the blast at max charge. (1 = 1m radius)");
            faradayRadiusStack = cfg.Bind<float>("Faraday Spur Rebalance", "Max Radius Stacking", 0f, "Max radius of the blast for each additional stack of the item.");

            transmitterEnable = cfg.Bind<bool>("Unstable Transmitter Rework", "Enable Changes", true, "Enables the changes to unstable transmitter.");
            // A fraction of max HP. Per the descriptions, four enemies in the pulse radius add 4 ×
            // 0.05, giving 0.5, a barrier of half of max HP.
            transmitterBarrier = cfg.Bind<float>("Unstable Transmitter Rework", "Barrier Amount", 0.3f, "Barrier amount to recieve on activation, proportional to max HP. (1 = 100% barrier)");
            transmitterPulseBarrier = cfg.Bind<float>("Unstable Transmitter Rework", "Barrier Per Hit", 0.05f, "Additional barrier to recieve for each enemy within the radius, proportional to max HP.");
            transmitterPulseRadius = cfg.Bind<float>("Unstable Transmitter Rework", "Pulse Radius", 30f, "Radius of the unstable transmitter pulse. (1 = 1m radius)");
            // Seconds until the item recovers after use.
            transmitterCooldown = cfg.Bind<float>("Unstable Transmitter Rework", "Cooldown", 200f, "Cooldown time (in seconds) before this item regenerates.");

            bandolierEnable = cfg.Bind<bool>("Bandolier Rework", "Enable Changes", true, "Enables the changes to bandolier.");
            // Counted per spare stock held. Three stocks give 0.6 attack speed.
            bandolierSpeed = cfg.Bind<float>("Bandolier Rework", "Attack Speed", 0.2f, "Attack speed bonus per stack of spare ammunition. (1 = 100% attack speed)");
            // Percent on the 100 = 100% scale.
            bandolierChance = cfg.Bind<float>("Bandolier Rework", "Drop Chance", 20f, "Chance for ammo packs to drop on kill. (100 = 100% chance)");
            // An int count per item stack. Two stacks give two stocks per ammo pack.
            bandolierStocks = cfg.Bind<int>("Bandolier Rework", "Recharge Stocks", 1, "The amount of spare ammunition to get per ammo pack, for each stack of the item.");

            markEnable = cfg.Bind<bool>("Death Mark Rework", "Enable Changes", true, "Enables the changes to death mark.");
            // Scales with the number of debuffs on the marked enemy. Four debuffs give 0.6, a 60%
            // bonus.
            markDamage = cfg.Bind<float>("Death Mark Rework", "Damage Bonus", 0.15f, "Amount of bonus damage to deal to enemies that are marked for death, for each debuff applied to them. (1 = 100% bonus damage)");
            // Per the descriptions, three stacks give 4 + 2 × 2 = 8 seconds.
            markDuration = cfg.Bind<float>("Death Mark Rework", "Duration", 4f, "Base duration (in seconds) of the death mark debuff.");
            markDurationStack = cfg.Bind<float>("Death Mark Rework", "Duration Stacking", 2f, "Bonus duration (in seconds) of the death mark debuff, for each additional stack of the item.");
            // Percent on the 100 = 100% scale. No stacking entry exists for it.
            markChance = cfg.Bind<float>("Death Mark Rework", "Proc Chance", 10f, "Chance on hit to mark enemies for death. (100 = 100% chance)");

            finEnable = cfg.Bind<bool>("Breaching Fin Rework", "Enable Changes", true, "Enables the changes to breaching fin.");
            finDamage = cfg.Bind<float>("Breaching Fin Rework", "Damage Bonus", 0.75f, "Damage bonus for each stack of the item. (1 = 100% damage)");
            // Per the description, the proc coefficient of the hit does not scale this chance, so
            // every qualifying hit rolls the full 25%.
            finChance = cfg.Bind<float>("Breaching Fin Rework", "Proc Chance", 25f, "Chance on hit for the item to activate, unaffected by proc coefficient. (100 = 100% chance)");
            // Per the descriptions, total knockback is this base plus the scaling value times the
            // hit's damage coefficient. A 3× hit gives 1250 + 250 × 3 = 2000.
            finForce = cfg.Bind<float>("Breaching Fin Rework", "Base Knockback Force", 1250f, "Base knockback force applied by the item.");
            finForceScale = cfg.Bind<float>("Breaching Fin Rework", "Scaling Knockback Force", 250f, "Additional knockback force applied by the item, multiplied by the damage coefficient of the hit.");

            stealthEnable = cfg.Bind<bool>("Old War Stealthkit Buff", "Enable Changes", true, "Enables the changes to old war stealthkit.");
            // Per stack. Two stacks give 0.5, a 50% bonus while invisible.
            stealthDamage = cfg.Bind<float>("Old War Stealthkit Buff", "Damage Bonus", 0.25f, "Damage bonus gained while invisible for each stack of the item. (1 = 100% damage)");
            // Seconds the bonus lingers after invisibility ends.
            stealthWindow = cfg.Bind<float>("Old War Stealthkit Buff", "Damage Window", 2f, "Amount of time (in seconds) that the damage bonus lasts for after losing invisibility.");
            // A fraction of health, so 0.5 means half of health must be lost before activation.
            stealthThreshold = cfg.Bind<float>("Old War Stealthkit Buff", "Health Threshold", 0.5f, "Amount of health that must be lost before the item activates. (1 = 100% health)");
            stealthCooldown = cfg.Bind<float>("Old War Stealthkit Buff", "Cooldown", 20f, "Base cooldown time (in seconds) between activations of the item.");
            // A fractional reduction on the 1 = 100% scale, applied per extra stack to the
            // 20-second base.
            stealthCooldownStack = cfg.Bind<float>("Old War Stealthkit Buff", "Cooldown Stacking", 0.25f, "Cooldown time reduction for each additional stack of the item. (1 = 100% time reduction)");

            chronoEnable = cfg.Bind<bool>("Chronobauble Buff", "Enable Changes", true, "Enables the changes to chronobauble.");
            chronoDuration = cfg.Bind<float>("Chronobauble Buff", "Slow Duration", 4f, "Slow debuff duration (in seconds) of the item.");
            // Multiplied by slowed enemies and item stacks. Five slowed enemies with two stacks
            // give 5 × 2 × 0.06 = 0.6 more recharge speed.
            chronoRecharge = cfg.Bind<float>("Chronobauble Buff", "Recharge Amount", 0.06f, "Skill recharge rate increase per slowed enemy, for each stack of the item. (1 = 100% Recharge Speed)");
            // Measured in metres. No stacking entry exists for it.
            chronoRadius = cfg.Bind<float>("Chronobauble Buff", "Radius", 30f, "Radius of the recharge effect (in meters).");

            tomeEnable = cfg.Bind<bool>("Ghors Tome Buff", "Enable Changes", true, "Enables the changes to ghor's tome.");
            // This field holds the gold drop chance on the 100 = 100% scale, per stack. Three
            // stacks give 18%.
            tomeChance = cfg.Bind<float>("Ghors Tome Buff", "Slow Duration", 6f, "Gold drop chance on kill or interactable activation for each stack of the item. (100 = 100% chance)");

            daisyEnable = cfg.Bind<bool>("Lepton Daisy Rework", "Enable Changes", true, "Enables the changes to lepton daisy.");
            // A share of missing health healed per second. Per the descriptions, three stacks give
            // 0.07 + 2 × 0.03 = 0.13, or 13% of missing health each second.
            daisyHeal = cfg.Bind<float>("Lepton Daisy Rework", "Heal Fraction", 0.07f, "Base percentage of missing health to heal per second. (1 = 100% missing health)");
            daisyHealStack = cfg.Bind<float>("Lepton Daisy Rework", "Heal Fraction Stacking", 0.03f, "Bonus percentage of missing health to heal for each additional stack of the item.");

            harpoonEnable = cfg.Bind<bool>("Hunters Harpoon Rework", "Enable Changes", true, "Enables the changes to hunters harpoon.");
            // Counted per buff stack on the 1 = 100% scale, and it applies to both utility
            // recharge and movement speed.
            harpoonBonus = cfg.Bind<float>("Hunters Harpoon Rework", "Speed Bonus", 0.2f, "Percent increase to utility skill recharge speed and movement speed for each stack of the buff. (1 = 100% increase)");
            // Stacks decay one at a time, each lasting this long. Seven stacks take about 7 × 0.4
            // = 2.8 seconds to fully expire.
            harpoonDuration = cfg.Bind<float>("Hunters Harpoon Rework", "Buff Duration", 0.4f, "Duration of each stack of the buff (in seconds). The buff decays one stack at a time.");
            // An int count. Three items give 5 + 2 × 1 = 7 buff stacks per kill.
            harpoonCount = cfg.Bind<int>("Hunters Harpoon Rework", "Buff Count", 5, "Base amount of buff stacks to recieve when killing an enemy.");
            harpoonCountStack = cfg.Bind<int>("Hunters Harpoon Rework", "Buff Count Stacking", 1, "Bonus amount of buff stacks to recieve for each additional stack of the item.");

            // The description notes a dependency on another mod.
            jetBootsEnable = cfg.Bind<bool>("Prototype Jet Boots Rebalance", "Enable Changes", true, "Enables the changes to prototype jet boots. Requires Starstorm2.");
            // Three stacks give 4.5 + 2 × 1.5 = 7.5.
            jetBootsDamage = cfg.Bind<float>("Prototype Jet Boots Rebalance", "Damage", 4.5f, "Base damage coefficient of the item. (1 = 100% damage)");
            jetBootsDamageStack = cfg.Bind<float>("Prototype Jet Boots Rebalance", "Damage Stacking", 1.5f, "Bonus damage coefficient for each additional stack of the item.");

            // The description notes a dependency on another mod.
            batteryEnable = cfg.Bind<bool>("Volatile Thorium Battery Rebalance", "Enable Changes", true, "Enables the changes to volatile thorium battery. Requires Meltdown.");
            // Three stacks give 2 + 2 × 0.8 = 3.6.
            batteryDamage = cfg.Bind<float>("Volatile Thorium Battery Rebalance", "Damage", 2f, "Base damage coefficient of the radiation wave. (1 = 100% damage)");
            batteryDamageStack = cfg.Bind<float>("Volatile Thorium Battery Rebalance", "Damage Stacking", 0.8f, "Bonus damage coefficient granted for each additional stack of the item.");
            // Rolled per radiation damage tick, on the 100 = 100% scale.
            batteryDamageChance = cfg.Bind<float>("Volatile Thorium Battery Rebalance", "Radiation Wave Proc Chance", 20f, "Percent chance per radiation damage tick for the item to proc. (100 = 100% chance)");

            duplicatorEnable = cfg.Bind<bool>("Substandard Duplicator Rework", "Enable Changes", true, "Enables the changes to substandard duplicator.");
            // Off by default. Its description says to turn it on when the mod named in its key is
            // installed.
            duplicatorCompat = cfg.Bind<bool>("Substandard Duplicator Rework", "TempItemsTooShort Compat", false, "Enable this if TempItemsTooShort is installed or else the game will blow itself up.");
            // Percent on the 100 = 100% scale.
            duplicatorDropChance = cfg.Bind<float>("Substandard Duplicator Rework", "Proc Chance", 8f, "Percent chance to drop a temporary item on kill. (100 = 100% chance)");
            // An int number of seconds per stack. Two stacks give 60 seconds of extra duration.
            duplicatorDuration = cfg.Bind<int>("Substandard Duplicator Rework", "Duration", 30, "Duration increase (in seconds) for temporary items per stack of the item.");

            vultureEnable = cfg.Bind<bool>("Wake Of Vultures Rework", "Enable Changes", true, "Enables the changes to wake of vultures.");
            // Per the description, this applies only while the elite is above half health. Two
            // stacks give a 100% bonus.
            vultureEliteDamage = cfg.Bind<float>("Wake Of Vultures Rework", "Elite Damage Bonus", 0.5f, "Damage bonus granted against elites above half health for each stack of the item. (1 = 100% bonus damage)");
            // A flat percent per stack on the 100 = 100% scale.
            vultureDropChance = cfg.Bind<float>("Wake Of Vultures Rework", "Elite Aspect Drop Chance", 5f, "Flat percent chance for an elite aspect to drop on kill for each stack of the item. (100 = 100% chance)");
            // A fraction of max HP restored per elite kill. No stacking entry exists for it.
            vultureHealPercent = cfg.Bind<float>("Wake Of Vultures Rework", "Heal Percent", 0.2f, "Max HP fraction to heal upon killing an elite. (1 = 100% heal)");

            raincoatEnable = cfg.Bind<bool>("Bens Raincoat Rework", "Enable Changes", true, "Enables the changes to bens raincoat.");
            raincoatCooldownTime = cfg.Bind<float>("Bens Raincoat Rework", "Cooldown", 15f, "Cooldown time (in seconds) between uses of the item.");
            // A fractional reduction applied per extra stack to the 15-second base cooldown.
            raincoatCooldownStack = cfg.Bind<float>("Bens Raincoat Rework", "Cooldown Stacking", 0.2f, "Cooldown reduction for each additional stack of the item. (1 = 100% reduction)");
            // A fraction of max HP, so 0.25 is a quarter of max HP.
            raincoatBarrier = cfg.Bind<float>("Bens Raincoat Rework", "Barrier Amount", 0.25f, "Barrier amount to recieve on activation, proportional to max HP. (1 = 100% barrier)");
            // Seconds of invulnerability per activation.
            raincoatDuration = cfg.Bind<float>("Bens Raincoat Rework", "Invulnerability Time", 3f, "Duration of the invulnerability (in seconds) to recieve on activation.");

            warbondsEnable = cfg.Bind<bool>("War Bonds Rework", "Enable Changes", true, "Enables the changes to war bonds.");
            // An int gold amount. Per the description, it scales over time, so the actual
            // requirement grows beyond 15.
            warbondsGoldCost = cfg.Bind<int>("War Bonds Rework", "Gold Rewuirement", 15, "Required amount of gold to spend per barrage stack (scales over time).");
            // Three stacks give 15 + 2 × 3 = 21.
            warbondsDamage = cfg.Bind<float>("War Bonds Rework", "Barrage Damage", 15f, "Base damage coefficient of the barrage. (1 = 100% damage)");
            warbondsDamageStack = cfg.Bind<float>("War Bonds Rework", "Barrage Damage Stacking", 3f, "Bonus damage coefficient of the barrage for each additional stack of the item.");

            icbmEnable = cfg.Bind<bool>("Pocket ICBM Rework", "Enable Changes", true, "Enables the changes to pocket icbm.");
            // Three stacks give 5 + 2 × 0.5 = 6.
            icbmDamage = cfg.Bind<float>("Pocket ICBM Rework", "Auto-Missile Damage", 5f, "Base damage coefficient of the auto-missiles. (1 = 100% damage)");
            icbmDamageStack = cfg.Bind<float>("Pocket ICBM Rework", "Auto-Missile Damage Stacking", 0.5f, "Bonus damage coefficient of the auto-missiles for each additional stack of the item.");
            icbmCooldown = cfg.Bind<float>("Pocket ICBM Rework", "Auto-Missile Interval", 10f, "Base time (in seconds) between auto-missiles.");
            // Unlike the cooldown reductions in other sections, this description gives no scale
            // for the reduction value.
            icbmCooldownStack = cfg.Bind<float>("Pocket ICBM Rework", "Auto-Missile Interval Stacking", 0.25f, "Time reduction for each additional stack of the item.");

            knurlEnable = cfg.Bind<bool>("Titanic Knurl Rework", "Enable Changes", true, "Enables the changes to titanic knurl.");
            // Per level and per stack. Two stacks at level five give 10 × 5 × 2 = 100 HP.
            knurlHP = cfg.Bind<float>("Titanic Knurl Rework", "Level Health", 10f, "HP gained per level for each stack of the item.");
            // Per level and per stack in hp/s. Two stacks at level five give 5 hp/s.
            knurlRegen = cfg.Bind<float>("Titanic Knurl Rework", "Level Regen", 0.5f, "Health regeneration gained per level for each stack of the item. (1 = 1 hp/s per level)");

            genesisEnable = cfg.Bind<bool>("Genesis Loop Rework", "Enable Changes", true, "Enables the changes to genesis loop.");
            // Separate from the main switch and off by default, so enemies only get the change
            // when this flag is set.
            genesisEnemyEnable = cfg.Bind<bool>("Genesis Loop Rework", "Enable Changes On Enemies", false, "Enables the changes to genesis loop on all enemies with the item. Off by default for compatibility with SimulacrumAdditions.");
            // Charge uses the 100 = 100% scale, per 1% of health lost. One stack losing 10% health
            // gains 10 charge, or 10%. Two stacks gain 1.5 per 1% lost, so the same hit gives 15.
            genesisCharge = cfg.Bind<float>("Genesis Loop Rework", "Charge Rate", 1f, "Amount of charge to gain per 1% health lost when damaged. (100 = 100% charge)");
            genesisChargeStack = cfg.Bind<float>("Genesis Loop Rework", "Charge Rate Stacking", 0.5f, "Bonus charge to gain per 1% health lost for each additional stack of the item.");

            glandEnable = cfg.Bind<bool>("Queens Gland Buff", "Enable Changes", true, "Enables the changes to queen's gland.");
            // An int in 10% units, so the default 2 adds 20% health and damage to spawned beetles.
            glandBonus = cfg.Bind<int>("Queens Gland Buff", "Stat Bonus", 2, "Extra health and damage bonuses granted to the spawned beetles. (1 = 10% bonus)");

            planulaEnable = cfg.Bind<bool>("Planula Rework", "Enable Changes", true, "Enables the changes to planula.");
            planulaInterval = cfg.Bind<float>("Planula Rework", "Embryo Interval", 2f, "Time (in seconds) between gaining stacks of the embryo buff.");
            // A fractional reduction on the 1 = 100% scale, applied per extra stack to the
            // 2-second base interval.
            planulaIntervalStack = cfg.Bind<float>("Planula Rework", "Embryo Interval Stacking", 0.15f, "Interval time reduction for each additional stack of the item. (1 = 100% reduction)");
            // Three stacks allow 5 + 2 × 2 = 9 embryo stacks.
            planulaMax = cfg.Bind<int>("Planula Rework", "Embryo Count", 5, "Maximum amount of embryo stacks you can have at once");
            planulaMaxStack = cfg.Bind<int>("Planula Rework", "Embryo Count Stacking", 2, "Maximum amount of embryo stacks you can have at once for each additional stack of the item");
            // The flat and fractional heals both apply per consumed stack. At 1000 max HP, one
            // stack heals 10 + 0.01 × 1000 = 20.
            planulaFlatHeal = cfg.Bind<float>("Planula Rework", "Flat Healing", 10f, "Flat amount of health to heal for each embryo stack consumed.");
            planulaPercentHeal = cfg.Bind<float>("Planula Rework", "Fraction Healing", 0.01f, "Percentage of your maximum health to heal for each embryo stack consumed. (1 = 100% health)");

            conductorEnable = cfg.Bind<bool>("Faulty Conductor Rework", "Enable Changes", true, "Enables the changes to faulty conductor.");
            // Scales with the skill's recharge time. An 8-second skill gives 2.5 × 8 = 20% on the
            // 100 = 100% scale.
            conductorChance = cfg.Bind<float>("Faulty Conductor Rework", "Proc Chance", 2.5f, "Percent chance for faulty conductor to activate for each second of the skill's recharge time. (100 = 100% chance)");
            // Per the descriptions, three stacks give 6 + 2 × 2 = 10 seconds.
            conductorDuration = cfg.Bind<float>("Faulty Conductor Rework", "Duration", 6f, "Base duration (in seconds) of the energized buff.");
            conductorDurationStack = cfg.Bind<float>("Faulty Conductor Rework", "Duration Stacking", 2f, "Bonus duration (in seconds) of the energized buff for each additional stack of the item.");
            // Three stacks give 0.5 + 2 × 0.1 = 0.7, a 70% increase.
            conductorBoost = cfg.Bind<float>("Faulty Conductor Rework", "Stat Boost", 0.5f, "Base increase to attack speed, movement speed, and electrical damage while energized. (1 = 100% increase)");
            conductorBoostStack = cfg.Bind<float>("Faulty Conductor Rework", "Stat Boost Stacking", 0.1f, "Bonus increase to attack speed, movement speed, and electrical damage for each additional stack of the item. (1 = 100% increase)");

            // The description notes a dependency on another mod.
            lampEnable = cfg.Bind<bool>("Shackled Lamp Buff", "Enable Changes", true, "Enables the changes to shackled lamp. Requires Starstorm2.");
            // Three stacks give 3.5 + 2 × 1.5 = 6.5.
            lampDamage = cfg.Bind<float>("Shackled Lamp Buff", "Damage", 3.5f, "Base damage coeffecient of the item. (1 = 100% damage)");
            lampDamageStack = cfg.Bind<float>("Shackled Lamp Buff", "Damage Stacking", 1.5f, "Bonus damage coeffecient for each additional stack of the item.");

            seerEnable = cfg.Bind<bool>("Lost Seers Lenses Rework", "Enable Changes", true, "Enables the changes to lost seer's lenses.");
            // Uses the 100 = 100% scale, so 0.4 is 0.4%, not 40%. Three stacks give 0.4 + 2 × 0.3
            // = 1.0%.
            seerChance = cfg.Bind<float>("Lost Seers Lenses Rework", "Eradicate Chance", 0.4f, "Base percent chance on hit to eradicate enemies. (100 = 100% chance)");
            seerChanceStack = cfg.Bind<float>("Lost Seers Lenses Rework", "Eradicate Chance Stacking", 0.3f, "Bonus percent chance on hit to eradicate enemies for each additional stack of the item. (100 = 100% chance)");

            // Only a switch for this item. Its description sends all other tuning to the other
            // mod's own config.
            pyreEnable = cfg.Bind<bool>("Umbral Pyre Corruption", "Change Corruption", true, "Changes this item's corruption to bolstering lantern. For further configuration, use the config file from the original mod. Requires RigsArsenal.");
            
            // The description notes a dependency on another mod.
            welliesEnable = cfg.Bind<bool>("Waterlogged Wellies Rework", "Enable Changes", true, "Enables the changes to waterlogged wellies. Requires Nautilus.");
            // Applies only while grounded, per stack. Two stacks give 0.3 extra crit damage.
            welliesDamage = cfg.Bind<float>("Waterlogged Wellies Rework", "Grounded Crit Damage", 0.15f, "Crit damage bonus to gain for each stack of the item while grounded. (1 = 100% bonus damage)");
            // Applies only while airborne, on the 100 = 100% scale. Two stacks give 30%.
            welliesChance = cfg.Bind<float>("Waterlogged Wellies Rework", "Airborne Crit Chance", 15f, "Crit chance to gain for each stack of the item while airborne. (100 = 100% chance)");
            // Three stacks give 2 + 2 × 0.5 = 3 seconds.
            welliesDuration = cfg.Bind<float>("Waterlogged Wellies Rework", "Weak Duration", 2f, "Base duration of the weak debuff (in seconds) applied to airborne enemies whenever you land a critical hit.");
            welliesDurationStack = cfg.Bind<float>("Waterlogged Wellies Rework", "Weak Duration Stacking", 0.5f, "Bonus duration of the weak debuff (in seconds) for each additional stack of the item.");
            // Downward force applied to airborne enemies on a critical hit. No stacking entry
            // exists for it.
            welliesForce = cfg.Bind<float>("Waterlogged Wellies Rework", "Downward Pull Force", 175f, "Amount of pull force to apply to airborne enemies whenever you land a critical hit.");

            // The description notes a dependency on another mod.
            coolantEnable = cfg.Bind<bool>("Supercritical Coolant Rebalance", "Enable Changes", true, "Enables the changes to supercritical coolant. Requires VanillaVoid.");
            coolantDamage = cfg.Bind<float>("Supercritical Coolant Rebalance", "Damage", 2f, "Base damage of the item. (1 = 100% damage)");
            coolantDamageStack = cfg.Bind<float>("Supercritical Coolant Rebalance", "Damage Stacking", 0.5f, "Bonus damage for each additional stack of the item.");
            // Measured in metres. Three stacks give 15 + 2 × 5 = 25m.
            coolantRadius = cfg.Bind<float>("Supercritical Coolant Rebalance", "Radius", 15f, "Base area of effect size of the item. (1 = 1m).");
            coolantRadiusStack = cfg.Bind<float>("Supercritical Coolant Rebalance", "Radius Stacking", 5f, "Bonus area of effect size for each additional stack of the item.");
            coolantDuration = cfg.Bind<float>("Supercritical Coolant Rebalance", "Frost Duration", 4f, "Base duration of the Frost debuff (in seconds) applied by the item.");
            coolantDurationStack = cfg.Bind<float>("Supercritical Coolant Rebalance", "Frost Duration Stacking", 1f, "Bonus duration of the Frost debuff (in seconds) for each additional stack of the item.");
            // An int stack count per hit. Since the description says enemies freeze at six stacks,
            // the default of 2 freezes after three hits.
            coolantFrostCount = cfg.Bind<int>("Supercritical Coolant Rebalance", "Frost Count", 2, "Amount of Frost debuff stacks that the item applies on hit (enemies freeze after 6 stacks).");

            // The description notes a dependency on another mod.
            lotusEnable = cfg.Bind<bool>("Crystalline Lotus Rework", "Enable Changes", true, "Enables the changes to crystalline lotus. Requires VanillaVoid.");
            // Three stacks give 45 + 2 × 15 = 75 seconds.
            lotusDuration = cfg.Bind<float>("Crystalline Lotus Rework", "Duration", 45f, "Base duration (in seconds) of the slowing field.");
            lotusDurationStack = cfg.Bind<float>("Crystalline Lotus Rework", "Duration Stacking", 15f, "Bonus duration (in seconds) of the slowing field for each additional stack of the item.");

            singularityEnable = cfg.Bind<bool>("Singularity Band Rebalance", "Enable Changes", true, "Enables the changes to singularity band.");
            // The description marks this as total damage of the black hole. Three stacks give 3 +
            // 2 × 1.5 = 6.
            singularityDamage = cfg.Bind<float>("Singularity Band Rebalance", "Damage Coefficient", 3f, "Base damage coefficient of the black hole. (1 = 100% TOTAL damage)");
            singularityDamageStack = cfg.Bind<float>("Singularity Band Rebalance", "Damage Coefficient Stacking", 1.5f, "Bonus damage coefficient of the black hole for each additional stack of the item.");
            singularityRadius = cfg.Bind<float>("Singularity Band Rebalance", "Radius", 15f, "Base area of effect size of the black hole. (1 = 1m).");
            singularityRadiusStack = cfg.Bind<float>("Singularity Band Rebalance", "Radius Stacking", 1.5f, "Bonus area of effect size for each additional stack of the item.");
            // A hit needs at least this damage coefficient to proc, so the default 6 means 600%
            // damage.
            singularityThreshold = cfg.Bind<float>("Singularity Band Rebalance", "Damage Threshold", 6f, "Damage coefficient required to proc the item. (1 = 100% damage)");
            // Proc coefficient carried by the black hole's own damage.
            singularityProc = cfg.Bind<float>("Singularity Band Rebalance", "Proc Coefficient", 2f, "Proc coefficient of the black hole.");

            // The description notes a dependency on another mod.
            toxicoEnable = cfg.Bind<bool>("Drowning Ivy Rework", "Enable Changes", true, "Reverts drowning ivy back to a tweaked version of its old toxicodendron brine behaviour. Requires SeekingTheVoid.");
            // The name revert has its own switch, separate from the behaviour switch above it.
            toxicoName = cfg.Bind<bool>("Drowning Ivy Rework", "Revert Name", true, "Changes drowning ivy's name back to toxicodendron brine.");
            toxicoCooldown = cfg.Bind<float>("Drowning Ivy Rework", "Cooldown Time", 5f, "Cooldown time of the item.");
            // An int count. Three stacks give 2 + 2 × 1 = 4 spread targets.
            toxicoTargets = cfg.Bind<int>("Drowning Ivy Rework", "Spread Targets", 2, "Base number of enemies that the poison can spread to.");
            toxicoTargetsStack = cfg.Bind<int>("Drowning Ivy Rework", "Spread Targets Stacking", 1, "Bonus number of enemies that the poison can spread to for each additional stack of the item.");
            // Three stacks give 25 + 2 × 5 = 35.
            toxicoRange = cfg.Bind<float>("Drowning Ivy Rework", "Poison Range", 25f, "Base range of the poison spread.");
            toxicoRangeStack = cfg.Bind<float>("Drowning Ivy Rework", "Poison Range Stacking", 5f, "Bonus range of the poison spread for each additional stack of the item.");
            // Uses the 1 = 100% scale. Three stacks give 0.2 + 2 × 0.1 = 0.4 per poisoned kill.
            toxicoRecharge = cfg.Bind<float>("Drowning Ivy Rework", "Ability Recharge", 0.2f, "Base ability cooldown reduction for killing poisoned enemies. (1 = 100% recharge)");
            toxicoRechargeStack = cfg.Bind<float>("Drowning Ivy Rework", "Ability Recharge Stacking", 0.1f, "Bonus ability cooldown reduction for each additional stack of the item. (1 = 100% recharge)");

            // The description notes a dependency on another mod.
            coreEnable = cfg.Bind<bool>("Corrosive Core Buff", "Enable Changes", true, "Enables the changes to corrosive core. Requires VanillaVoid.");
            // Three stacks give 2 + 2 × 0.5 = 3 seconds of tar.
            coreDuration = cfg.Bind<float>("Corrosive Core Buff", "Tar Duration", 2f, "Base duration of the tar debuff (in seconds) from the item.");
            coreDurationStack = cfg.Bind<float>("Corrosive Core Buff", "Tar Duration Stacking", 0.5f, "Bonus duration of the tar debuff (in seconds) for each additional stack of the item.");
            // Percent on the 100 = 100% scale. No stacking entry exists for it.
            coreSlowChance = cfg.Bind<float>("Corrosive Core Buff", "Tar Chance", 6f, "Percent chance to apply Tar on hit. (100 = 100% chance)");

            // The description notes a dependency on another mod.
            burdenEnable = cfg.Bind<bool>("Executioners Burden Rework", "Enable Changes", true, "Enables the changes to exectioners burden. Requires VanillaVoid.");
            // Three stacks give 5 + 2 × 3.5 = 12.
            burdenDamage = cfg.Bind<float>("Executioners Burden Rework", "Damage", 5f, "Base damage coefficient of the item. (1 = 100% damage)");
            burdenDamageStack = cfg.Bind<float>("Executioners Burden Rework", "Damage Stacking", 3.5f, "Bonus damage coefficient for each additional stack of the item.");
            // Measured in metres. Three stacks give 30 + 2 × 5 = 40m.
            burdenRadius = cfg.Bind<float>("Executioners Burden Rework", "Radius", 30f, "Base area of effect size of the item. (1 = 1m)");
            burdenRadiusStack = cfg.Bind<float>("Executioners Burden Rework", "Radius Stacking", 5f, "Bonus area of effect size for each additional stack of the item.");
            burdenDuration = cfg.Bind<float>("Executioners Burden Rework", "Dread Duration", 8f, "Duration of the dread debuff (in seconds) applied by this item.");
            // A fraction of max HP. Enemies with dread die at or below a quarter of max HP by
            // default.
            burdenThreshold = cfg.Bind<float>("Executioners Burden Rework", "Dread Execute Threshold", 0.25f, "Percentage of max hp for enemies to be executed at while afflicted by dread. (1 = 100%)");

            // The description notes a dependency on another mod.
            opticsEnable = cfg.Bind<bool>("Obervers Optics Rework", "Enable Changes", true, "Enables the changes to observers optics. Requires Nautilus.");
            // Three stacks give 30 + 2 × 30 = 90 seconds.
            opticsDuration = cfg.Bind<float>("Obervers Optics Rework", "Voidtouched Duration", 30f, "Base duration of the voidtouched buff (in seconds) upon activating an equipment.");
            opticsDurationStack = cfg.Bind<float>("Obervers Optics Rework", "Voidtouched Duration Stacking", 30f, "Bonus duration of the voidtouched buff (in seconds) for each additional stack of the item.");
            // Counted per buff stack, on the 100 = 100% scale. Three buff stacks give 15%.
            opticsChance = cfg.Bind<float>("Obervers Optics Rework", "Collapse Chance", 5f, "Percent chance to collapse on hit per buff stack. (100 = 100% chance)");
            // Counted per buff stack, on the 1 = 100% scale.
            opticsDamage = cfg.Bind<float>("Obervers Optics Rework", "Collapse Damage", 0.25f, "Bonus collapse damage granted per puff stack. (1 = 100% bonus damage)");

            solitudeEnable = cfg.Bind<bool>("Longstanding Solitude Rebalance", "Enable Changes", true, "Enables the changes to longstanding solitude.");
            // Both this value and the exp decrease below are per-stack fractions on the 1 = 100%
            // scale.
            solitudeCost = cfg.Bind<float>("Longstanding Solitude Rebalance", "Cost Increase", 0.25f, "Percent increase in interactable prices for each stack of the item. (1 = 100%)");
            solitudeExp = cfg.Bind<float>("Longstanding Solitude Rebalance", "Exp Decrease", 0.25f, "Percent decrease in exp gains for each stack of the item. (1 = 100%)");

            // The description notes a dependency on another mod.
            crucifixEnable = cfg.Bind<bool>("Crucifix Rework", "Enable Changes", true, "Enables the changes to crucifix. Requires TooManyItems.");
            // A fractional healing reduction per stack, applied only while burning.
            crucifixHealReduction = cfg.Bind<float>("Crucifix Rework", "Healing Reduction", 0.5f, "Healing reduction while on fire for each stack of the item. (1 = 100% reduction)");
            // A flat resistance with no stacking entry. The default 0.95 means 95%.
            crucifixResist = cfg.Bind<float>("Crucifix Rework", "Damage Resistance", 0.95f, "Damage resistance granted by the item. (1 = 100% resistance)");
            // A fraction of max HP taken as burn damage. Per the descriptions, each stack after
            // the first reduces it by the stacking fraction below.
            crucifixBurnPercent = cfg.Bind<float>("Crucifix Rework", "Burn Damage", 0.2f, "Percentage of max hp to take as burn damage. (1 = 100% hp)");
            crucifixBurnStack = cfg.Bind<float>("Crucifix Rework", "Burn Damage Stacking", 0.1f, "Burn damage reduction per additional stack of the item. (1 = 100% reduction)");

            // The description notes a dependency on another mod.
            seepingEnable = cfg.Bind<bool>("Seeping Ocean Rework", "Enable Changes", true, "Enables the changes to seeping ocean. Requires BubbetsItems.");
            // Uses the 1 = 100% scale, unlike the 100-based chances elsewhere. The default 0.04 is
            // 4%, and three stacks give 0.04 + 2 × 0.02 = 0.08, or 8%.
            seepingChance = cfg.Bind<float>("Seeping Ocean Rework", "Conversion Chance", 0.04f, "Base percent chance to convert items into random void items. (1 = 100% chance)");
            seepingChanceStack = cfg.Bind<float>("Seeping Ocean Rework", "Conversion Chance Stacking", 0.02f, "Bonus percent chance to convert items for each additional stack of the item. (1 = 100% chance)");
        }
    }
}
