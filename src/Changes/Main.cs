/*
 * Rebalances item and equipment effects by hooking the game's stat, damage, healing, barrier,
 * death, hit and skill-recharge paths, and by adding per-item behaviour components to character
 * bodies. Initialize must run once: it creates the custom buffs, registers every hook, then starts
 * the shared base changes and any optional content packs that are present. Most effects pass
 * through buffs. Behaviours and event hooks set buff counts, and OnRecalcStats, OnSkillRecharge,
 * OnGetBarrierDecayRate and the damage IL patch read those counts back. Static fields hold prefabs
 * loaded when the class is first used, the detour objects, the active warbanner list and the
 * remaining boss-drop counter, all shared across every body.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using R2API;
using BepInEx;
using System.Runtime.CompilerServices;
using System.Collections;
using RoR2;
using static R2API.RecalculateStatsAPI;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using UnityEngine.ResourceManagement.AsyncOperations;
using RoR2BepInExPack;
using GalvoVel.Modules;
using HG;
using RoR2.Projectile;
using static RoR2.Projectile.ProjectileController;
using MonoMod.RuntimeDetour;
using HarmonyLib;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using RoR2.Navigation;
using static R2API.ExecuteAPI;
using static RoR2.BarrageOnBossBehaviour;
using System.Security.Cryptography;
using RoR2.Items;

namespace GalvoVel.Changes
{
    public class Main
    {
        public static GameObject gestureFailEffect;
        public static GameObject discChargeEffect;
        public static GameObject beaconPulseEffect;
        /// <summary>
        /// scopeCritEffect is spawned by the damage IL patch each time the extra crit roll
        /// succeeds.
        /// </summary>
        public static GameObject scopeCritEffect;
        public BaseItemChanges baseChanges;
        /// <summary>
        /// Shared by all players. Every warbanner spawned by an elite kill is recorded here so
        /// OnDeathProcGlobal can find and destroy the oldest one once the team-wide cap is reached.
        /// </summary>
        public static List<WarbannerToken> warbannerInstances = new List<WarbannerToken>();
        /// <summary>
        /// These prefabs load synchronously the first time the class is touched, because each load
        /// blocks on WaitForCompletion. The seer effect is cloned under its own name, so edits to
        /// the clone leave the source prefab untouched.
        /// </summary>
        public static GameObject seerHitPrefab = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_DLC1_CritGlassesVoid.CritGlassesVoidExecuteEffect_prefab).WaitForCompletion(), "BraleriaLostSeerEffect");
        public static GameObject spiritPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_DLC4_VengefulSpirit.VengefulSpiritFollowerBody_prefab).WaitForCompletion();
        public static GameObject constructMasterPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_DLC1_MajorAndMinorConstruct.MinorConstructOnKillMaster_prefab).WaitForCompletion();
        public static GameObject sonorousEffectPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_DLC2_Seeker.MeditateSuccessVFX_prefab).WaitForCompletion();
        /// <summary>
        /// Holds the detours created in Initialize for private methods, so the Hook and ILHook
        /// objects stay referenced for as long as the mod runs.
        /// </summary>
        public static List<Hook> hooks = new List<Hook>();
        public static List<ILHook> ILhooks = new List<ILHook>();
        /// <summary>
        /// Counts the extra boss drops still allowed. Each champion kill that produces a drop in
        /// OnDeathProcGlobal uses up one, and no drop happens while the count is zero or below.
        /// </summary>
        public static int sonorousDrops = 0;
        /// <summary>
        /// Rebuilt for every drop from the run seed XOR the stage clear count, so drop generation
        /// is deterministic for a given seed and stage.
        /// </summary>
        private Xoroshiro128Plus rng;
        #region Items
        /// <summary>
        /// Optional. NewTransmitterBehaviour spawns this effect only when it is non-null.
        /// </summary>
        public static GameObject transmitterPrefab;
        public static GameObject daisyFieldPrefab;
        public static GameObject MeatBuffVFX = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Junk_RegenOnKill.RegenBoostEffect_prefab).WaitForCompletion();
        #endregion
        /// <summary>
        /// The buff definitions must exist before any hook that reads them can fire, so CreateBuffs
        /// comes first. The hooks are registered next, then the base changes, then each content
        /// pack initializer whose config flag reports it as present.
        /// </summary>
        public void Initialize()
        {
            Buffs.CreateBuffs();
            RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;
            On.RoR2.HealthComponent.TakeDamageProcess += OnTakeDamage;
            GlobalEventManager.onDeathProcServer += OnDeathProcGlobal;
            On.RoR2.CharacterBody.OnInventoryChanged += AddNewItemBehaviours;
            IL.RoR2.HealthComponent.TakeDamageProcess += IL_DamageBonusProcess;
            ExecuteAPI.CalculateAdditiveExecuteThreshold += OnCalcExecute;
            On.RoR2.HealthComponent.Heal += OnHeal;
            On.RoR2.HealthComponent.AddBarrier += OnAddBarrier;
            // SendHeal, HealthComponent.OnInventoryChanged and the two-argument RunRecharge are
            // found by reflection and detoured with MonoMod Hook. Each delegate must match its
            // target exactly: SendHeal takes no instance argument, while the other two take the
            // instance first. A mismatch makes Hook construction throw.
            var sendHealMethod = AccessTools.Method(typeof(HealthComponent), "SendHeal");
            hooks.Add(new Hook(sendHealMethod, new Action<Action<GameObject, float, bool, bool>, GameObject, float, bool, bool>(OnSendHeal)));
            var inventoryChangedMethod = AccessTools.Method(typeof(HealthComponent), "OnInventoryChanged");
            hooks.Add(new Hook(inventoryChangedMethod, new Action<Action<HealthComponent>, HealthComponent>(RemoveItemCounts)));
            IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessHit;
            On.RoR2.HealthComponent.GetBarrierDecayRate += OnGetBarrierDecayRate;
            On.RoR2.HealthComponent.ServerFixedUpdate += OnGetBarrierRegen;
            var rechargeMethod = AccessTools.Method(typeof(GenericSkill), "RunRecharge", new Type[] { typeof(float), typeof(bool) });
            hooks.Add(new Hook(rechargeMethod, new Action<Action<GenericSkill, float, bool>, GenericSkill, float, bool>(OnSkillRecharge)));

            baseChanges = new BaseItemChanges();
            baseChanges.Initialize();

            // A missing content pack is only logged as a warning. Its matching initializer below
            // is then skipped.
            if (!Configs.HasStarstorm) Log.Warning("Starstorm2 Content Disabled");
            if (!Configs.HasBubbetsItems) Log.Warning("BubbetsItems Content Disabled");
            if (!Configs.HasFlatItemBuff) Log.Warning("FlatItemBuff Content Disabled");
            if (!Configs.HasSeekingTheVoid) Log.Warning("SeekingTheVoid Content Disabled");
            if (!Configs.HasTooManyItems) Log.Warning("TooManyItems Content Disabled");
            if (!Configs.HasVanillaVoid) Log.Warning("VanillaVoid Content Disabled");
            if (!Configs.HasMeltdown) Log.Warning("Meltdown Content Disabled");
            if (!Configs.HasNautilus) Log.Warning("Nautilus Content Disabled");
            if (!Configs.HasRigsArsenal) Log.Warning("RigsArsenal Content Disabled");

            if (Configs.HasStarstorm)
            {
                StarstormChanges.Initialize();
            }
            if (Configs.HasBubbetsItems)
            {
                BubbetsItemsChanges.Initialize();
            }
            if (Configs.HasSeekingTheVoid)
            {
                SeekingTheVoidChanges seekingTheVoidChanges = new SeekingTheVoidChanges();
                seekingTheVoidChanges.Initialize();
            }
            if (Configs.HasTooManyItems)
            {
                TooManyItemsChanges.Initialize();
            }
            if (Configs.HasVanillaVoid)
            {
                VanillaVoidChanges.Initialize();
            }
            if (Configs.HasMeltdown)
            {
                MeltdownChanges.Initialize();
            }
            if (Configs.HasNautilus)
            {
                NautilusChanges.Initialize();
            }
            if (Configs.HasRigsArsenal)
            {
                RigsArsenalChanges.Initialize();
            }
        }
        /// <summary>
        /// Runs on every stat recalculation. It turns item counts and buff counts into additive or
        /// multiplicative stat changes. The whole body is skipped when the sender or its inventory
        /// is missing, so every inventory read below can assume a non-null inventory.
        /// </summary>
        private void OnRecalcStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender && sender.inventory)
            {
                int meatCount = sender.inventory.GetItemCountEffective(RoR2Content.Items.FlatHealth);
                if (meatCount > 0 && Configs.CommonConfigs.meatEnable.Value)
                {
                    // Subtracts 25 from the configured health per stack before adding it. With
                    // meatHealth 50 and 2 stacks, base health rises by 50. Regen scales with the
                    // current MeatBuff stack count, not with the item count.
                    float health = meatCount * (Configs.CommonConfigs.meatHealth.Value - 25f);
                    args.baseHealthAdd += health;
                    float meatBuffs = sender.GetBuffCount(Buffs.MeatBuff);
                    args.baseRegenAdd += meatBuffs * Configs.CommonConfigs.meatRegen.Value;
                }
                int knurlCount = sender.inventory.GetItemCountEffective(RoR2Content.Items.Knurl);
                if (knurlCount > 0 && Configs.BossConfigs.knurlEnable.Value)
                {
                    // The same amount goes into both the base and the per-level fields. Each level
                    // therefore adds as much health and regen as the item gives at level one.
                    float health = knurlCount * Configs.BossConfigs.knurlHP.Value;
                    args.levelHealthAdd += health;
                    args.baseHealthAdd += health;
                    float regen = knurlCount * Configs.BossConfigs.knurlRegen.Value;
                    args.levelRegenAdd += regen;
                    args.baseRegenAdd += regen;
                }
                int lanternCount = sender.inventory.GetItemCountEffective(DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy);
                int lanternBuffs = sender.GetBuffCount(DLC2Content.Buffs.AttackSpeedPerNearbyAllyOrEnemyBuff);
                // Needs both the item and at least one proximity buff stack. Regen equals the buff
                // count times the stacked per-item value, so it drops to zero when nobody is
                // nearby.
                if (lanternCount > 0 && lanternBuffs > 0 && Configs.CommonConfigs.lanternEnable.Value)
                {
                    float regen = lanternBuffs * Utils.GetStackedStats(Configs.CommonConfigs.lanternRegen.Value, Configs.CommonConfigs.lanternRegenStack.Value, lanternCount);
                    args.baseRegenAdd += regen;
                }
                // The cast truncates the infusion bonus to a whole number. With a bonus of 100 and
                // infusionSpeed 0.1, movement speed gains 100 × 0.001 = 0.1, that is +10%.
                int infusionBonus = (int)sender.inventory.infusionBonus;
                if (infusionBonus > 0 && Configs.UncommonConfigs.infusionEnable.Value)
                {
                    float speed = infusionBonus * (Configs.UncommonConfigs.infusionSpeed.Value / 100f);
                    args.moveSpeedMultAdd += speed;
                }
                int echoBuffs = sender.GetBuffCount(DLC2Content.Buffs.DelayedDamageDebuff);
                // Each delayed-damage debuff stack adds warpedEchoStats to both attack and move
                // speed. OnSkillRecharge reads the same stacks to speed up cooldowns.
                if (echoBuffs > 0 && Configs.CommonConfigs.warpedEchoEnable.Value)
                {
                    args.attackSpeedMultAdd += Configs.CommonConfigs.warpedEchoStats.Value * echoBuffs;
                    args.moveSpeedMultAdd += Configs.CommonConfigs.warpedEchoStats.Value * echoBuffs;
                }
                int ammoBuffs = sender.GetBuffCount(Buffs.SpareAmmunition);
                // SpareAmmunition stacks come from outside this class. NewBandolierBehaviour
                // spends them, so this attack speed bonus shrinks as refills are used.
                if (ammoBuffs > 0 && Configs.UncommonConfigs.bandolierEnable.Value)
                {
                    args.attackSpeedMultAdd += Configs.UncommonConfigs.bandolierSpeed.Value * ammoBuffs;
                }
                if (sender.HasBuff(RoR2Content.Buffs.Warbanner) && Configs.CommonConfigs.warbannerEnable.Value)
                {
                    // Counts banners held by connected player characters, including dead ones, so
                    // one stack anywhere on the team enables the bonus for anyone standing in a
                    // ward.
                    int warbannerCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(RoR2Content.Items.WardOnLevel.itemIndex)
                    {
                        requiresAlive = false,
                        requiresConnected = true,
                        onlyPlayerControlledCharacters = true,
                        requiredTeam = TeamIndex.Player
                    });
                    // The stacked value is clamped so it never exceeds warbannerStats. Extra team
                    // stacks can only lower the result, never raise it above the base. The same
                    // bonus is added to the total multipliers for attack speed, movement speed and
                    // damage.
                    float bonus = Mathf.Min(Utils.GetStackedStats(Configs.CommonConfigs.warbannerStats.Value, Configs.CommonConfigs.warbannerStatsStack.Value, warbannerCount), Configs.CommonConfigs.warbannerStats.Value);
                    args.attackSpeedTotalMult += bonus;
                    args.moveSpeedTotalMult += bonus;
                    args.damageTotalMult += bonus;
                }
                int antlersBuffs = sender.GetBuffCount(DLC2Content.Buffs.ElusiveAntlersBuff);
                if (antlersBuffs > 0 && Configs.CommonConfigs.antlersEnable.Value)
                {
                    args.moveSpeedMultAdd += Configs.CommonConfigs.antlersSpeed.Value * antlersBuffs;
                }
                int harpoonBuffs = sender.GetBuffCount(DLC1Content.Buffs.KillMoveSpeed);
                if (harpoonBuffs > 0 && Configs.UncommonConfigs.harpoonEnable.Value)
                {
                    args.moveSpeedMultAdd += Configs.UncommonConfigs.harpoonBonus.Value * harpoonBuffs;
                }
                int energizedBuffs = sender.GetBuffCount(DLC3Content.Buffs.ShockDamageEnergized);
                if (energizedBuffs > 0 && Configs.BossConfigs.conductorEnable.Value)
                {
                    // Stacking here uses buff stacks instead of item count. NewConductorBehaviour
                    // grants allies as many stacks as the caster's item count.
                    float boost = Utils.GetStackedStats(Configs.BossConfigs.conductorBoost.Value, Configs.BossConfigs.conductorBoostStack.Value, energizedBuffs);
                    args.moveSpeedTotalMult += boost;
                    args.attackSpeedTotalMult += boost;
                }
                // While WingsCharge is active and the jetpack equipment is held, 9999 extra jumps
                // make jumping effectively unlimited. If the equipment is gone, the buff is
                // cleared during this recalculation instead.
                if (sender.HasBuff(Buffs.WingsCharge) && Configs.EquipmentConfigs.chrysalisEnable.Value)
                {
                    if (sender.inventory && sender.inventory.HasEquipment(RoR2Content.Equipment.Jetpack.equipmentIndex))
                    {
                        args.jumpCountAdd += 9999;
                    }
                    else
                    {
                        sender.SetBuffCount(Buffs.WingsCharge.buffIndex, 0);
                    }
                }
                // Set briefly by OnTakeDamage for hits that carry the matching proc flag. It
                // pushes luck high enough that any luck-based roll on that body takes its best
                // outcome.
                if (sender.HasBuff(Buffs.HiddenDeusLuck))
                {
                    args.luckAdd += 9999f;
                }
                int shrimpCount = sender.inventory.GetItemCountEffective(DLC1Content.Items.MissileVoid);
                if (shrimpCount > 0 && Configs.VoidConfigs.shrimpEnable.Value)
                {
                    // The stacked fraction is lowered by 0.1 and then scaled by max health. A
                    // stacked value of 0.3 on a 200 max-health body adds 0.2 × 200 = 40 base
                    // shield.
                    float shield = Utils.GetStackedStats(Configs.VoidConfigs.shrimpShield.Value, Configs.VoidConfigs.shrimpShieldStack.Value, shrimpCount);
                    shield -= 0.1f;
                    args.baseShieldAdd += shield * sender.maxHealth;
                }
                int scopeCount = sender.inventory.GetItemCountEffective(DLC1Content.Items.CritDamage);
                if (scopeCount > 0 && Configs.LegendaryConfigs.scopeEnable.Value)
                {
                    args.critAdd += Configs.LegendaryConfigs.scopeCrit.Value;
                }
                if (sender.HasBuff(Buffs.StrikeDroneDebuff))
                {
                    // Multiplies the total damage multiplier rather than adding to it, so the 25%
                    // cut applies after every additive bonus.
                    args.damageTotalMult *= 0.75f;
                }
                // A drone's bonuses come from its owner's inventory. The owner-is-not-self check
                // stops a master from counting its own items twice.
                if (sender.master && sender.IsDrone)
                {
                    MinionOwnership minionOwnership = sender.master.minionOwnership;
                    if (minionOwnership != null)
                    {
                        CharacterMaster ownerMaster = minionOwnership.ownerMaster;
                        if (ownerMaster != null && ownerMaster != sender.master && ownerMaster.inventory != null)
                        {
                            int shippingCount = ownerMaster.inventory.GetItemCountEffective(DLC1Content.Items.FreeChest);
                            if (shippingCount > 0 && Configs.UncommonConfigs.shippingEnable.Value)
                            {
                                args.armorAdd += Utils.GetStackedStats(Configs.UncommonConfigs.shippingArmor.Value, Configs.UncommonConfigs.shippingArmorStack.Value, shippingCount);
                                // Regen uses 1 plus the stacked value as a factor. A stacked value
                                // of 0.5 makes drone regen 1.5 times larger.
                                args.regenTotalMult *= 1f + Utils.GetStackedStats(Configs.UncommonConfigs.shippingRegen.Value, Configs.UncommonConfigs.shippingRegenStack.Value, shippingCount);
                            }
                            int dynamiteCount = ownerMaster.inventory.GetItemCountEffective(DLC3Content.Items.DronesDropDynamite);
                            if (dynamiteCount > 0 && Configs.UncommonConfigs.dynamiteEnable.Value)
                            {
                                args.damageTotalMult *= 1f + Utils.GetStackedStats(Configs.UncommonConfigs.dynamiteDroneDamage.Value, Configs.UncommonConfigs.dynamiteDroneDamageStack.Value, dynamiteCount);
                            }
                        }
                    }
                }
                if (Configs.UncommonConfigs.faradayEnable.Value && sender.GetBuffCount(DLC3Content.Buffs.JumpDamageStrikeCharge) > 0)
                {
                    // Each Faraday charge stack adds faradaySpeedJumpCap percent to movement speed
                    // and jump power. For example, 10 stacks at 5 give +50% each.
                    args.moveSpeedTotalMult += Configs.UncommonConfigs.faradaySpeedJumpCap.Value / 100f * sender.GetBuffCount(DLC3Content.Buffs.JumpDamageStrikeCharge);
                    args.jumpPowerTotalMult += Configs.UncommonConfigs.faradaySpeedJumpCap.Value / 100f * sender.GetBuffCount(DLC3Content.Buffs.JumpDamageStrikeCharge);
                }
                if (sender.HasBuff(Buffs.ElixirRegenBuff))
                {
                    // Scales with max health, so the elixir's regen stays proportional as the body
                    // grows. The buff itself is granted by NewPowerElixirBehaviour.
                    args.baseRegenAdd += sender.maxHealth * Configs.CommonConfigs.elixirRegen.Value;
                }
                if (Configs.CommonConfigs.psgEnable.Value)
                {
                    int psgCount = sender.inventory.GetItemCountEffective(RoR2Content.Items.PersonalShield);
                    if (psgCount > 0)
                    {
                        // Shield is a fraction of max health per stack. With psgShield 0.08 and 2
                        // stacks, a 150 max-health body gains 24 shield.
                        args.baseShieldAdd += psgCount * Configs.CommonConfigs.psgShield.Value * sender.maxHealth;
                    }
                }
                if (Configs.CommonConfigs.slugEnable.Value)
                {
                    int slugCount = sender.inventory.GetItemCountEffective(RoR2Content.Items.HealWhileSafe);
                    // Only applies while the body is out of danger. Per-level regen is one fifth
                    // of the base amount, so the bonus still grows with level.
                    if (slugCount > 0 && sender.outOfDanger)
                    {
                        args.baseRegenAdd += slugCount * Configs.CommonConfigs.slugRegen.Value;
                        args.levelRegenAdd += slugCount * Configs.CommonConfigs.slugRegen.Value * 0.2f;
                    }
                }
            }
        }
        /// <summary>
        /// Server-side death event. Every branch needs the attacker's master inventory, because
        /// kill effects are keyed to the killer's items, not to the victim's.
        /// </summary>
        private void OnDeathProcGlobal(DamageReport report)
        {
            CharacterBody attackerBody = report.attackerBody;
            if (attackerBody && attackerBody.master && attackerBody.master.inventory)
            {
                // Only elite kills spawn a banner, and only when the killer holds the item. The
                // team-wide count still sets the cap on active banners.
                if (Configs.CommonConfigs.warbannerEnable.Value && report.victimBody != null && report.victimBody.isElite)
                {
                    int teamCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(RoR2Content.Items.WardOnLevel.itemIndex)
                    {
                        requiresAlive = false,
                        requiresConnected = true,
                        onlyPlayerControlledCharacters = true,
                        requiredTeam = TeamIndex.Player
                    });
                    if (teamCount > 0 && attackerBody.master.inventory.GetItemCountEffective(RoR2Content.Items.WardOnLevel) > 0)
                    {
                        GameObject warbanner = UnityEngine.Object.Instantiate<GameObject>(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/WarbannerWard"), attackerBody.transform.position, Quaternion.identity);
                        warbanner.GetComponent<TeamFilter>().teamIndex = TeamIndex.Player;
                        warbanner.GetComponent<BuffWard>().Networkradius = Configs.CommonConfigs.warbannerRadius.Value;
                        // The cap grows with the team's total stacks, so a team holding more
                        // banners may keep more wards alive at once.
                        int maxBanners = Utils.GetStackedStatsInt(Configs.CommonConfigs.warbannerMax.Value, Configs.CommonConfigs.warbannerMaxStack.Value, teamCount);
                        bool removing = true;
                        // Each pass counts live banners and finds the one whose token has the
                        // largest age. It destroys that banner and repeats until the count is
                        // below the cap. This leaves room for the new banner. Entries whose object
                        // is gone are not counted.
                        while (removing)
                        {
                            int activeCount = 0;
                            WarbannerToken oldest = null;
                            float oldestTime = 0f;
                            foreach (WarbannerToken token in warbannerInstances)
                            {
                                if (token != null && token.gameObject != null)
                                {
                                    activeCount++;
                                    if (oldestTime < token.stopwatch)
                                    {
                                        oldestTime = token.stopwatch;
                                        oldest = token;
                                    }
                                }
                            }
                            if (activeCount >= maxBanners && oldest != null)
                            {
                                warbannerInstances.Remove(oldest);
                                NetworkServer.Destroy(oldest.gameObject);
                            }
                            else
                            {
                                removing = false;
                            }
                        }
                        // The token gives the new banner an age counter used by later eviction
                        // passes. It is added before NetworkServer.Spawn so the component exists
                        // when the object is spawned.
                        WarbannerToken newToken = warbanner.AddComponent<WarbannerToken>();
                        warbannerInstances.Add(newToken);
                        NetworkServer.Spawn(warbanner);
                    }
                }
                if (Configs.UncommonConfigs.harpoonEnable.Value)
                {
                    int harpoonItems = attackerBody.master.inventory.GetItemCountEffective(DLC1Content.Items.MoveSpeedOnKill);
                    if (harpoonItems > 0)
                    {
                        // Existing KillMoveSpeed buffs are cleared so each kill replaces them
                        // instead of stacking on top. Stack i then lasts harpoonDuration × (i +
                        // 1). With a duration of 1 and 3 stacks they expire at 1, 2 and 3 seconds,
                        // so the bonus drops one stack at a time.
                        int buffStacks = Utils.GetStackedStatsInt(Configs.UncommonConfigs.harpoonCount.Value, Configs.UncommonConfigs.harpoonCountStack.Value, harpoonItems);
                        attackerBody.ClearTimedBuffs(DLC1Content.Buffs.KillMoveSpeed);
                        for (int i = 0; i < buffStacks; i++)
                        {
                            attackerBody.AddTimedBuff(DLC1Content.Buffs.KillMoveSpeed, Configs.UncommonConfigs.harpoonDuration.Value * (i + 1));
                        }
                        EffectData effectData = new EffectData
                        {
                            origin = attackerBody.corePosition
                        };
                        // The effect faces the movement direction when the motor reports non-zero
                        // input. Otherwise it falls back to the body's facing, so a standing kill
                        // still gets a valid rotation.
                        CharacterMotor characterMotor = attackerBody.characterMotor;
                        bool hasDirection = false;
                        if (characterMotor)
                        {
                            Vector3 moveDirection = characterMotor.moveDirection;
                            if (moveDirection != Vector3.zero)
                            {
                                effectData.rotation = Util.QuaternionSafeLookRotation(moveDirection);
                                hasDirection = true;
                            }
                        }
                        if (!hasDirection)
                        {
                            effectData.rotation = attackerBody.transform.rotation;
                        }
                        EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/MoveSpeedOnKillActivate"), effectData, true);
                    }
                }
                if (Configs.CommonConfigs.topazEnable.Value)
                {
                    int topazCount = attackerBody.master.inventory.GetItemCountEffective(RoR2Content.Items.BarrierOnKill);
                    if (topazCount > 0)
                    {
                        // Each extra stack adds 10% less duration than the one before. With
                        // topazDuration 3, topazDurationStack 1 and 3 stacks: 3 + 1 + 0.9 = 4.9
                        // seconds. While TopazBuff is active, OnGetBarrierDecayRate stops barrier
                        // decay.
                        float duration = Configs.CommonConfigs.topazDuration.Value;
                        float falloff = 1f;
                        for (int i = 1; i < topazCount; i++)
                        {
                            duration += Configs.CommonConfigs.topazDurationStack.Value * falloff;
                            falloff *= 0.9f;
                        }
                        Log.Message(duration);
                        attackerBody.AddTimedBuff(Buffs.TopazBuff, duration);
                    }
                }
                if (Configs.HallowedConfigs.corpseEnable.Value && report.victimBody != null)
                {
                    // Unlike the warbanner count, this one needs the holder to be alive. A dead
                    // holder's stacks therefore extend neither the duration nor the existence of
                    // zones.
                    int corpseCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(DLC4Content.Items.BlightZone.itemIndex)
                    {
                        requiresAlive = true,
                        requiresConnected = true,
                        onlyPlayerControlledCharacters = true,
                        requiredTeam = TeamIndex.Player
                    });
                    if (corpseCount > 0 && attackerBody.master.inventory.GetItemCountEffective(DLC4Content.Items.BlightZone) > 0)
                    {
                        // The zone is a networked object, so it is only created on the server. It
                        // is placed at the victim's position and rotation and joins the attacker's
                        // team.
                        if (NetworkServer.active)
                        {
                            GameObject blightZone = UnityEngine.Object.Instantiate<GameObject>(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/BlightZoneController"), report.victimBody.transform.position, report.victimBody.transform.rotation);
                            if (blightZone.TryGetComponent(out TeamComponent teamComponent))
                            {
                                teamComponent.teamIndex = report.attackerTeamIndex;
                            }
                            if (blightZone.TryGetComponent(out BlightZoneController blightZoneController))
                            {
                                blightZoneController.minimumBaseRadius = Configs.HallowedConfigs.corpseRadius.Value;
                                blightZoneController.minimumGrowthDuration = 1f;
                                // Boss kills multiply the zone radius by corpseBossMult and use
                                // that same multiplier as the growth duration in seconds, instead
                                // of the 1 second used for other kills.
                                if (report.victimBody.isBoss)
                                {
                                    blightZoneController.minimumBaseRadius = Configs.HallowedConfigs.corpseRadius.Value * Configs.HallowedConfigs.corpseBossMult.Value;
                                    blightZoneController.minimumGrowthDuration = Configs.HallowedConfigs.corpseBossMult.Value;
                                }
                            }
                            NetworkServer.Spawn(blightZone);
                            // The zone is destroyed after a duration that grows with the team's
                            // alive stack count.
                            float duration = Utils.GetStackedStats(Configs.HallowedConfigs.corpseDuration.Value, Configs.HallowedConfigs.corpseDurationStack.Value, corpseCount);
                            UnityEngine.Object.Destroy(blightZone, duration);
                        }
                    }
                }
                if (Configs.LegendaryConfigs.sonorousEnable.Value && report.victimBody != null && report.victimBody.isChampion)
                {
                    // Only champion kills qualify, and only while drops remain. An elite champion
                    // always drops; other champions need the luck-adjusted chance roll to succeed.
                    if (sonorousDrops > 0 && (Util.CheckRoll(Configs.LegendaryConfigs.sonorousChance.Value, attackerBody.master) || report.victimBody.isElite))
                    {
                        DeathRewards deathRewards = report.victimBody.gameObject.GetComponent<DeathRewards>();
                        if (deathRewards)
                        {
                            // The pickup comes from the victim's own boss drop table using a
                            // generator seeded from the run and stage. A body without DeathRewards
                            // produces nothing and uses up no drop.
                            rng = new Xoroshiro128Plus(Run.instance.seed ^ (ulong)Run.instance.stageClearCount);
                            UniquePickup pickup = deathRewards.bossDropTable.GeneratePickup(rng);
                            // The drop happens only if the pickup is available in this run. When
                            // expansions are waived, a none pickup is also rejected, and the
                            // counter is left untouched.
                            if (Run.instance.IsPickupAvailable(pickup.pickupIndex) && (!ExpansionWaiver.expansionsWaived || pickup.pickupIndex != PickupIndex.none))
                            {
                                Vector3 position = report.victimBody.transform.position;
                                // The droplet is thrown from the victim at speed 15, directed away
                                // from the attacker's core, so it lands beyond the corpse as seen
                                // from the killer.
                                Vector3 direction = (position - attackerBody.corePosition).normalized;
                                PickupDropletController.CreatePickupDroplet(pickup, position, direction * 15f);
                                EffectManager.SpawnEffect(sonorousEffectPrefab, new EffectData
                                {
                                    origin = position,
                                    rotation = Quaternion.identity,
                                    scale = 1f,
                                    color = Color.cyan
                                }, true);
                                sonorousDrops--;
                            }
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Runs around the damage process. The luck adjustment happens before the original so it
        /// can affect rolls made during this hit. Every other branch runs afterwards so it sees
        /// health after the damage.
        /// </summary>
        private void OnTakeDamage(On.RoR2.HealthComponent.orig_TakeDamageProcess orig, HealthComponent self, DamageInfo info)
        {
            if (info.attacker && Configs.EquipmentConfigs.deusEnable.Value)
            {
                CharacterBody attackerBody = info.attacker.GetComponent<CharacterBody>();
                // A hit without the tracked proc flag removes any leftover luck buff. A hit with
                // the flag grants it for 0.1 seconds, which keeps the 9999 luck from OnRecalcStats
                // limited to that proc chain.
                if (attackerBody && attackerBody.HasBuff(Buffs.HiddenDeusLuck) && !info.procChainMask.HasProc((ProcType)26))
                {
                    attackerBody.SetBuffCount(Buffs.HiddenDeusLuck.buffIndex, 0);
                }
                else if (attackerBody && info.procChainMask.HasProc((ProcType)26))
                {
                    attackerBody.AddTimedBuff(Buffs.HiddenDeusLuck, 0.1f);
                }
            }
            orig(self, info);
            if (Configs.UncommonConfigs.stealthEnable.Value)
            {
                // After the hit, a Phasing holder that fell below the health threshold gets cloak,
                // cloak speed and a cooldown. This only happens when it is neither cloaked nor
                // already on cooldown, so repeated hits while low trigger at most once per
                // cooldown.
                if (self.body != null && self.body.inventory != null && self.IsHealthBelowThreshold(Configs.UncommonConfigs.stealthThreshold.Value))
                {
                    PhasingBodyBehavior phasing = self.gameObject.GetComponent<PhasingBodyBehavior>();
                    if (phasing != null && phasing.stack > 0)
                    {
                        // The cooldown is stealthCooldown divided by a stacking divisor built from
                        // the per-stack reduction and the component's stack, so more stacks
                        // shorten it.
                        float cooldown = Configs.UncommonConfigs.stealthCooldown.Value / Utils.ConvertReductionIntoStackingDivision(Configs.UncommonConfigs.stealthCooldownStack.Value, phasing.stack);
                        if (!self.body.hasCloakBuff && !self.body.HasBuff(RoR2Content.Buffs.PhasingCooldown))
                        {
                            self.body.AddTimedBuff(RoR2Content.Buffs.Cloak, phasing.buffDuration);
                            self.body.AddTimedBuff(RoR2Content.Buffs.CloakSpeed, phasing.buffDuration);
                            self.body.AddTimedBuff(RoR2Content.Buffs.PhasingCooldown, cooldown);
                            EffectManager.SpawnEffect(phasing.effectPrefab, new EffectData
                            {
                                origin = self.transform.position,
                                rotation = Quaternion.identity
                            }, true);
                        }
                    }
                }
            }
            if (Configs.HallowedConfigs.infernalEnable.Value)
            {
                int infernalCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(DLC4Content.Items.CausticPheromones.itemIndex)
                {
                    requiresAlive = false,
                    requiresConnected = true,
                    onlyPlayerControlledCharacters = true,
                    requiredTeam = TeamIndex.Player
                });
                // The extra hit is dealt only to victims under the malignant attraction buff, and
                // only when the incoming hit does not already carry the infernal proc.
                if (infernalCount > 0 && self.body && self.body.HasBuff(DLC4Content.Buffs.MalignantAttractionActive) && !ProcTypeAPI.HasModdedProc(info.procChainMask, ProcTypes.infernalMarkProc))
                {
                    // The proc is added to the incoming mask before it is copied into the mark
                    // hit. The nested TakeDamage call below therefore carries the flag, fails the
                    // check above, and cannot trigger another mark.
                    ProcTypeAPI.AddModdedProc(ref info.procChainMask, ProcTypes.infernalMarkProc);
                    // The mark hit is the incoming damage times a stacked factor from
                    // infernalDamage and infernalDamageStack. It has proc coefficient 0,
                    // never crits, and bypasses armor.
                    DamageInfo markDamage = new DamageInfo
                    {
                        damage = info.damage * Utils.GetStackedStats(Configs.HallowedConfigs.infernalDamage.Value, Configs.HallowedConfigs.infernalDamageStack.Value, infernalCount),
                        attacker = info.attacker != null ? info.attacker : null,
                        procChainMask = info.procChainMask,
                        procCoefficient = 0f,
                        crit = false,
                        damageColorIndex = DamageColorIndex.DeathMark,
                        damageType = new DamageTypeCombo(DamageType.BypassArmor, (DamageTypeExtended)262144, info.damageType.damageSource),
                        inflictor = info.inflictor != null ? info.inflictor : null,
                        position = info.position
                    };
                    self.TakeDamage(markDamage);
                }
            }
            if (Configs.LegendaryConfigs.maskEnable.Value)
            {
                if (self.body != null && self.body.inventory != null && info.attacker != null)
                {
                    CharacterBody attackerBody = info.attacker.GetComponent<CharacterBody>();
                    NewMaskBehaviour maskBehaviour = self.gameObject.GetComponent<NewMaskBehaviour>();
                    // A mask holder hit by a body spawns a ghost copy of the attacker. The
                    // cooldown buff is put on the attacker, not the holder, so each attacker can
                    // be copied at most once every 5 seconds, whichever holder it hits.
                    if (maskBehaviour != null && maskBehaviour.stack > 0 && attackerBody != null && !attackerBody.HasBuff(Buffs.MaskCooldown))
                    {
                        maskBehaviour.SpawnGhost(attackerBody);
                        attackerBody.AddTimedBuff(Buffs.MaskCooldown, 5f);
                    }
                }
            }
            if (self.body && Configs.CommonConfigs.penniesEnable.Value && self.body.inventory)
            {
                int penniesCount = self.body.inventory.GetItemCountEffective(DLC1Content.Items.GoldOnHurt);
                // Only the victim's own pennies count. The cooldown buff is applied first, so a
                // nested hit during this handler cannot trigger a second payout.
                if (!self.body.HasBuff(Buffs.PenniesCooldown) && penniesCount > 0)
                {
                    float cooldown = Configs.CommonConfigs.penniesCooldown.Value / Utils.ConvertReductionIntoStackingDivision(Configs.CommonConfigs.penniesCooldownStack.Value, penniesCount);
                    self.body.AddTimedBuff(Buffs.PenniesCooldown, cooldown);
                    // Barrier is a stacked fraction of full combined health. AddBarrier goes
                    // through OnAddBarrier, so this barrier can also build nucleus progress.
                    float barrier = Utils.GetStackedStats(Configs.CommonConfigs.penniesBarrierPercent.Value, Configs.CommonConfigs.penniesBarrierPercentStack.Value, penniesCount) * self.fullCombinedHealth;
                    self.AddBarrier(barrier);
                    // Gold scales with the run's difficulty coefficient, and the cast to uint
                    // drops the fraction. For example, 3 × 2.5 = 7.5 pays out 7.
                    uint gold = (uint)(Utils.GetStackedStatsInt(Configs.CommonConfigs.penniesGold.Value, Configs.CommonConfigs.penniesGoldStack.Value, penniesCount) * Run.instance.difficultyCoefficient);
                    self.body.master.GiveMoney(gold, false);
                    EffectManager.SimpleImpactEffect(HealthComponent.AssetReferences.gainCoinsImpactEffectPrefab, info.position, Vector3.up, true);
                }
            }
        }
        /// <summary>
        /// Triples every heal, including regen ticks, while the woodsprite buff is active. The
        /// tripled amount is what the original heal and any later handlers receive.
        /// </summary>
        private float OnHeal(On.RoR2.HealthComponent.orig_Heal orig, HealthComponent self, float amount, ProcChainMask procChainMask, bool nonRegen)
        {
            if (self.body && self.body.HasBuff(Buffs.WoodspriteHealBoost))
            {
                amount *= 3f;
            }
            return orig(self, amount, procChainMask, nonRegen);
        }
        /// <summary>
        /// Runs before the original SendHeal and turns healing on an aegis holder into barrier. A
        /// target without a body, inventory or health component passes through unchanged.
        /// </summary>
        private void OnSendHeal(Action<GameObject, float, bool, bool> orig, GameObject target, float amount, bool isCrit, bool healingDisabled)
        {
            CharacterBody targetBody = target.GetComponent<CharacterBody>();
            if (targetBody && targetBody.inventory && targetBody.healthComponent)
            {
                Inventory inventory = targetBody.inventory;
                HealthComponent healthComponent = targetBody.healthComponent;
                int aegisCount = inventory.GetItemCountEffective(RoR2Content.Items.BarrierOnOverHeal);
                if (Configs.LegendaryConfigs.aegisEnable.Value && amount > 0f && aegisCount > 0)
                {
                    // Barrier starts as the heal amount times the stacked aegis fraction. If the
                    // heal began below full health and overshoots it, the overshoot adds half that
                    // fraction again. At 90/100 health, a heal of 30 with a fraction of 0.5 gives
                    // 15 + 20 × 0.25 = 20 barrier.
                    float barrier = amount * Utils.GetStackedStats(Configs.LegendaryConfigs.aegisBarrier.Value, Configs.LegendaryConfigs.aegisBarrierStack.Value, aegisCount);
                    float overheal = healthComponent.health + amount - healthComponent.fullHealth;
                    if (overheal > 0f && healthComponent.health < healthComponent.fullHealth)
                    {
                        barrier += overheal * Utils.GetStackedStats(Configs.LegendaryConfigs.aegisBarrier.Value, Configs.LegendaryConfigs.aegisBarrierStack.Value, aegisCount) * 0.5f;
                    }
                    healthComponent.AddBarrier(barrier);
                }
            }
            orig(target, amount, isCrit, healingDisabled);
        }
        /// <summary>
        /// Boosts barrier gained at full health by 50% for aegis holders. It then converts any
        /// barrier gain into nucleus construct progress. Every AddBarrier call in this class passes
        /// through here, including aegis, pennies, transmitter and the per-tick nucleus and vase
        /// regen.
        /// </summary>
        private void OnAddBarrier(On.RoR2.HealthComponent.orig_AddBarrier orig, HealthComponent self, float amount)
        {
            if (self.body && self.body.inventory)
            {
                Inventory inventory = self.body.inventory;
                // Health is compared before the original adds barrier. Only a body already at full
                // health gets the 1.5 multiplier.
                if (Configs.LegendaryConfigs.aegisEnable.Value && self.health >= self.fullHealth && inventory.GetItemCountEffective(RoR2Content.Items.BarrierOnOverHeal) > 0)
                {
                    amount *= 1.5f;
                }
            }
            orig(self, amount);
            if (self.body && self.body.inventory)
            {
                Inventory inventory = self.body.inventory;
                int nucleusCount = inventory.GetItemCountEffective(DLC1Content.Items.MinorConstructOnKill);
                if (Configs.BossConfigs.nucleusEnable.Value && nucleusCount > 0)
                {
                    // Progress per call is the barrier amount as a share of full combined health,
                    // scaled by 100 / nucleusConstruct and by the stacking divisor. With
                    // nucleusConstruct 100, a divisor of 1 and barrier equal to 25% of full
                    // health, that is 0.25. The leftover stored in the precise buff (stacks / 100)
                    // is then added back.
                    float progress = 1f / (Configs.BossConfigs.nucleusConstruct.Value / Utils.ConvertReductionIntoStackingDivision(Configs.BossConfigs.nucleusConstructStack.Value, inventory.GetItemCountEffective(DLC1Content.Items.MinorConstructOnKill)));
                    progress *= amount / self.fullCombinedHealth;
                    progress *= 100f;
                    progress += self.body.GetBuffCount(Buffs.NucleusConstructBuffPrecise) / 100f;
                    // Each whole unit of progress above 1 becomes one NucleusConstructBuff stack.
                    // The remaining fraction is stored in the precise buff as rounded-up
                    // hundredths and carried into the next call. With a stored 80 and 0.25 new
                    // progress, 1.05 gives one stack and about 5 precise stacks.
                    while (progress > 1f)
                    {
                        self.body.AddBuff(Buffs.NucleusConstructBuff);
                        progress--;
                    }
                    self.body.SetBuffCount(Buffs.NucleusConstructBuffPrecise.buffIndex, Mathf.CeilToInt(progress * 100f));
                    // Every 100 stacks spawn one construct. Any placement failure breaks out of
                    // the loop and leaves the stacks in place, so a later barrier gain retries the
                    // spawn.
                    while (self.body.GetBuffCount(Buffs.NucleusConstructBuff) >= 100)
                    {
                        if (!SceneInfo.instance)
                        {
                            break;
                        }
                        List<Vector3> positions = new List<Vector3>();
                        NodeGraph nodeGraph = SceneInfo.instance.airNodes;
                        if (nodeGraph == null)
                        {
                            Debug.LogWarning("No nodes available!");
                            break;
                        }
                        // The ring of air nodes widens by 10 units per pass, up to five passes,
                        // starting just outside the body's radius. Nodes occupied according to the
                        // director are skipped.
                        float searchScale = 1f;
                        while (positions.Count <= 0)
                        {
                            List<NodeGraph.NodeIndex> nodesInRange = nodeGraph.FindNodesInRange(self.body.corePosition, self.body.radius + 2f, self.body.radius + searchScale * 10f, HullMask.Human);
                            foreach (NodeGraph.NodeIndex nodeIndex in nodesInRange)
                            {
                                if (nodeGraph.GetNodePosition(nodeIndex, out Vector3 nodePosition) && !DirectorCore.instance.CheckNodeOccupied(nodeGraph, nodeIndex))
                                {
                                    positions.Add(nodePosition);
                                }
                            }
                            searchScale++;
                            if (searchScale > 5f)
                            {
                                break;
                            }
                        }
                        if (positions.Count <= 0)
                        {
                            break;
                        }
                        // Candidate positions are tried in random order. From each, up to 20
                        // random rays search for world geometry, and the first hit moves the spawn
                        // point onto that surface. By then searchScale is one higher than the last
                        // radius pass, so rays reach 15 times that value.
                        Util.ShuffleList<Vector3>(positions);
                        bool found = false;
                        int index = 0;
                        Quaternion rotation = Quaternion.identity;
                        while (!found)
                        {
                            for (int i = 0; i < 20; i++)
                            {
                                if (Physics.Raycast(positions[index], UnityEngine.Random.onUnitSphere, out RaycastHit hit, searchScale * 15f, LayerIndex.world.mask))
                                {
                                    positions[index] = hit.point;
                                    // The construct faces out along the surface normal of the hit
                                    // point.
                                    rotation = Quaternion.LookRotation(hit.normal);
                                    found = true;
                                    break;
                                }
                            }
                            if (found)
                            {
                                break;
                            }
                            index++;
                            if (index >= positions.Count)
                            {
                                break;
                            }
                        }
                        if (!found)
                        {
                            break;
                        }
                        Log.Message(rotation);
                        MasterSummon masterSummon = new MasterSummon();
                        // The summon ignores the team member limit, so constructs can always be
                        // added. The item counts given before spawning use the summoner's current
                        // nucleus count, captured in nucleusCount.
                        masterSummon.masterPrefab = constructMasterPrefab.gameObject;
                        masterSummon.ignoreTeamMemberLimit = true;
                        masterSummon.position = positions[index];
                        masterSummon.rotation = rotation;
                        masterSummon.summonerBodyObject = self.body.gameObject;
                        masterSummon.useAmbientLevel = null;
                        masterSummon.preSpawnSetupCallback = (CharacterMaster master) =>
                        {
                            if (master)
                            {
                                Inventory constructInventory = master.inventory;
                                if (constructInventory)
                                {
                                    int healthBoost = Utils.GetStackedStatsInt(Configs.BossConfigs.nucleusConstructHealth.Value, Configs.BossConfigs.nucleusConstructHealthStack.Value, nucleusCount);
                                    constructInventory.GiveItemPermanent(RoR2Content.Items.BoostHp, healthBoost);
                                    int speedBoost = Utils.GetStackedStatsInt(Configs.BossConfigs.nucleusConstructSpeed.Value, Configs.BossConfigs.nucleusConstructSpeedStack.Value, nucleusCount);
                                    constructInventory.GiveItemPermanent(RoR2Content.Items.BoostAttackSpeed, speedBoost);
                                    // Decay uses the rounded construct duration config, the
                                    // lifetime that the item text gives the constructs.
                                    constructInventory.GiveItemPermanent(RoR2Content.Items.HealthDecay, Mathf.RoundToInt(Configs.BossConfigs.nucleusConstructDuration.Value));
                                }
                            }
                        };
                        masterSummon.Perform();
                        // Exactly 100 stacks are removed per spawn, so any surplus stays for the
                        // next loop pass or a later call.
                        self.body.SetBuffCount(Buffs.NucleusConstructBuff.buffIndex, self.body.GetBuffCount(Buffs.NucleusConstructBuff) - 100);
                    }
                }
                else
                {
                    // Without the item, or with the change disabled, leftover construct stacks are
                    // wiped on every barrier gain.
                    self.body.SetBuffCount(Buffs.NucleusConstructBuff.buffIndex, 0);
                }
            }
        }
        /// <summary>
        /// IL patch on the damage process that multiplies the local damage value by item-based
        /// factors. It only applies when both instruction patterns are found, and a failed match is
        /// logged instead of thrown.
        /// </summary>
        public void IL_DamageBonusProcess(ILContext il)
        {
            ILCursor cursor = new ILCursor(il);
            int damageLoc = -1;
            // Anchors on the friendly-fire scaling multiply to learn which local holds damage at
            // that point. Every insertion below reads and writes that same local.
            if (cursor.TryGotoNext(MoveType.AfterLabel,
                x => x.MatchLdfld(typeof(TeamDef), "friendlyFireScaling"),
                x => x.MatchMul(),
                x => x.MatchStloc(out damageLoc)))
            {
                // Then finds the next check on the attacker master's inventory. The new code goes
                // in just before that check.
                if (cursor.TryGotoNext(MoveType.AfterLabel,
                    x => x.MatchCallvirt<CharacterMaster>("get_inventory"),
                    x => x.MatchCall<UnityEngine.Object>("op_Implicit"),
                    x => x.MatchBrfalse(out ILLabel _)))
                {
                    // Moving past the labels retargets jumps to the check onto the inserted code,
                    // so every path that reaches the check also runs the multiplier.
                    cursor.MoveAfterLabels();
                    Instruction next = cursor.Next;
                    cursor.Emit(OpCodes.Ldarg_0);
                    cursor.Emit(OpCodes.Ldarg_1);
                    // The delegate receives the health component and the damage info (arguments 0
                    // and 1) and returns one factor. Each branch below multiplies into it. A 1.5
                    // crowbar bonus and a 1.2 elite bonus give 1.8.
                    cursor.EmitDelegate<Func<HealthComponent, DamageInfo, float>>((HealthComponent self, DamageInfo info) =>
                    {
                        float damageMult = 1f;
                        if (info.attacker != null)
                        {
                            CharacterBody attackerBody = info.attacker.GetComponent<CharacterBody>();
                            if (attackerBody != null && attackerBody.inventory != null && self.body != null)
                            {
                                if (Configs.UncommonConfigs.stealthEnable.Value)
                                {
                                    int stealthCount = attackerBody.inventory.GetItemCountEffective(RoR2Content.Items.Phasing);
                                    if (stealthCount > 0 && (attackerBody.hasCloakBuff || attackerBody.HasBuff(Buffs.StealthDamageBuff)))
                                    {
                                        // Applies while the attacker is cloaked or has the stealth
                                        // damage buff, adding stealthDamage per Phasing stack.
                                        damageMult *= 1f + Configs.UncommonConfigs.stealthDamage.Value * stealthCount;
                                        info.damageColorIndex = (DamageColorIndex)10;
                                    }
                                }
                                // The modded proc is added whether or not the roll succeeds. Hits
                                // later in the same proc chain then never roll the scope bonus
                                // again.
                                if (Configs.LegendaryConfigs.scopeEnable.Value && info.crit && !ProcTypeAPI.HasModdedProc(info.procChainMask, ProcTypes.scopeCritProc))
                                {
                                    int scopeCount = attackerBody.inventory.GetItemCountEffective(DLC1Content.Items.CritDamage);
                                    if (scopeCount > 0 && Util.CheckRoll(Configs.LegendaryConfigs.scopeChance.Value, attackerBody.master))
                                    {
                                        // The stacked multiplier uses scopeMult as its base and
                                        // scopeMult × scopeMultStack as its per-stack value. The
                                        // effect's scale is the hit's damage relative to the
                                        // attacker's base damage, but never below 7.5.
                                        damageMult *= Utils.GetStackedStats(Configs.LegendaryConfigs.scopeMult.Value, Configs.LegendaryConfigs.scopeMult.Value * Configs.LegendaryConfigs.scopeMultStack.Value, scopeCount);
                                        info.damageColorIndex = (DamageColorIndex)8;
                                        EffectData effectData = new EffectData
                                        {
                                            origin = self.transform.position,
                                            scale = Mathf.Max(info.damage / attackerBody.damage, 7.5f)
                                        };
                                        EffectManager.SpawnEffect(scopeCritEffect, effectData, true);
                                    }
                                    ProcTypeAPI.AddModdedProc(ref info.procChainMask, ProcTypes.scopeCritProc);
                                }
                                // The crowbar cooldown buff is placed on the victim. Each target
                                // takes the bonus once per cooldown, no matter how many attackers
                                // hold crowbars.
                                if (Configs.CommonConfigs.crowbarEnable.Value && !self.body.HasBuff(Buffs.CrowbarCooldown))
                                {
                                    int crowbarCount = attackerBody.inventory.GetItemCountEffective(RoR2Content.Items.Crowbar);
                                    if (crowbarCount > 0)
                                    {
                                        damageMult *= 1f + Utils.GetStackedStats(Configs.CommonConfigs.crowbarDamage.Value, Configs.CommonConfigs.crowbarDamageStack.Value, crowbarCount);
                                        info.damageColorIndex = (DamageColorIndex)13;
                                        EffectManager.SimpleImpactEffect(HealthComponent.AssetReferences.crowbarImpactEffectPrefab, info.position, info.force, true);
                                        // The cooldown is crowbarCooldown divided by a stacking
                                        // divisor, so extra crowbars shorten the window between
                                        // bonus hits on the same target.
                                        float cooldown = Configs.CommonConfigs.crowbarCooldown.Value / Utils.ConvertReductionIntoStackingDivision(Configs.CommonConfigs.crowbarCooldownStack.Value, crowbarCount);
                                        self.body.AddTimedBuff(Buffs.CrowbarCooldown, cooldown);
                                    }
                                }
                                // Elite-only bonuses. The AP rounds bonus skips bosses and grows
                                // linearly per stack. The vulture bonus applies only while the
                                // target is above half of its full combined health.
                                if (self.body.isElite)
                                {
                                    if (Configs.CommonConfigs.apRoundsEnable.Value && !self.body.isBoss)
                                    {
                                        int apRoundsCount = attackerBody.inventory.GetItemCountEffective(RoR2Content.Items.BossDamageBonus);
                                        if (apRoundsCount > 0)
                                        {
                                            damageMult *= 1f + Configs.CommonConfigs.apRoundsEliteDamage.Value * apRoundsCount;
                                        }
                                    }
                                    if (Configs.LegendaryConfigs.vultureEnable.Value && self.combinedHealth > self.fullCombinedHealth * 0.5f)
                                    {
                                        int vultureCount = attackerBody.inventory.GetItemCountEffective(RoR2Content.Items.HeadHunter);
                                        if (vultureCount > 0)
                                        {
                                            damageMult *= 1f + Configs.LegendaryConfigs.vultureEliteDamage.Value * vultureCount;
                                        }
                                    }
                                }
                            }
                        }
                        return damageMult;
                    });
                    // Multiplies the damage local by the returned factor and stores it back.
                    cursor.Emit(OpCodes.Ldloc, damageLoc);
                    cursor.Emit(OpCodes.Mul);
                    cursor.Emit(OpCodes.Stloc, damageLoc);
                    // Control then continues at the original inventory check.
                    cursor.Emit(OpCodes.Br, next);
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
        /// <summary>
        /// Adds a flat share to the victim's execute threshold while it is frozen by the avarice
        /// effect. The threshold comes from ExecuteAPI, so it stacks additively with other sources.
        /// </summary>
        private void OnCalcExecute(CharacterBody victimBody, ref float executeFraction)
        {
            if (victimBody.HasBuff(DLC4Content.Buffs.MidasTouchFrozen) && Configs.HallowedConfigs.avariceEnable.Value)
            {
                executeFraction += Configs.HallowedConfigs.avariceExecute.Value;
            }
        }
        /// <summary>
        /// Speeds up skill cooldowns by enlarging the time step passed to the original. Every bonus
        /// is computed from the unmodified step, so bonuses add instead of compounding. With 2 echo
        /// stacks at 0.1 and one chrono stack at 0.25, dt becomes 1.45 × baseDt.
        /// </summary>
        private void OnSkillRecharge(Action<GenericSkill, float, bool> orig, GenericSkill self, float dt, bool continuous)
        {
            float baseDt = dt;
            if (Configs.CommonConfigs.warpedEchoEnable.Value && self && self.characterBody)
            {
                int echoBuffs = self.characterBody.GetBuffCount(DLC2Content.Buffs.DelayedDamageDebuff);
                if (echoBuffs > 0)
                {
                    dt += baseDt * echoBuffs * Configs.CommonConfigs.warpedEchoStats.Value;
                }
            }
            if (Configs.UncommonConfigs.chronoEnable.Value && self && self.characterBody)
            {
                int chronoBuffs = self.characterBody.GetBuffCount(Buffs.ChronoRechargeBuff);
                if (chronoBuffs > 0)
                {
                    dt += baseDt * chronoBuffs * Configs.UncommonConfigs.chronoRecharge.Value;
                }
            }
            if (Configs.UncommonConfigs.harpoonEnable.Value && self && self.characterBody)
            {
                // The harpoon recharge bonus applies only to the body's utility skill. Other slots
                // keep the plain time step.
                if (self.characterBody.skillLocator.utility == self)
                {
                    int harpoonBuffs = self.characterBody.GetBuffCount(DLC1Content.Buffs.KillMoveSpeed);
                    if (harpoonBuffs > 0)
                    {
                        dt += baseDt * harpoonBuffs * Configs.UncommonConfigs.harpoonBonus.Value;
                    }
                }
            }
            orig(self, dt, continuous);
        }
        /// <summary>
        /// Changes barrier decay only when the original rate is positive, so zero or negative rates
        /// from other sources pass through untouched.
        /// </summary>
        public float OnGetBarrierDecayRate(On.RoR2.HealthComponent.orig_GetBarrierDecayRate orig, HealthComponent self)
        {
            float decayRate = orig(self);
            CharacterBody body = self.body;
            if (!body)
            {
                return decayRate;
            }
            if (decayRate > 0f)
            {
                Inventory inventory = body.inventory;
                if (inventory != null)
                {
                    // The raincoat freeze needs the item, the Immune buff and the item's cooldown
                    // buff all at once, and it then stops decay completely.
                    if (inventory.GetItemCountEffective(DLC1Content.Items.ImmuneToDebuff) > 0 && body.HasBuff(RoR2Content.Buffs.Immune) && body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffCooldown) && Configs.LegendaryConfigs.raincoatEnable.Value)
                    {
                        return 0f;
                    }
                    // While sprinting, a buckler holder's decay is multiplied by 1 − bucklerDecay.
                    // At 0.5, barrier decays half as fast.
                    if (inventory.GetItemCountEffective(RoR2Content.Items.SprintArmor) > 0 && body.isSprinting && Configs.UncommonConfigs.bucklerEnable.Value)
                    {
                        decayRate *= 1f - Configs.UncommonConfigs.bucklerDecay.Value;
                    }
                }
                // While the vase, topaz or nucleus shield buff is active, decay stops entirely.
                if (body.HasBuff(Buffs.VaseBarrierBuff) || body.HasBuff(Buffs.TopazBuff) || body.HasBuff(Buffs.NucleusShieldBuff))
                {
                    return 0f;
                }
            }
            return decayRate;
        }
        /// <summary>
        /// Adds barrier every server tick, before the original update, as a per-second fraction of
        /// full combined health times the tick length. Decay is zero under these buffs, so the
        /// barrier only grows. Each addition also feeds nucleus progress through OnAddBarrier.
        /// </summary>
        public void OnGetBarrierRegen(On.RoR2.HealthComponent.orig_ServerFixedUpdate orig, HealthComponent self, float deltaTime)
        {
            CharacterBody body = self.body;
            if (body.HasBuff(Buffs.NucleusShieldBuff))
            {
                self.AddBarrier(Configs.BossConfigs.nucleusBarrier.Value * self.fullCombinedHealth * deltaTime);
            }
            if (body.HasBuff(Buffs.VaseBarrierBuff))
            {
                self.AddBarrier(Configs.EquipmentConfigs.vaseBarrier.Value * self.fullCombinedHealth * deltaTime);
            }
            orig(self, deltaTime);
        }
        /// <summary>
        /// IL patch on hit processing that adds the ignition on-hit counter. The delegate is
        /// inserted just before the attacker's aim origin is read, and a failed match is only
        /// logged.
        /// </summary>
        public void IL_ProcessHit(ILContext il)
        {
            ILCursor cursor = new ILCursor(il);
            if (cursor.TryGotoNext(MoveType.AfterLabel,
                x => x.MatchCallvirt<CharacterBody>("get_aimOrigin"),
                x => x.MatchStloc(out int _)))
            {
                Instruction next = cursor.Next;
                // Arguments 1 and 2 of the patched method are the damage info and the victim
                // object.
                cursor.Emit(OpCodes.Ldarg_1);
                cursor.Emit(OpCodes.Ldarg_2);
                cursor.EmitDelegate<Action<DamageInfo, GameObject>>((DamageInfo damageInfo, GameObject victim) =>
                {
                    if (damageInfo.attacker)
                    {
                        CharacterBody attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                        if (attackerBody && Configs.UncommonConfigs.ignitionEnable.Value && attackerBody.inventory)
                        {
                            int ignitionCount = attackerBody.inventory.GetItemCountEffective(DLC1Content.Items.StrengthenBurn);
                            // Only hits from skills count, and none count while the ignition
                            // cooldown is active.
                            if (ignitionCount > 0 && !attackerBody.HasBuff(Buffs.IgnitionCooldown) && damageInfo.damageType.IsDamageSourceSkillBased)
                            {
                                // Each hit adds a stack capped at ignitionHits and refreshes all
                                // stacks to 3 seconds. The counter only resets after 3 seconds
                                // without a qualifying hit.
                                attackerBody.AddTimedBuff(Buffs.IgnitionHitBuff, 3f, Configs.UncommonConfigs.ignitionHits.Value);
                                attackerBody.SetTimedBuffDurationIfPresent(Buffs.IgnitionHitBuff, 3f, true);
                                // When the count reaches ignitionHits, the victim is set on fire
                                // with ignitionBurnDamage × the attacker's damage as total damage.
                                // The counter is cleared and the cooldown starts.
                                if (attackerBody.GetBuffCount(Buffs.IgnitionHitBuff) >= Configs.UncommonConfigs.ignitionHits.Value)
                                {
                                    InflictDotInfo dotInfo = new InflictDotInfo
                                    {
                                        attackerObject = damageInfo.attacker,
                                        victimObject = victim,
                                        totalDamage = Configs.UncommonConfigs.ignitionBurnDamage.Value * attackerBody.damage,
                                        damageMultiplier = 1f,
                                        dotIndex = DotController.DotIndex.Burn,
                                        maxStacksFromAttacker = uint.MaxValue,
                                        hitHurtBox = damageInfo.inflictedHurtbox
                                    };
                                    // Attackers that carry an oil controller have their burn
                                    // upgrade checked against the inventory of the projectile
                                    // owner's body. All other attackers use their own inventory.
                                    if (damageInfo.attacker.GetComponent<OilController>())
                                    {
                                        ProjectileController projectileController = damageInfo.attacker.GetComponent<ProjectileController>();
                                        CharacterBody ownerBody = projectileController && projectileController.owner ? projectileController.owner.GetComponent<CharacterBody>() : null;
                                        if (projectileController && ownerBody)
                                        {
                                            StrengthenBurnUtils.CheckDotForUpgrade(ownerBody.inventory, ref dotInfo);
                                        }
                                    }
                                    else
                                    {
                                        StrengthenBurnUtils.CheckDotForUpgrade(attackerBody.inventory, ref dotInfo);
                                    }
                                    DotController.InflictDot(ref dotInfo);
                                    attackerBody.ClearTimedBuffs(Buffs.IgnitionHitBuff);
                                    float cooldown = Configs.UncommonConfigs.ignitionCooldownTime.Value / Utils.ConvertReductionIntoStackingDivision(Configs.UncommonConfigs.ignitionCooldownStack.Value, ignitionCount);
                                    attackerBody.AddTimedBuff(Buffs.IgnitionCooldown, cooldown);
                                }
                            }
                        }
                    }
                });
                cursor.Emit(OpCodes.Br, next);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
        /// <summary>
        /// On the server, keeps one replacement behaviour per enabled item in step with its current
        /// count before the original runs. AddItemBehavior adds the component when the count is
        /// positive and removes it at zero, so these behaviours exist only on the server, except
        /// Alien Head's, which listens on the body's authority.
        /// </summary>
        private void AddNewItemBehaviours(On.RoR2.CharacterBody.orig_OnInventoryChanged orig, CharacterBody self)
        {
            if (NetworkServer.active)
            {
                if (Configs.CommonConfigs.elixirEnable.Value)
                {
                    self.AddItemBehavior<NewPowerElixirBehaviour>(self.inventory.GetItemCountEffective(DLC1Content.Items.HealingPotion));
                }
                if (Configs.CommonConfigs.watchEnable.Value)
                {
                    self.AddItemBehavior<NewDelicateWatchBehaviour>(self.inventory.GetItemCountEffective(DLC1Content.Items.FragileDamageBonus));
                }
                if (Configs.UncommonConfigs.transmitterEnable.Value)
                {
                    self.AddItemBehavior<NewTransmitterBehaviour>(self.inventory.GetItemCountEffective(DLC2Content.Items.TeleportOnLowHealth));
                }
                if (Configs.UncommonConfigs.chronoEnable.Value)
                {
                    self.AddItemBehavior<NewChronoBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.SlowOnHit));
                }
                if (Configs.UncommonConfigs.bandolierEnable.Value)
                {
                    self.AddItemBehavior<NewBandolierBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier));
                }
                if (Configs.LegendaryConfigs.icbmEnable.Value)
                {
                    self.AddItemBehavior<NewICBMBehaviour>(self.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile));
                }
                if (Configs.LegendaryConfigs.warbondsEnable.Value)
                {
                    self.AddItemBehavior<NewBarrageOnBossBehaviour>(self.inventory.GetItemCountEffective(DLC2Content.Items.BarrageOnBoss));
                }
                if (Configs.LegendaryConfigs.maskEnable.Value)
                {
                    self.AddItemBehavior<NewMaskBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.GhostOnKill));
                }
                if (Configs.LegendaryConfigs.frostEnable.Value)
                {
                    self.AddItemBehavior<NewFrostRelicBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.Icicle));
                }
                if (Configs.BossConfigs.conductorEnable.Value)
                {
                    self.AddItemBehavior<NewConductorBehaviour>(self.inventory.GetItemCountEffective(DLC3Content.Items.ShockDamageAura));
                }
                if (Configs.BossConfigs.planulaEnable.Value)
                {
                    self.AddItemBehavior<NewPlanulaBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.ParentEgg));
                }
            }
            if (Configs.LegendaryConfigs.alienEnable.Value)
            {
                self.AddItemBehavior<NewAlienHeadBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.AlienHead));
            }
            orig(self);
        }
        /// <summary>
        /// Runs after the health component rebuilds its item counts. It zeroes the elixir and watch
        /// counts while their replacements are enabled, so the health component's own handling of
        /// those items sees no stacks.
        /// </summary>
        public void RemoveItemCounts(Action<HealthComponent> orig, HealthComponent self)
        {
            orig(self);
            if (Configs.CommonConfigs.elixirEnable.Value) self.itemCounts.healingPotion = 0;
            if (Configs.CommonConfigs.watchEnable.Value) self.itemCounts.fragileDamageBonus = 0;
        }
        #region Items
        /// <summary>
        /// Replaces the watch's break rule: the item breaks after the holder spends enough time at
        /// low health instead of on a single hit. Progress is mirrored to the WatchBreakDebuff
        /// count.
        /// </summary>
        public class NewDelicateWatchBehaviour : CharacterBody.ItemBehavior
        {
            public float breakPercent = 0f;
            public void FixedUpdate()
            {
                if (body != null && stack > 0)
                {
                    if(body.healthComponent && body.healthComponent.isHealthLow)
                    {
                        // Progress fills at 100 per watchDuration seconds, so with watchDuration 5
                        // it gains 20 per second and breaks after 5 seconds of continuous low
                        // health.
                        breakPercent += (Time.fixedDeltaTime * 100f) / (Configs.CommonConfigs.watchDuration.Value);
                        if (breakPercent >= 100f)
                        {
                            Inventory.ItemTransformation.TryTransformResult result;
                            var transformation = new Inventory.ItemTransformation
                            {
                                originalItemIndex = DLC1Content.Items.FragileDamageBonus.itemIndex,
                                newItemIndex = DLC1Content.Items.FragileDamageBonusConsumed.itemIndex,
                                maxToTransform = 1,
                                transformationType = ItemTransformationTypeIndex.TriggeredOncePerBody
                            };
                            // Breaking converts one watch into its consumed form and resets
                            // progress to 0. The break effect is attached to the body over the
                            // network.
                            if (transformation.TryTransform(body.inventory, out result))
                            {
                                breakPercent = 0f;
                                EffectData effectData = new EffectData
                                {
                                    origin = body.transform.position
                                };
                                effectData.SetNetworkedObjectReference(body.gameObject);
                                EffectManager.SpawnEffect(HealthComponent.AssetReferences.fragileDamageBonusBreakEffectPrefab, effectData, true);
                            }
                        }
                        body.SetBuffCount(Buffs.WatchBreakDebuff.buffIndex, (int)Math.Floor(breakPercent));
                    }
                    else if (breakPercent > 0)
                    {
                        // Away from low health, progress drains at 10 per second. The buff is
                        // updated after the clamp to zero.
                        breakPercent -= Time.fixedDeltaTime * 10f;
                        breakPercent = Mathf.Max(breakPercent, 0f);
                        body.SetBuffCount(Buffs.WatchBreakDebuff.buffIndex, (int)Math.Floor(breakPercent));
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the elixir trigger. The first low-health moment consumes one elixir, heals by a
        /// fraction of full combined health and starts the regen buff read by OnRecalcStats.
        /// </summary>
        public class NewPowerElixirBehaviour : CharacterBody.ItemBehavior
        {
            public int prevPotionCount;
            public void FixedUpdate()
            {
                if (body != null)
                {
                    // If elixirCombat is set, the trigger also needs the holder to be in combat.
                    // The regen buff check prevents a second elixir from being used while the
                    // first is still active.
                    if (body.healthComponent && (!body.outOfCombat || !Configs.CommonConfigs.elixirCombat.Value) && body.healthComponent.isHealthLow && stack > 0 && !body.HasBuff(Buffs.ElixirRegenBuff))
                    {
                        Inventory.ItemTransformation.TryTransformResult result;
                        var transformation = new Inventory.ItemTransformation
                        {
                            originalItemIndex = DLC1Content.Items.HealingPotion.itemIndex,
                            newItemIndex = DLC1Content.Items.HealingPotionConsumed.itemIndex,
                            maxToTransform = 1,
                            transformationType = ItemTransformationTypeIndex.TriggeredOncePerBody
                        };
                        if (transformation.TryTransform(body.inventory, out result))
                        {
                            body.healthComponent.Heal(body.healthComponent.fullCombinedHealth * Configs.CommonConfigs.elixirHeal.Value, default, true);
                            body.AddTimedBuff(Buffs.ElixirRegenBuff, Configs.CommonConfigs.elixirDuration.Value);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Adds one EmbryoBuff stack every interval until the cap for the current stack count is
        /// reached, then pauses the timer until stacks fall below the cap.
        /// </summary>
        public class NewPlanulaBehaviour : CharacterBody.ItemBehavior
        {
            public float interval = 2f;
            public float stopwatch = 0f;
            public void Start()
            {
                UpdateInterval();
            }
            public void FixedUpdate()
            {
                // The cap is recomputed every tick, so gaining or losing items takes effect at
                // once.
                int max = Utils.GetStackedStatsInt(Configs.BossConfigs.planulaMax.Value, Configs.BossConfigs.planulaMaxStack.Value, stack);
                
                if (body != null && body.GetBuffCount(Buffs.EmbryoBuff) < max && stack > 0)
                {
                    stopwatch += Time.fixedDeltaTime;
                    if (stopwatch >= interval)
                    {
                        body.SetBuffCount(Buffs.EmbryoBuff.buffIndex, body.GetBuffCount(Buffs.EmbryoBuff) + 1);
                        stopwatch = 0f;
                        UpdateInterval();
                    }
                }
            }
            public void UpdateInterval()
            {
                // The interval is planulaInterval divided by a stacking divisor. It is recomputed
                // at start and after each new stack, so a change in item count affects the next
                // wait.
                float intervalScale = 1f / Utils.ConvertReductionIntoStackingDivision(Configs.BossConfigs.planulaIntervalStack.Value, stack);
                interval = Configs.BossConfigs.planulaInterval.Value * intervalScale;
            }
        }
        /// <summary>
        /// Every 0.25 seconds, counts enemies within chronoRadius that carry the 60% slow and
        /// writes the number to ChronoRechargeBuff. OnSkillRecharge turns that count into faster
        /// cooldowns.
        /// </summary>
        public class NewChronoBehaviour : CharacterBody.ItemBehavior
        {
            private float stopwatch;
            private static float interval = 0.25f;
            private SphereSearch sphereSearch;
            private void Start()
            {
                sphereSearch = new SphereSearch();
                stopwatch = 0f;
            }
            public void FixedUpdate()
            {
                stopwatch += Time.fixedDeltaTime;
                if (stopwatch >= interval && stack > 0)
                {
                    stopwatch = 0f;
                    // The pooled list is rented and returned within the same tick. When no search
                    // exists, the count falls to 0.
                    List<HurtBox> hurtBoxes = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                    if (sphereSearch != null)
                    {
                        sphereSearch.radius = Configs.UncommonConfigs.chronoRadius.Value; 
                        sphereSearch.mask = LayerIndex.entityPrecise.mask;
                        sphereSearch.origin = base.transform.position;
			            sphereSearch.RefreshCandidates();
			            TeamMask enemyTeams = TeamMask.GetEnemyTeams(body.teamComponent.teamIndex);
			            // Hurtboxes are reduced to one per entity before team filtering, so each
			            // slowed enemy counts once no matter how many hurtboxes it has.
			            sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
			            sphereSearch.OrderCandidatesByDistance();
			            sphereSearch.FilterCandidatesByHurtBoxTeam(enemyTeams);
			            sphereSearch.GetHurtBoxes(hurtBoxes);
			            sphereSearch.ClearCandidates();
                    }
                    int slowedCount = 0;
                    foreach (HurtBox hurtBox in hurtBoxes)
                    {
                        if (hurtBox.healthComponent && hurtBox.healthComponent.body && hurtBox.healthComponent.body.HasBuff(RoR2Content.Buffs.Slow60))
                        {
                            slowedCount++;
                        }
                    }
                    body.SetBuffCount(Buffs.ChronoRechargeBuff.buffIndex, slowedCount);
                    CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(hurtBoxes);
                }
            }
        }
        /// <summary>
        /// When the holder uses any skill that has a cooldown, every other skill slot is recharged
        /// by part of that skill's final cooldown.
        /// </summary>
        public class NewAlienHeadBehaviour : CharacterBody.ItemBehavior
        {
            private void Start()
            {
                body.onSkillActivatedAuthority += OnActivateSkill;
            }
            private void OnDisable()
            {
                body.onSkillActivatedAuthority -= OnActivateSkill;
            }
            private void OnActivateSkill(GenericSkill genericSkill)
            {
                if (genericSkill != null && genericSkill.baseRechargeInterval > 0)
                {
                    // The refund is the used skill's final recharge interval times the stacked
                    // fraction. An 8-second skill with a fraction of 0.1 gives each other skill
                    // 0.8 seconds.
                    float rechargeAmount = genericSkill.finalRechargeInterval * Utils.GetStackedStats(Configs.LegendaryConfigs.alienRecharge.Value, Configs.LegendaryConfigs.alienRechargeStack.Value, stack);

                    if (body.skillLocator.primary && genericSkill != body.skillLocator.primary) body.skillLocator.primary.RunRecharge(rechargeAmount);
                    if (body.skillLocator.secondary && genericSkill != body.skillLocator.secondary) body.skillLocator.secondary.RunRecharge(rechargeAmount);
                    if (body.skillLocator.utility && genericSkill != body.skillLocator.utility) body.skillLocator.utility.RunRecharge(rechargeAmount);
                    if (body.skillLocator.special && genericSkill != body.skillLocator.special) body.skillLocator.special.RunRecharge(rechargeAmount);
                }
            }
        }
        /// <summary>
        /// Using a non-primary skill with a cooldown can energize the holder and allies nearby.
        /// Longer cooldowns give better odds, and the energized buff stacks feed the stat bonus in
        /// OnRecalcStats.
        /// </summary>
        public class NewConductorBehaviour : CharacterBody.ItemBehavior
        {
            private SphereSearch sphereSearch;
            private void Start()
            {
                body.onSkillActivatedAuthority += OnActivateSkill;
            }
            private void OnDisable()
            {
                body.onSkillActivatedAuthority -= OnActivateSkill;
            }
            private void OnActivateSkill(GenericSkill genericSkill)
            {
                if (genericSkill != null && genericSkill != body.skillLocator.primary && genericSkill.baseRechargeInterval > 0f)
                {
                    // The chance is the base cooldown times conductorChance, divided by the stocks
                    // restored per recharge (at most maxStock). A 6-second skill at 5 gives 30%.
                    // With 2 stocks per recharge it gives 15%, so charges that come back in
                    // batches do not multiply the odds.
                    int stock = Math.Min(genericSkill.maxStock, genericSkill.rechargeStock);
                    float chance = genericSkill.baseRechargeInterval * Configs.BossConfigs.conductorChance.Value;
                    chance /= stock;

                    if (Util.CheckRoll(chance, body.master))
                    {
                        TriggerEnergize();
                    }
                }
            }
            private void TriggerEnergize()
            {
                EffectData effectData = new EffectData
                {
                    origin = body.corePosition,
                    start = body.corePosition,
                    scale = body.radius
                };
                EffectManager.SpawnEffect(CharacterBody.CommonAssets.shockDamagePulseEffect, effectData, true);
                List<HurtBox> hurtBoxes = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                sphereSearch = new SphereSearch();
                sphereSearch.radius = 45f;
                sphereSearch.mask = LayerIndex.entityPrecise.mask;
                sphereSearch.origin = base.transform.position;
                sphereSearch.RefreshCandidates();
                // The mask contains only the holder's own team, so the 45-unit pulse energizes
                // allies, the holder included.
                TeamMask allyTeams = new TeamMask();
                allyTeams.AddTeam(body.teamComponent.teamIndex);
                sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                sphereSearch.OrderCandidatesByDistance();
                sphereSearch.FilterCandidatesByHurtBoxTeam(allyTeams);
                sphereSearch.GetHurtBoxes(hurtBoxes);
                sphereSearch.ClearCandidates();
                foreach (HurtBox hurtBox in hurtBoxes)
                {
                    if (hurtBox.healthComponent)
                    {
                        CharacterBody ally = hurtBox.healthComponent.body;
                        if (ally != null)
                        {
                            float duration = Utils.GetStackedStats(Configs.BossConfigs.conductorDuration.Value, Configs.BossConfigs.conductorDurationStack.Value, stack);
                            // Turns on stacking for the shared buff definition, which affects
                            // every body using this buff.
                            DLC3Content.Buffs.ShockDamageEnergized.canStack = true;
                            // An ally at or below the holder's stack count has its energized
                            // stacks replaced by exactly that many, each with a fresh duration. An
                            // ally with more stacks keeps its count, and each of its timers is
                            // only raised to the new duration if that is longer.
                            if (ally.GetBuffCount(DLC3Content.Buffs.ShockDamageEnergized) <= stack)
                            {
                                ally.ClearTimedBuffs(DLC3Content.Buffs.ShockDamageEnergized);
                                ally.AddTimedBuff(DLC3Content.Buffs.ShockDamageEnergized, duration, stack);
                            }
                            else
                            {
                                foreach (CharacterBody.TimedBuff timedBuff in ally.timedBuffs)
                                {
                                    if (timedBuff.buffIndex == DLC3Content.Buffs.ShockDamageEnergized.buffIndex)
                                    {
                                        timedBuff.timer = Mathf.Max(duration, timedBuff.timer);
                                    }
                                }
                            }
                        }
                    }
                }
                CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(hurtBoxes);
            }
        }
        /// <summary>
        /// Tracks how long a warbanner has existed. OnDeathProcGlobal evicts the banner with the
        /// largest stopwatch first.
        /// </summary>
        public class WarbannerToken : MonoBehaviour
        {
            public float stopwatch;
            public TeamIndex index;
            public void FixedUpdate()
            {
                stopwatch += Time.deltaTime;
            }
        }
        /// <summary>
        /// Mask holder behaviour. It spawns temporary ghost copies of attackers and tracks the live
        /// ones so every new ghost weakens the older ones.
        /// </summary>
        public class NewMaskBehaviour : CharacterBody.ItemBehavior
        {
            private void Start()
            {
                Stage.onStageStartGlobal += OnMaskStageStart;
            }
            private void OnDestroy()
            {
                Stage.onStageStartGlobal -= OnMaskStageStart;
            }
            /// <summary>
            /// Disabling the behaviour, for example when the item count drops to zero, kills every
            /// ghost still alive.
            /// </summary>
            private void OnDisable()
            {
                foreach (CharacterBody body in ghostBodies)
                {
                    if (body != null && body.healthComponent != null && body.healthComponent.alive)
                    {
                        body.healthComponent.Suicide(null, null);
                    }
                }
                ghostBodies.Clear();
            }
            /// <summary>
            /// Drops dead or destroyed ghosts from the list each tick so later damage passes skip
            /// them.
            /// </summary>
            private void FixedUpdate()
            {
                List<CharacterBody> dead = new List<CharacterBody>();
                foreach (CharacterBody body in ghostBodies)
                {
                    if (body == null || body.healthComponent == null || !body.healthComponent.alive)
                    {
                        dead.Add(body);
                    }
                }
                foreach (CharacterBody body in dead)
                {
                    ghostBodies.Remove(body);
                }
            }
            /// <summary>
            /// Clears the list when a new stage starts, since ghosts from the previous stage no
            /// longer apply.
            /// </summary>
            private void OnMaskStageStart(Stage stage)
            {
                ghostBodies.Clear();
            }
            private List<CharacterBody> ghostBodies = new List<CharacterBody>();
            /// <summary>
            /// Server only. It clones the attacker as an allied ghost near the holder. Each step
            /// that cannot continue (no prefab, no AI master, no node graph, no free node) returns
            /// without spawning.
            /// </summary>
            public void SpawnGhost(CharacterBody targetBody)
            {
                if (NetworkServer.active && targetBody && body)
                {
                    if (!body)
                    {
                        return;
                    }
                    bool isFlying = targetBody.isFlying;
                    bool isBoss = targetBody.isBoss;
                    GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(targetBody);
                    if (!bodyPrefab)
                    {
                        return;
                    }
                    // Bosses are replaced by a greater wisp, which is always treated as flying.
                    if (isBoss)
                    {
                        bodyPrefab = RoR2Content.BodyPrefabs.GreaterWispBody.gameObject;
                        isFlying = true;
                    }
                    // Uses the first AI master whose body prefab matches. A body with no matching
                    // master cannot be copied.
                    CharacterMaster ghostMasterPrefab = MasterCatalog.allAiMasters.FirstOrDefault<CharacterMaster>((CharacterMaster master) => master.bodyPrefab == bodyPrefab);
                    if (!ghostMasterPrefab)
                    {
                        return;
                    }
                    List<Vector3> spawnPositions = new List<Vector3>();
                    if (!SceneInfo.instance)
                    {
                        return;
                    }
                    // Flying bodies are placed on air nodes and others on ground nodes. The hull
                    // mask matches the attacker's size class so large ghosts only get nodes they
                    // fit on.
                    NodeGraph nodeGraph = isFlying ? SceneInfo.instance.airNodes : SceneInfo.instance.groundNodes;
                    if (nodeGraph == null)
                    {
                        Debug.LogWarning("No nodes available!");
                        return;
                    }
                    HullMask hullMask = HullMask.Human;
                    if (targetBody.hullClassification == HullClassification.Golem)
                    {
                        hullMask = HullMask.Golem;
                    }
                    if (targetBody.hullClassification == HullClassification.BeetleQueen)
                    {
                        hullMask = HullMask.BeetleQueen;
                    }
                    // Candidate nodes lie between 7.5 and 40 units beyond the holder's radius. A
                    // random candidate is chosen by shuffling and taking the first.
                    List<NodeGraph.NodeIndex> nodesInRange = nodeGraph.FindNodesInRange(body.corePosition, body.radius + 7.5f, body.radius + 40f, hullMask);
                    foreach (NodeGraph.NodeIndex nodeIndex in nodesInRange)
                    {
                        Vector3 nodePosition;
                        if (nodeGraph.GetNodePosition(nodeIndex, out nodePosition))
                        {
                            spawnPositions.Add(nodePosition);
                        }
                    }
                    if (spawnPositions.Count > 0)
                    {
                        Util.ShuffleList<Vector3>(spawnPositions);
                        MasterSummon masterSummon = new MasterSummon();
                        masterSummon.masterPrefab = ghostMasterPrefab.gameObject;
                        masterSummon.ignoreTeamMemberLimit = false;
                        masterSummon.position = spawnPositions[0];
                        CharacterDirection characterDirection = targetBody.GetComponent<CharacterDirection>();
                        masterSummon.rotation = (characterDirection != null) ? Quaternion.Euler(0f, characterDirection.yaw, 0f) : targetBody.transform.rotation;
                        masterSummon.summonerBodyObject = (body != null) ? body.gameObject : null;
                        // The ghost copies the attacker's inventory and then receives the Ghost
                        // item, extra damage items, and decay stacks equal to the rounded
                        // maskDuration. It therefore starts with the attacker's items and still
                        // dies over time.
                        masterSummon.inventoryToCopy = targetBody.inventory;
                        masterSummon.useAmbientLevel = null;
                        masterSummon.preSpawnSetupCallback = (CharacterMaster master) =>
                        {
                            if (master)
                            {
                                Inventory inventory = master.inventory;
                                if (inventory)
                                {
                                    inventory.GiveItemPermanent(RoR2Content.Items.Ghost, 1);
                                    int damageBoost = Utils.GetStackedStatsInt(Configs.LegendaryConfigs.maskDamage.Value, Configs.LegendaryConfigs.maskDamageStack.Value, stack);
                                    inventory.GiveItemPermanent(RoR2Content.Items.BoostDamage, damageBoost);
                                    inventory.GiveItemPermanent(RoR2Content.Items.HealthDecay, Mathf.RoundToInt(Configs.LegendaryConfigs.maskDuration.Value));
                                }
                            }
                        };
                        CharacterMaster newGhostMaster = masterSummon.Perform();
                        if (!newGhostMaster)
                        {
                            return;
                        }
                        CharacterBody newGhostBody = newGhostMaster.GetBody();
                        if (newGhostBody)
                        {
                            // Every state machine starts directly in its main state, so the ghost
                            // acts as soon as it spawns.
                            foreach (EntityStateMachine entityStateMachine in newGhostBody.GetComponents<EntityStateMachine>())
                            {
                                entityStateMachine.initialStateType = entityStateMachine.mainStateType;
                            }
                            // Each older live ghost takes damage equal to a fraction of its full
                            // combined health: maskReduction / maskDuration, divided by the
                            // stacking divisor. With 5 and 20 and a divisor of 1, each older ghost
                            // loses 25%.
                            float reduction = (Configs.LegendaryConfigs.maskReduction.Value / Configs.LegendaryConfigs.maskDuration.Value) / Utils.ConvertReductionIntoStackingDivision(Configs.LegendaryConfigs.maskReductionStack.Value, stack);
                            foreach (CharacterBody ghostBody in ghostBodies)
                            {
                                if (ghostBody != null && ghostBody.healthComponent != null && ghostBody.healthComponent.alive)
                                {
                                    DamageInfo damageInfo = new DamageInfo
                                    {
                                        attacker = this.gameObject,
                                        crit = false,
                                        damage = ghostBody.healthComponent.fullCombinedHealth * reduction,
                                        damageColorIndex = DamageColorIndex.DeathMark,
                                        position = ghostBody.transform.position,
                                        damageType = new DamageTypeCombo((DamageType)66, (DamageTypeExtended)262144, default),
                                        procCoefficient = 0f
                                    };
                                    ghostBody.healthComponent.TakeDamage(damageInfo);
                                }
                            }
                            // The new ghost is added to the list after the damage pass, so it
                            // never damages itself.
                            ghostBodies.Add(newGhostBody);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Same refill rule as NewBandolierBehaviour: an empty stocked skill with a cooldown spends
        /// one SpareAmmunition stack to refill fully.
        /// </summary>
        public class NewBrainstalksBehaviour : CharacterBody.ItemBehavior
        {
            private void Start()
            {
                base.body.onSkillActivatedAuthority += this.OnActivateSkill;
            }
            private void OnDisable()
            {
                base.body.onSkillActivatedAuthority -= this.OnActivateSkill;
            }
            private void OnActivateSkill(GenericSkill genericSkill)
            {
                if (genericSkill != null && base.body.HasBuff(Buffs.SpareAmmunition.buffIndex) && genericSkill.baseRechargeInterval > 0f && genericSkill.skillDef.stockToConsume > 0 && genericSkill.stock <= 0)
                {
                    for (int i = 0; i < genericSkill.maxStock; i++)
                    {
                        genericSkill.ApplyAmmoPack();
                    }
                    base.body.SetBuffCount(Buffs.SpareAmmunition.buffIndex, base.body.GetBuffCount(Buffs.SpareAmmunition.buffIndex) - 1);
                }
            }
        }
        /// <summary>
        /// When the holder activates a stocked skill with a cooldown and has no stock left, one
        /// SpareAmmunition stack is spent to refill that skill.
        /// </summary>
        public class NewBandolierBehaviour : CharacterBody.ItemBehavior
        {
            private void Start()
            {
                base.body.onSkillActivatedAuthority += this.OnActivateSkill;
            }
            private void OnDisable()
            {
                base.body.onSkillActivatedAuthority -= this.OnActivateSkill;
            }
            private void OnActivateSkill(GenericSkill genericSkill)
            {
                if (genericSkill != null && base.body.HasBuff(Buffs.SpareAmmunition.buffIndex) && genericSkill.baseRechargeInterval > 0f && genericSkill.skillDef.stockToConsume > 0 && genericSkill.stock <= 0)
                {
                    // ApplyAmmoPack is called maxStock times so the skill refills completely. The
                    // lost buff stack also lowers the attack speed bonus in OnRecalcStats.
                    for (int i = 0; i < genericSkill.maxStock; i++)
                    {
                        genericSkill.ApplyAmmoPack();
                    }
                    base.body.SetBuffCount(Buffs.SpareAmmunition.buffIndex, base.body.GetBuffCount(Buffs.SpareAmmunition.buffIndex) - 1);
                }
            }
        }
        /// <summary>
        /// Replaces the transmitter's low-health teleport with a barrier burst and a pulse that
        /// warps nearby enemies. The item is consumed and then restored by a timed cooldown.
        /// </summary>
        public class NewTransmitterBehaviour : CharacterBody.ItemBehavior
        {
            private bool regenerating = false;
            private SphereSearch sphereSearch;
            private void Start()
            {
                sphereSearch = new SphereSearch();
            }
            /// <summary>
            /// Returns whether it triggered, which is whenever the behaviour still has stacks.
            /// </summary>
            public bool TryProc()
            {
                if (stack > 0)
                {
                    HandleActivateTransmitter();
                    return true;
                }
                else
                {
                    return false;
                }
            }
            public void HandleActivateTransmitter()
            {
                if (stack > 0)
                {
                    Inventory.ItemTransformation.TryTransformResult result;
                    var transformation = new Inventory.ItemTransformation
                    {
                        originalItemIndex = DLC2Content.Items.TeleportOnLowHealth.itemIndex,
                        newItemIndex = DLC2Content.Items.TeleportOnLowHealthConsumed.itemIndex,
                        minToTransform = 1,
                        maxToTransform = 1,
                        transformationType = ItemTransformationTypeIndex.TriggeredOncePerRun
                    };
                    // Converts one item into its consumed form. The cooldown coroutine starts only
                    // when no cooldown is already running, and that coroutine restores every
                    // consumed copy when it ends.
                    transformation.TryTransform(body.inventory, out result);
                    if (!body.HasBuff(Buffs.TransmitterCooldown))
                    {
                        body.StartCoroutine(StartCooldown());
                    }

                    body.healthComponent.AddBarrier(body.maxHealth * Configs.UncommonConfigs.transmitterBarrier.Value);

                    // Barrier scales with max health, and 0.2 seconds of invincibility cover the
                    // moment of activation.
                    body.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, 0.2f);
                    Util.PlaySound("Play_item_proc_teleportOnLowHealth", base.gameObject);
                    if (Main.transmitterPrefab != null)
                    {
                        EffectManager.SpawnEffect(Main.transmitterPrefab, new EffectData
                        {
                            origin = body.transform.position,
                            scale = body.radius,
                        }, true);
                    }

                    //Teleport Pulse logic
                    List<HurtBox> hurtBoxes = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                    if (sphereSearch != null)
                    {
                        sphereSearch.radius = Configs.UncommonConfigs.transmitterPulseRadius.Value;
                        sphereSearch.mask = LayerIndex.entityPrecise.mask;
                        sphereSearch.origin = base.transform.position;
                        sphereSearch.RefreshCandidates();
                        TeamMask enemyTeams = TeamMask.GetEnemyTeams(body.teamComponent.teamIndex);
                        sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                        sphereSearch.OrderCandidatesByDistance();
                        sphereSearch.FilterCandidatesByHurtBoxTeam(enemyTeams);
                        sphereSearch.GetHurtBoxes(hurtBoxes);
                        sphereSearch.ClearCandidates();
                    }
                    // Enemies inside the pulse radius are warped away on the server. Each affected
                    // enemy also adds pulse barrier to the holder, so the pulse gives more barrier
                    // the more enemies it catches.
                    foreach (var hurtBox in hurtBoxes)
                    {
                        if (hurtBox.healthComponent)
                        {
                            if (NetworkServer.active)
                            {
                                hurtBox.healthComponent.DoWarp(base.gameObject, body);
                            }
                            body.healthComponent.AddBarrier(body.maxHealth * Configs.UncommonConfigs.transmitterPulseBarrier.Value);
                        }
                    }
                    CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(hurtBoxes);
                }
            }
            /// <summary>
            /// Coroutine on the body. The cooldown buff lasts transmitterCooldown seconds, then
            /// every consumed transmitter is converted back, since maxToTransform is unlimited.
            /// </summary>
            public IEnumerator StartCooldown()
            {
                body.AddBuff(Buffs.TransmitterCooldown);
                yield return new WaitForSeconds(Configs.UncommonConfigs.transmitterCooldown.Value);
                body.RemoveBuff(Buffs.TransmitterCooldown);
                Inventory.ItemTransformation transformation = new Inventory.ItemTransformation
                {
                    originalItemIndex = DLC2Content.Items.TeleportOnLowHealthConsumed.itemIndex,
                    newItemIndex = DLC2Content.Items.TeleportOnLowHealth.itemIndex,
                    maxToTransform = int.MaxValue,
                    transformationType = ItemTransformationTypeIndex.TriggeredOncePerRun
                };
                transformation.TryTransform(body.inventory, out Inventory.ItemTransformation.TryTransformResult recharged);
            }

        }
        /// <summary>
        /// Replaces war bonds. Gold spent by the holder buys extra boss missile buff stacks. Each
        /// stack fires one delayed missile at the next elite or boss of another team to spawn.
        /// </summary>
        public class NewBarrageOnBossBehaviour : CharacterBody.ItemBehavior
        {
            #region Missile Consts/Statics
            /// <summary>
            /// Gold spent but not yet turned into missiles. It carries over between spending
            /// events.
            /// </summary>
            private float totalMoney;
            /// <summary>
            /// Gold collected since the last Update. Update subtracts it so pickups cannot hide
            /// spending in the same frame.
            /// </summary>
            public float gainedMoney;
            public static float MissileOriginHeight = 80f;
            private static GameObject missilePrefab;
            private static GameObject missileStartPrefab;
            private float timer;
            private static Vector3 heightOffset = new Vector3(0f, BarrageOnBossBehaviour.MissileOriginHeight, 0f);
            private static Vector3 traceDirection = new Vector3(0f, -1f, 0f);
            private static readonly LayerMask missileCollisionMask = LayerIndex.noCollision.mask;
            private static RaycastHit[] hits = new RaycastHit[8];
            /// <summary>
            /// Purchases stop once the buff count reaches this cap.
            /// </summary>
            private int maxBuffCount = 50;
            #endregion
            public uint prevMoney = 0;
            public int missileBarrageCount = 0;
            public float fireDelay = 1f;
            public float cooldownDelay = 0f;
            public float searchRange = 200f;
            private BullseyeSearch bullseyeSearch = new BullseyeSearch();
            #region Init
            /// <summary>
            /// Runs at startup after the item catalog, and again on every Awake. The missile
            /// prefabs are assigned only when their asynchronous loads finish.
            /// </summary>
            [SystemInitializer(new System.Type[]
            {
                typeof(ItemCatalog)
            })]
            private static void Init()
            {
                AsyncOperationHandle<GameObject> asyncOperationHandle = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC2/Items/BarrageOnBoss/BossMissileProjectile.prefab");
                asyncOperationHandle.Completed += delegate (AsyncOperationHandle<GameObject> x)
                {
                    missilePrefab = x.Result;
                };
                asyncOperationHandle = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC2/Items/BarrageOnBoss/BossMissileStart.prefab");
                asyncOperationHandle.Completed += delegate (AsyncOperationHandle<GameObject> x)
                {
                    missileStartPrefab = x.Result;
                };
            }
            private void Awake()
            {
                Init();
            }
            /// <summary>
            /// Each enabled instance hooks the start of every character body in the game and
            /// unhooks on disable. Every holder reacts independently to each spawn.
            /// </summary>
            private void OnEnable()
            {
                On.RoR2.CharacterBody.Start += CheckBarrageEnemy;

                totalMoney = 0f;
                // The search targets every team except neutral and player, sorted by distance
                // within searchRange, with no line-of-sight requirement.
                bullseyeSearch.teamMaskFilter = TeamMask.allButNeutral;
                bullseyeSearch.teamMaskFilter.RemoveTeam(TeamIndex.Player);
                bullseyeSearch.maxDistanceFilter = searchRange;
                bullseyeSearch.sortMode = BullseyeSearch.SortMode.Distance;
                bullseyeSearch.filterByLoS = false;
            }
            private void OnDisable()
            {
                On.RoR2.CharacterBody.Start -= CheckBarrageEnemy;
            }
            /// <summary>
            /// Records the starting money and subscribes to gold pickups, so Update can tell
            /// spending apart from earning.
            /// </summary>
            private void Start()
            {
                CharacterMaster master = body.master;
                prevMoney = master.money;
                master.OnGoldCollected += CollectedMoney;
                goldMaster = master;
            }
            private CharacterMaster goldMaster;
            private void OnDestroy()
            {
                if (goldMaster)
                {
                    goldMaster.OnGoldCollected -= CollectedMoney;
                }
            }
            private void CollectedMoney(float amount)
            {
                gainedMoney += amount;
            }
            private void Update()
            {
                // Money minus this frame's pickups is compared with last frame's money, and any
                // drop counts as spending. With 100 before, 10 collected and 20 spent, the current
                // money is 90. The adjusted value of 80 shows the 20 spent.
                uint currMoney = (uint)(body.master.money - gainedMoney);
                if (currMoney < prevMoney)
                {
                    UpdateExtraMissileMoneyCount(prevMoney - currMoney);
                }
                prevMoney = body.master.money;
                gainedMoney = 0f;
            }
            /// <summary>
            /// The original Start runs first so the new body's team and elite state are set. An
            /// enemy elite or boss consumes one missile stack and schedules a missile at it.
            /// </summary>
            private void CheckBarrageEnemy(On.RoR2.CharacterBody.orig_Start orig, CharacterBody self)
            {
                orig(self);
                if ((self.isElite || self.isBoss) && body.HasBuff(DLC2Content.Buffs.ExtraBossMissile) && (int)self.teamComponent.teamIndex != (int)body.teamComponent.teamIndex)
                {
                    body.SetBuffCount(DLC2Content.Buffs.ExtraBossMissile.buffIndex, body.GetBuffCount(DLC2Content.Buffs.ExtraBossMissile) - 1);
                    StartCoroutine(BarrageEnemy(self));
                }
            }
            #endregion
            #region Methods
            public IEnumerator BarrageEnemy(CharacterBody characterBody)
            {
                yield return new WaitForSeconds(fireDelay);
                FireMissile(characterBody);
            }
            /// <summary>
            /// Each full difficulty-scaled cost adds stack buff stacks and subtracts the cost. With
            /// a scaled cost of 50, 120 gold and 2 stacks, two passes give 4 stacks and leave 20.
            /// The cap is checked before each pass, so a pass can go past 50 by up to stack − 1.
            /// </summary>
            private void UpdateExtraMissileMoneyCount(float amount)
            {
                totalMoney += amount;

                uint missileCost = (uint)Run.instance.GetDifficultyScaledCost(Configs.LegendaryConfigs.warbondsGoldCost.Value);
                while (totalMoney >= missileCost && body.GetBuffCount(DLC2Content.Buffs.ExtraBossMissile) < maxBuffCount)
                {
                    for (int i = 0; i < stack; i++)
                    {   
                        body.AddBuff(DLC2Content.Buffs.ExtraBossMissile.buffIndex);
                    }
                    totalMoney -= missileCost;
                }
            }
            /// <summary>
            /// Casts straight down for up to 350 units and keeps the highest of up to 8 hits. If
            /// nothing is hit, the original point is returned.
            /// </summary>
            private Vector3 MoveTargetToGround(Vector3 target)
            {
                int hitCount = Physics.RaycastNonAlloc(target, traceDirection, hits, 350f, missileCollisionMask, QueryTriggerInteraction.Ignore);
                if (hitCount > 0)
                {
                    Vector3 result = hits[0].point;
                    for (int i = 1; i < hitCount; i++)
                    {
                        if (result.y < hits[i].point.y)
                        {
                            result = hits[i].point;
                        }
                    }
                    return result;
                }
                else return target;
            }
            /// <summary>
            /// If the target is gone by fire time, the missile aims at the holder instead. It drops
            /// straight down from the fixed height offset above the target.
            /// </summary>
            private void FireMissile(CharacterBody characterBody)
            {
                if (!characterBody)
                {
                    characterBody = body;
                }
                int icbmCount = body.inventory ? body.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile) : 0;
                // Damage is the holder's damage times the stacked war bonds factor. Max distance
                // stops the missile 4 units short of the origin height.
                float missileDamage = body.damage * Utils.GetStackedStats(Configs.LegendaryConfigs.warbondsDamage.Value, Configs.LegendaryConfigs.warbondsDamageStack.Value, stack);
                float adjustedDistance = MissileOriginHeight - 4f;
                Component[] components = missilePrefab.GetComponentsInChildren(typeof(Component));
                foreach (var component in components)
                {
                    Log.Message(component);
                }
                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                {
                    crit = body.RollCrit(),
                    owner = base.gameObject,
                    position = characterBody.gameObject.transform.position + heightOffset,
                    projectilePrefab = missilePrefab,
                    rotation = Util.QuaternionSafeLookRotation(Vector3.down),
                    damage = missileDamage,
                    maxDistance = adjustedDistance
                };
                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                // Holding the extra-missile item fires a second missile along the same path at
                // half damage.
                if (icbmCount > 0)
                {
                    fireProjectileInfo.damage *= 0.5f;
                    fireProjectileInfo.position = characterBody.gameObject.transform.position + heightOffset;
                    ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                }
            }
            /// <summary>
            /// Grounds the target point and offsets it by exactly one unit in a random horizontal
            /// direction.
            /// </summary>
            private Vector3 CalculateHitPosition(GameObject target)
            {
                Vector3 position = MoveTargetToGround(target.transform.position);
                Vector2 direction = UnityEngine.Random.insideUnitCircle.normalized;
                return position + new Vector3(direction.x, 0f, direction.y);
            }
            #endregion
        }
        /// <summary>
        /// Fires a missile on a timer while the holder is in combat or in danger.
        /// </summary>
        public class NewICBMBehaviour : CharacterBody.ItemBehavior
        {
            public GameObject projectilePrefab = RoR2.LegacyResourcesAPI.Load<GameObject>("Prefabs/Projectiles/MissileProjectile");

            public float interval;

            public float stopwatch;
            private void Start()
            {
                stopwatch = 0f;
                // The interval is icbmCooldown divided by a stacking divisor. It is recomputed
                // after every shot, so changes in stack count apply from the next cycle.
                interval = Configs.LegendaryConfigs.icbmCooldown.Value / Utils.ConvertReductionIntoStackingDivision(Configs.LegendaryConfigs.icbmCooldownStack.Value, stack);
            }
            private void FixedUpdate()
            {
                if (!body.outOfCombat || !body.outOfDanger)
                {
                    stopwatch += Time.fixedDeltaTime;
                    if (stopwatch >= interval)
                    {
                        stopwatch = 0f;
                        interval = Configs.LegendaryConfigs.icbmCooldown.Value / Utils.ConvertReductionIntoStackingDivision(Configs.LegendaryConfigs.icbmCooldownStack.Value, stack);
                        float damageCoefficient = Utils.GetStackedStats(Configs.LegendaryConfigs.icbmDamage.Value, Configs.LegendaryConfigs.icbmDamageStack.Value, stack);
                        // The crit chance uses the holder's crit stat with its master's luck.
                        // Damage is the holder's damage times the stacked factor.
                        bool isCrit = Util.CheckRoll(body.crit, body.master);

                        MissileUtils.FireMissile(body.corePosition, body, (default), null, body.damage * damageCoefficient, isCrit, projectilePrefab, DamageColorIndex.Item, false);
                    }
                }
            }
        }
        /// <summary>
        /// Replaces the frost relic with an icicle aura that builds icicles while in combat and
        /// scales its radius and damage with icicle count. IcicleBuff counts up to 100 while
        /// icicles exist.
        /// </summary>
        public class NewFrostRelicBehaviour : CharacterBody.ItemBehavior
        {
            public float stopwatch;
            public float interval;

            public float buffCount;

            private IcicleAuraController icicleAura;
            public static GameObject icicleAuraPrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_Icicle.IcicleAura_prefab).WaitForCompletion();
            private GameObject icicleControllerObject;
            private void Start()
            {
                stopwatch = 0f;
                interval = Configs.LegendaryConfigs.frostTimer.Value / Utils.ConvertReductionIntoStackingDivision(Configs.LegendaryConfigs.frostTimerStack.Value, stack);
            }
            private void OnEnable()
            {
                // Each enable creates and spawns a new networked aura owned by the holder. Disable
                // destroys it, so the aura lives exactly as long as the behaviour is enabled.
                icicleControllerObject = UnityEngine.Object.Instantiate<GameObject>(RoR2.Items.IcicleBodyBehavior.icicleAuraPrefab, base.transform.position, UnityEngine.Quaternion.identity);
                icicleAura = icicleControllerObject.GetComponent<IcicleAuraController>();
                icicleAura.Networkowner = base.gameObject;
                icicleAura.baseIcicleAttackInterval = 0.5f;
                // The icicle count is capped at frostDuration + 1, the first kill gives one
                // icicle, and item stacks do not raise the cap.
                icicleAura.baseIcicleMax = Configs.LegendaryConfigs.frostDuration.Value + 1;
                icicleAura.icicleCountOnFirstKill = 1;
                icicleAura.icicleMaxPerStack = 0;
                // The base and per-icicle parts of the tick damage add up to frostDamage / 2 when
                // one icicle is present. At 0.5 seconds between ticks, that comes to frostDamage
                // per second. Each extra icicle adds frostDamageScale / 2 per tick.
                icicleAura.icicleDamageCoefficientPerTick = (Configs.LegendaryConfigs.frostDamage.Value - Configs.LegendaryConfigs.frostDamageScale.Value) / 2f;
                icicleAura.icicleDamageCoefficientPerTickPerIcicle = Configs.LegendaryConfigs.frostDamageScale.Value / 2f;
                NetworkServer.Spawn(icicleControllerObject);
            }
            private void OnDisable()
            {
                if (icicleControllerObject)
                {
                    Destroy(icicleControllerObject);
                    icicleControllerObject = null;
                }
            }
            private void FixedUpdate()
            {
                int icicleCount = 0;
                if (this.icicleAura != null)
                {
                    // The base radius is reduced by the stacked per-icicle radius, so with one
                    // icicle base plus growth equals frostRadius. These values are reapplied every
                    // tick, so config and stack changes take effect at once.
                    this.icicleAura.icicleBaseRadius = Configs.LegendaryConfigs.frostRadius.Value - Utils.GetStackedStats(Configs.LegendaryConfigs.frostRadiusScale.Value, Configs.LegendaryConfigs.frostRadiusScaleStack.Value, stack);
                    this.icicleAura.icicleRadiusPerIcicle = Utils.GetStackedStats(Configs.LegendaryConfigs.frostRadiusScale.Value, Configs.LegendaryConfigs.frostRadiusScaleStack.Value, stack);
                    icicleCount = this.icicleAura.finalIcicleCount;
                }
                if (icicleCount > 0)
                {
                    // The buff fills by 100 over frostDuration seconds while any icicle exists, is
                    // capped at 100, and drops straight to 0 once none remain.
                    buffCount = Mathf.Min(100f, buffCount + (100f * (Time.fixedDeltaTime / Configs.LegendaryConfigs.frostDuration.Value)));
                    if (body) body.SetBuffCount(Buffs.IcicleBuff.buffIndex, (int)Math.Floor(buffCount));
                }
                else if (buffCount > 0 && body)
                {
                    buffCount = 0;
                    body.SetBuffCount(Buffs.IcicleBuff.buffIndex, 0);
                }

                if (this.body != null && !this.body.outOfCombat)
                {
                    this.stopwatch += Time.fixedDeltaTime;
                    // In combat, the first icicle arrives after the stacked frostTimer and later
                    // ones every second. Each is added with lifetime 100. A new icicle needs an
                    // existing one, or combat less than 1 second old.
                    if (this.stopwatch >= this.interval && (icicleCount > 0 || this.body.outOfCombatStopwatch < 1f))
                    {
                        this.stopwatch = 0f;
                        this.interval = 1f;
                        if (this.icicleAura != null)
                        {
                            this.icicleAura.icicleLifetimes.Add(100f);
                        }
                    }
                }
                else
                {
                    // Leaving combat removes every icicle and resets the timer to the full stacked
                    // interval for the next fight.
                    if (this.icicleAura != null)
                    {
                        this.icicleAura.icicleLifetimes.Clear();
                    }
                    this.stopwatch = 0f;
                    this.interval = Configs.LegendaryConfigs.frostTimer.Value / Utils.ConvertReductionIntoStackingDivision(Configs.LegendaryConfigs.frostTimerStack.Value, stack);
                }
            }
        }
        #endregion
    }
}
