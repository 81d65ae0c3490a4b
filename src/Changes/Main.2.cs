/*
 * Rebalances items by attaching custom logic to the game's stat, damage, healing, barrier,
 * skill-recharge and death events, plus per-item behaviours that live on character bodies.
 * Initialize must run first: it creates the custom buffs and then registers every hook. Buff
 * counts are the main state the parts share. A behaviour or hook sets a buff, and the stat,
 * recharge or damage hooks later turn that count into a bonus. Item behaviours are attached on the
 * server whenever an inventory changes, sized by the current item count. The static helpers at the
 * end turn a base config value and a per-stack config value into the stacked numbers used
 * everywhere else.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using R2API;
using RoR2;
using RoR2.Items;
using UnityEngine;
using UnityEngine.Networking;
using RoR2.Orbs;
using System;
using RoR2.Projectile;
using System.Reflection;
using RoR2.Skills;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RoR2.Navigation;
using R2API.Utils;
using Path = System.IO.Path;
using GalvoVel;
using static R2API.RecalculateStatsAPI;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;
using EntityStates;
using BepInEx.Configuration;
using HarmonyLib;
using MonoMod.RuntimeDetour;
using System.Runtime.CompilerServices;
using RoR2BepInExPack;
using System.ComponentModel;
using HG.Reflection;
using System.Linq.Expressions;
using RoR2.Stats;
using HG;
using System.Runtime.InteropServices;
using System.Data;

namespace GalvoVel.Changes
{
    /// <summary>
    /// The hook handlers are instance methods, so the instance that ran Initialize is the one whose
    /// methods stay subscribed. Prefabs, hook lists and counters are static and shared by every
    /// instance.
    /// </summary>
    public class Main
    {
        /// <summary>
        /// Holds the warbanners spawned by elite kills so OnDeathProcGlobal can count them and
        /// destroy the oldest at the cap. Entries whose object is already destroyed compare equal
        /// to null and are skipped when counting.
        /// </summary>
        public static List<Main.WarbannerToken> warbannerInstances = new List<Main.WarbannerToken>();
        /// <summary>
        /// These static assets are loaded synchronously with WaitForCompletion during static
        /// initialization, so the first use of Main blocks until they are ready. This one is a
        /// renamed clone, so changes to it do not touch the shared asset.
        /// </summary>
        public static GameObject seerHitPrefab = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC1_CritGlassesVoid.CritGlassesVoidExecuteEffect_prefab).WaitForCompletion(), "BraleriaLostSeerEffect");
        public static GameObject spiritPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC4_VengefulSpirit.VengefulSpiritFollowerBody_prefab).WaitForCompletion();
        public static GameObject sonorousEffectPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC2_Seeker.MeditateSuccessVFX_prefab).WaitForCompletion();
        public static GameObject gestureFailEffect;
        public static GameObject discChargeEffect;
        public static GameObject scopeCritEffect;
        /// <summary>
        /// Detours created in Initialize are stored here so they stay referenced for as long as the
        /// process runs.
        /// </summary>
        public static List<Hook> hooks = new List<Hook>();
        public static List<ILHook> ILhooks = new List<ILHook>();
        /// <summary>
        /// Counter of pending boss drops for the Sonorous Whisper change. OnDeathProcGlobal drops
        /// an item only while it is above zero and lowers it by one for each drop it makes.
        /// </summary>
        public static int sonorousDrops = 0;
        public static GameObject MeatBuffVFX = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Junk_RegenOnKill.RegenBoostEffect_prefab).WaitForCompletion();
        /// <summary>
        /// Created and initialized in Initialize after all hooks in this class are registered.
        /// </summary>
        public BaseItemChanges baseChanges;
        public static GameObject transmitterPrefab;
        public static GameObject daisyFieldPrefab;
        /// <summary>
        /// Replaced on every Sonorous drop with a generator seeded from the run seed and the number
        /// of stages cleared.
        /// </summary>
        private Xoroshiro128Plus rng;

        /// <summary>
        /// Grants one stack of the custom embryo buff each interval until a stacked cap is reached,
        /// and the interval shortens as more items are held.
        /// </summary>
        public class NewPlanulaBehaviour : CharacterBody.ItemBehavior
        {
            public float interval = 2f;
            public float stopwatch;

            public void Start()
            {
                UpdateInterval();
            }

            public void FixedUpdate()
            {
                // The cap is recomputed every tick, so gaining or losing items moves it at once.
                // Example: planulaMax 3 and planulaMaxStack 2 with 3 items gives 3 - 2 + 6 = 7
                // buffs.
                int maxEmbryoCount = Main.GetStackedStatsInt(GalvoVel.Configs.BossConfigs.planulaMax.Value, GalvoVel.Configs.BossConfigs.planulaMaxStack.Value, this.stack);
                if (body != null && body.GetBuffCount(BuffDefs.EmbryoBuff) < maxEmbryoCount && this.stack > 0)
                {
                    // The stopwatch only advances while the body is under the cap, so time spent
                    // at the cap does not count toward the next stack.
                    stopwatch += Time.fixedDeltaTime;
                    if (stopwatch >= interval)
                    {
                        // Writes the count directly as current plus one, so each completed
                        // interval grants exactly one stack.
                        body.SetBuffCount(BuffDefs.EmbryoBuff.buffIndex, body.GetBuffCount(BuffDefs.EmbryoBuff) + 1);
                        stopwatch = 0f;
                        // Recomputed after each grant so that a changed stack count applies from
                        // the next interval without restarting the behaviour.
                        UpdateInterval();
                    }
                }
            }

            public void UpdateInterval()
            {
                // Example: planulaInterval 10 and planulaIntervalStack 0.5 with 2 items gives a
                // divisor of 2, so one buff every 5 seconds. One item always gives a divisor of 1
                // and the full base interval.
                float intervalStackDivision = Main.ConvertReductionIntoStackingDivision(GalvoVel.Configs.BossConfigs.planulaIntervalStack.Value, this.stack);
                interval = GalvoVel.Configs.BossConfigs.planulaInterval.Value / intervalStackDivision;
            }
        }

        /// <summary>
        /// Every quarter second this counts nearby enemies that carry Slow60 and writes that count
        /// into ChronoRechargeBuff. OnSkillRecharge turns the count into faster cooldowns.
        /// </summary>
        public class NewChronoBehaviour : CharacterBody.ItemBehavior
        {
            /// <summary>
            /// Static, so every holder scans on the same quarter-second period.
            /// </summary>
            private static float interval = 0.25f;

            private float stopwatch;

            private SphereSearch sphereSearch;

            void Start()
            {
                sphereSearch = new SphereSearch();
                stopwatch = 0f;
            }
            public void FixedUpdate()
            {
                this.stopwatch += Time.fixedDeltaTime;
                if(this.stopwatch >= interval && this.stack > 0)
                {
                    this.stopwatch = 0f;

                    // The pooled list has to be returned at the end of the tick. If the search was
                    // not created yet, the list stays empty and the buff is set to zero.
                    List<HurtBox> list = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                    if(this.sphereSearch != null)
                    {
                        this.sphereSearch.radius = GalvoVel.Configs.UncommonConfigs.chronoRadius.Value;
                        this.sphereSearch.mask = LayerIndex.entityPrecise.mask;

                        this.sphereSearch.origin = transform.position;
                        this.sphereSearch.RefreshCandidates();
                        TeamMask teamMask = TeamMask.GetEnemyTeams(this.body.teamComponent.teamIndex);
                        // Distinct-entity filtering keeps one hurtbox per character, so a body
                        // with several hurtboxes is counted only once.
                        this.sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                        this.sphereSearch.OrderCandidatesByDistance();
                        // The team filter uses the enemy teams of the holder, so slowed allies
                        // never add to the count.
                        this.sphereSearch.FilterCandidatesByHurtBoxTeam(teamMask);
                        this.sphereSearch.GetHurtBoxes(list);
                        this.sphereSearch.ClearCandidates();
                    }

                    int count = 0;
                    foreach(HurtBox hurtBox in list)
                    {
                        if (hurtBox.healthComponent && hurtBox.healthComponent.body && hurtBox.healthComponent.body.HasBuff(RoR2Content.Buffs.Slow60))
                        {
                            count++;
                        }
                    }
                    // SetBuffCount overwrites the count instead of adding to it, so the buff
                    // tracks the live number. For example, three slowed enemies in range give
                    // exactly three stacks, and leaving the area drops the count back to zero on
                    // the next scan.
                    this.body.SetBuffCount(BuffDefs.ChronoRechargeBuff.buffIndex, count);

                    CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(list);
                }
            }
        }

        /// <summary>
        /// When a skill with a cooldown is used, this advances the recharge of every other skill
        /// slot by a share of the used skill's final cooldown.
        /// </summary>
        public class NewAlienHeadBehaviour : CharacterBody.ItemBehavior
        {
            void Start()
            {
                // Subscribed in Start and removed in OnDisable, so the handler runs only while the
                // behaviour exists on the body.
                this.body.onSkillActivatedAuthority += this.OnActivateSkill;
            }

            void OnDisable()
            {
                this.body.onSkillActivatedAuthority -= this.OnActivateSkill;
            }

            private void OnActivateSkill(GenericSkill genericSkill)
            {
                // Skills without a base cooldown are ignored, so using them refunds nothing.
                if (genericSkill != null && genericSkill.baseRechargeInterval > 0)
                {
                    // Example: alienRecharge 0.1 and alienRechargeStack 0.05 with 3 items give
                    // 0.2. Using a skill whose final interval is 8 seconds then advances each
                    // other slot by 1.6 seconds.
                    float cooldownScale = Main.GetStackedStats(GalvoVel.Configs.LegendaryConfigs.alienRecharge.Value, GalvoVel.Configs.LegendaryConfigs.alienRechargeStack.Value, this.stack);
                    float rechargeInterval = genericSkill.finalRechargeInterval * cooldownScale;

                    // The used skill is excluded so it does not refund its own cooldown. Empty
                    // slots fail the check and are skipped.
                    if (body.skillLocator.primary && genericSkill != body.skillLocator.primary) body.skillLocator.primary.RunRecharge(rechargeInterval);
                    if (body.skillLocator.secondary && genericSkill != body.skillLocator.secondary) body.skillLocator.secondary.RunRecharge(rechargeInterval);
                    if (body.skillLocator.utility && genericSkill != body.skillLocator.utility) body.skillLocator.utility.RunRecharge(rechargeInterval);
                    if (body.skillLocator.special && genericSkill != body.skillLocator.special) body.skillLocator.special.RunRecharge(rechargeInterval);
                }
            }
        }

        /// <summary>
        /// Using any non-primary skill that has a cooldown may energize the holder and nearby
        /// allies with stacks of ShockDamageEnergized. OnRecalcStats turns those stacks into move
        /// and attack speed.
        /// </summary>
        public class NewConductorBehaviour : CharacterBody.ItemBehavior
        {
            private SphereSearch sphereSearch;

            void Start()
            {
                this.body.onSkillActivatedAuthority += this.OnActivateSkill;
            }

            void OnDisable()
            {
                this.body.onSkillActivatedAuthority -= this.OnActivateSkill;
            }

            private void OnActivateSkill(GenericSkill genericSkill)
            {
                if(genericSkill != null && genericSkill != this.body.skillLocator.primary && genericSkill.baseRechargeInterval > 0f)
                {
                    // The chance is the base cooldown times conductorChance, divided by the
                    // smaller of maxStock and rechargeStock. Longer cooldowns are more likely to
                    // proc, and skills with several charges split the chance. Example: 8 second
                    // base, conductorChance 5, maxStock 2, rechargeStock 1 gives a divisor of 1
                    // and a 40% chance. With rechargeStock 2 the chance is 20%.
                    int skillCount = Math.Min(genericSkill.maxStock, genericSkill.rechargeStock);
                    float skillRatio = genericSkill.baseRechargeInterval * GalvoVel.Configs.BossConfigs.conductorChance.Value;
                    skillRatio /= skillCount;
                    // CheckRoll takes the chance as a percentage and applies the master's luck.
                    if (Util.CheckRoll(skillRatio, body.master))
                    {
                        this.TriggerEnergize();
                    }
                }
            }

            /// <summary>
            /// Plays a pulse effect, then applies the energized buff to every member of the
            /// holder's own team within 45 units, the holder included.
            /// </summary>
            private void TriggerEnergize()
            {
                EffectData effect = new EffectData
                {
                    origin = body.corePosition,
                    start = body.corePosition,
                    scale = body.radius
                };

                EffectManager.SpawnEffect(CharacterBody.CommonAssets.shockDamagePulseEffect, effect, true);
                List<HurtBox> list = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();

                // A new search is built on each trigger, so the field only holds the most recent
                // one.
                this.sphereSearch = new RoR2.SphereSearch();
                this.sphereSearch.radius = 45f;
                this.sphereSearch.mask = LayerIndex.entityPrecise.mask;
                this.sphereSearch.origin = transform.position;
                this.sphereSearch.RefreshCandidates();
                // Starting from an empty mask and adding only the holder's team selects allies.
                // This is the opposite of the enemy-team masks used by the Chrono and Transmitter
                // scans.
                TeamMask teamMask = default(TeamMask);
                teamMask.AddTeam(body.teamComponent.teamIndex);
                this.sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                this.sphereSearch.OrderCandidatesByDistance();
                this.sphereSearch.FilterCandidatesByHurtBoxTeam(teamMask);
                this.sphereSearch.GetHurtBoxes(list);
                this.sphereSearch.ClearCandidates();

                foreach (HurtBox hurtBox in list)
                {
                    if (hurtBox.healthComponent)
                    {
                        CharacterBody charBody = hurtBox.healthComponent.body;
                        if (charBody != null)
                        {
                            // The duration is the same for every target of one trigger.
                            float buffDuration = Main.GetStackedStats(GalvoVel.Configs.BossConfigs.conductorDuration.Value, GalvoVel.Configs.BossConfigs.conductorDurationStack.Value, this.stack);
                            // The flag is set on the shared buff definition, so it affects every
                            // body that carries this buff, not only these targets.
                            DLC3Content.Buffs.ShockDamageEnergized.canStack = true;
                            // A target at or below this holder's stack count has its stacks
                            // replaced by exactly stack stacks at full duration. A target already
                            // above that count keeps its stacks, and only their timers are raised
                            // to at least the new duration. Example with 2 items: an ally at 1
                            // stack is reset to 2, and an ally at 3 stays at 3.
                            if (charBody.GetBuffCount(DLC3Content.Buffs.ShockDamageEnergized) <= this.stack)
                            {
                                charBody.ClearTimedBuffs(DLC3Content.Buffs.ShockDamageEnergized);
                                charBody.AddTimedBuff(DLC3Content.Buffs.ShockDamageEnergized, buffDuration, this.stack);
                            }
                            else
                            {
                                foreach (CharacterBody.TimedBuff timedBuff in charBody.timedBuffs)
                                {
                                    if (timedBuff.buffIndex == DLC3Content.Buffs.ShockDamageEnergized.buffIndex)
                                    {
                                        timedBuff.timer = Mathf.Max(buffDuration, timedBuff.timer);
                                    }
                                }
                            }
                        }
                    }
                }
                CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(list);
            }
        }

        /// <summary>
        /// Marks a warbanner spawned by an elite kill. Its stopwatch is the banner's age and is
        /// used to pick the oldest banner when the cap is reached.
        /// </summary>
        public class WarbannerToken : MonoBehaviour
        {
            public float stopwatch;
            public TeamIndex index;

            public void FixedUpdate()
            {
                // Inside FixedUpdate, Unity returns the fixed step from Time.deltaTime, so this
                // adds up the seconds since the component was added.
                stopwatch += Time.deltaTime;
            }
        }

        /// <summary>
        /// When the holder is hit, this spawns a ghost copy of the attacker near the holder. Each
        /// new ghost hurts the ghosts already alive, and all ghosts die when the behaviour is
        /// removed.
        /// </summary>
        public class NewMaskBehaviour : CharacterBody.ItemBehavior
        {
            private void Start()
            {
                // Stage start empties the list, because ghosts from the previous stage no longer
                // exist.
                Stage.onStageStartGlobal += this.OnMaskStageStart;
            }

            private void OnDisable()
            {
                // Removing the behaviour, for example when the item count drops to zero, kills
                // every ghost still alive before the list is cleared.
                foreach(CharacterBody ghostBody in ghostBodies)
                {
                    if (ghostBody != null && ghostBody.healthComponent != null && ghostBody.healthComponent.alive)
                    {
                        ghostBody.healthComponent.Suicide();
                    }
                }
                ghostBodies.Clear();
            }

            private void FixedUpdate()
            {
                float dt = Time.fixedDeltaTime / GalvoVel.Configs.LegendaryConfigs.maskDuration.Value;

                // Dead or destroyed ghosts are collected first and removed in a second loop,
                // because removing from a list while a foreach runs over it throws.
                List<CharacterBody> clearBodies = new List<CharacterBody>();
                foreach (CharacterBody ghostBody in ghostBodies)
                {
                    if ((ghostBody == null || ghostBody.healthComponent == null || !ghostBody.healthComponent.alive))
                    {
                        clearBodies.Add(ghostBody);
                        continue;
                    }
                }

                foreach (CharacterBody characterBody in clearBodies)
                {
                    ghostBodies.Remove(characterBody);
                }
            }

            private void OnMaskStageStart(Stage stage)
            {
                ghostBodies.Clear();
            }

            private void OnDestroy()
            {
                Stage.onStageStartGlobal -= this.OnMaskStageStart;
            }

            List<CharacterBody> ghostBodies = new List<CharacterBody>();
            /// <summary>
            /// Runs only on the server. Every early return leaves the list unchanged and spawns
            /// nothing.
            /// </summary>
            public void SpawnGhost(CharacterBody targetBody)
            {
                if (!NetworkServer.active || !targetBody || !body || !body)
                {
                    return;
                }

                bool isFlyingBody = targetBody.isFlying;
                bool isBossBody = targetBody.isBoss;
                GameObject bodyPrefab = BodyCatalog.FindBodyPrefab(targetBody);
                if(!bodyPrefab)
                {
                    return;
                }

                // Boss attackers are replaced by a Greater Wisp and forced onto air nodes,
                // whatever hull the boss had.
                if(isBossBody)
                {
                    bodyPrefab = RoR2Content.BodyPrefabs.GreaterWispBody.gameObject;
                    isFlyingBody = true;
                }

                // Takes the first AI master whose body prefab matches. Bodies with no matching
                // master get no ghost.
                CharacterMaster characterMaster = MasterCatalog.allAiMasters.FirstOrDefault((master) => master.bodyPrefab == bodyPrefab);
                if (!characterMaster)
                {
                    return;
                }

                // Find spawn location
                List<Vector3> nodes = new List<Vector3>();
                if (!SceneInfo.instance)
                {
                    return;
                }
                // Flying bodies use the air node graph and all other bodies use the ground graph.
                NodeGraph nodeGraph = isFlyingBody ? SceneInfo.instance.airNodes : SceneInfo.instance.groundNodes;
                if (nodeGraph == null)
                {
                    Debug.LogWarning("No nodes available!");
                    return;
                }

                // The hull mask starts at human size and switches to the matching larger hull, so
                // the chosen node fits the ghost.
                HullMask hullMask = HullMask.Human;
                if (targetBody.hullClassification == HullClassification.BeetleQueen)
                {
                    hullMask = HullMask.BeetleQueen;
                }
                else if (targetBody.hullClassification == HullClassification.Golem)
                {
                    hullMask = HullMask.Golem;
                }

                // Nodes lie in a ring around the holder, from its radius plus 7.5 units to its
                // radius plus 40 units, so a ghost never appears on top of the holder.
                List<NodeGraph.NodeIndex> validNodes = nodeGraph.FindNodesInRange(body.corePosition, body.radius + 7.5f, body.radius + 40f, hullMask);
                foreach(NodeGraph.NodeIndex nodeIndex in validNodes)
                {
                    Vector3 nodePosition;
                    if(nodeGraph.GetNodePosition(nodeIndex, out nodePosition))
                    {
                        nodes.Add(nodePosition);
                    }
                }

                if (nodes.Count <= 0)
                {
                    return;
                }

                // Shuffling first makes index zero a random valid node.
                Util.ShuffleList(nodes);

                // Spawn master
                MasterSummon masterSummon = new MasterSummon();
                masterSummon.masterPrefab = characterMaster.gameObject;
                masterSummon.ignoreTeamMemberLimit = false;
                masterSummon.position = nodes[0];
                CharacterDirection characterDirection = targetBody.GetComponent<CharacterDirection>();
                masterSummon.rotation = characterDirection ? Quaternion.Euler(0f, characterDirection.yaw, 0f) : targetBody.transform.rotation;
                masterSummon.summonerBodyObject = body ? body.gameObject : null;
                // The ghost starts with a copy of the attacker's items, and the callback below
                // adds to that copy.
                masterSummon.inventoryToCopy = targetBody.inventory;
                masterSummon.useAmbientLevel = null;
                
                // Runs before the body spawns. It adds the Ghost item, the stacked BoostDamage
                // count, and a HealthDecay count equal to maskDuration rounded. Example:
                // maskDamage 10 and maskDamageStack 5 with 2 items give 15 BoostDamage.
                masterSummon.preSpawnSetupCallback = (CharacterMaster master) =>
                {
                    if (master)
                    {
                        Inventory inventory = master.inventory;
                        if (inventory)
                        {
                            inventory.GiveItemPermanent(RoR2Content.Items.Ghost, 1);
                            int itemValue = Main.GetStackedStatsInt(GalvoVel.Configs.LegendaryConfigs.maskDamage.Value, GalvoVel.Configs.LegendaryConfigs.maskDamageStack.Value, this.stack);
                            inventory.GiveItemPermanent(RoR2Content.Items.BoostDamage, itemValue);
                            inventory.GiveItemPermanent(RoR2Content.Items.HealthDecay, Mathf.RoundToInt(GalvoVel.Configs.LegendaryConfigs.maskDuration.Value));
                        }
                    }
                };

                CharacterMaster ghostMaster = masterSummon.Perform();
                if (!ghostMaster)
                {
                    return;
                }

                CharacterBody ghostBody = ghostMaster.GetBody();
                if (ghostBody)
                {
                    foreach (EntityStateMachine entityStateMachine in ghostBody.GetComponents<EntityStateMachine>())
                    {
                        entityStateMachine.initialStateType = entityStateMachine.mainStateType;
                    }

                    // The fraction of full combined health taken from each older ghost. Example:
                    // maskReduction 0.5, maskDuration 10 and one item (divisor 1) give 0.05, so
                    // every new ghost removes 5% from each living one. More items raise the
                    // divisor and shrink the hit.
                    float damageSlow = GalvoVel.Configs.LegendaryConfigs.maskReduction.Value / GalvoVel.Configs.LegendaryConfigs.maskDuration.Value / Main.ConvertReductionIntoStackingDivision(GalvoVel.Configs.LegendaryConfigs.maskReductionStack.Value, this.stack);
                    // Runs before the new ghost is added to the list, so the new ghost never takes
                    // this damage.
                    foreach(CharacterBody characterBody in ghostBodies)
                    {
                        if (characterBody != null && characterBody.healthComponent != null && characterBody.healthComponent.alive)
                        {
                            // Bypasses armor and one-shot protection, and a proc coefficient of
                            // zero keeps the damage from triggering on-hit items.
                            DamageInfo fear = new DamageInfo
                            {
                                attacker = base.gameObject,
                                crit = false,
                                damage = characterBody.healthComponent.fullCombinedHealth * damageSlow,
                                damageColorIndex = (DamageColorIndex)14,
                                position = characterBody.transform.position,
                                damageType = new DamageTypeCombo(DamageType.BypassArmor | DamageType.BypassOneShotProtection, (DamageTypeExtended)262144, default(DamageSource)),
                                procCoefficient = 0f
                            };
                            characterBody.healthComponent.TakeDamage(fear);
                        }
                    }
                    ghostBodies.Add(ghostBody);
                }
            }
        }

        /// <summary>
        /// When a skill that consumes stock is used with its stock at zero, this refills the skill
        /// and spends one SpareAmmunition buff.
        /// </summary>
        public class NewBrainstalksBehaviour : CharacterBody.ItemBehavior
        {
            void Start()
            {
                this.body.onSkillActivatedAuthority += this.OnActivateSkill;
            }

            void OnDisable()
            {
                this.body.onSkillActivatedAuthority -= this.OnActivateSkill;
            }

            private void OnActivateSkill(GenericSkill genericSkill)
            {
                // All conditions must hold: the buff is present, the skill has a cooldown, it
                // consumes stock, and its stock is zero after the activation.
                if(genericSkill != null && body.HasBuff(BuffDefs.SpareAmmunition.buffIndex) && genericSkill.baseRechargeInterval > 0 && genericSkill.skillDef.stockToConsume > 0 && genericSkill.stock <= 0)
                {
                    // One ammo pack per point of maxStock, so a skill with three charges receives
                    // three.
                    for (int j = 0; j < genericSkill.maxStock; j++)
                    {
                        genericSkill.ApplyAmmoPack();
                    }
                    // Lowers the buff by one per refill, so each stack pays for exactly one
                    // empty-skill refill.
                    int newStock = body.GetBuffCount(BuffDefs.SpareAmmunition.buffIndex) - 1;
                    body.SetBuffCount(BuffDefs.SpareAmmunition.buffIndex, newStock);
                }
            }
        }

        /// <summary>
        /// Spends one SpareAmmunition stack to refill a skill that was used down to zero stock.
        /// While stacks remain, OnRecalcStats also grants attack speed for each one.
        /// </summary>
        public class NewBandolierBehaviour : CharacterBody.ItemBehavior
        {
            void Start()
            {
                this.body.onSkillActivatedAuthority += this.OnActivateSkill;
            }

            void OnDisable()
            {
                this.body.onSkillActivatedAuthority -= this.OnActivateSkill;
            }

            private void OnActivateSkill(GenericSkill genericSkill)
            {
                if(genericSkill != null && body.HasBuff(BuffDefs.SpareAmmunition.buffIndex) && genericSkill.baseRechargeInterval > 0 && genericSkill.skillDef.stockToConsume > 0 && genericSkill.stock <= 0)
                {
                    for(int j = 0; j < genericSkill.maxStock; j++)
                    {
                        genericSkill.ApplyAmmoPack();
                    }
                    int newStock = body.GetBuffCount(BuffDefs.SpareAmmunition.buffIndex) - 1;
                    body.SetBuffCount(BuffDefs.SpareAmmunition.buffIndex, newStock);
                }
            }
        }

        /// <summary>
        /// Spends one Unstable Transmitter item to give barrier and brief invincibility, then warps
        /// nearby enemies. The spent items are restored after a cooldown.
        /// </summary>
        public class NewTransmitterBehaviour : CharacterBody.ItemBehavior
        {
            private bool regenerating = false;
            private SphereSearch sphereSearch;

            void Start()
            {
                sphereSearch = new SphereSearch();
            }

            /// <summary>
            /// Runs the activation and returns true when the holder has stacks. Otherwise nothing
            /// happens and it returns false.
            /// </summary>
            public bool TryProc()
            {
                if (this.stack > 0)
                {
                    this.HandleActivateTransmitter();
                    return true;
                }
                return false;
            }

            public void HandleActivateTransmitter()
            {
                if (this.stack > 0)
                {
                    // Minimum and maximum of 1, so each activation consumes exactly one item into
                    // its consumed form.
                    Inventory.ItemTransformation itemTransformation = new Inventory.ItemTransformation
                    {
                        originalItemIndex = DLC2Content.Items.TeleportOnLowHealth.itemIndex,
                        newItemIndex = DLC2Content.Items.TeleportOnLowHealthConsumed.itemIndex,
                        minToTransform = 1,
                        maxToTransform = 1,
                        transformationType = ItemTransformationTypeIndex.CountFromDelegate
                    };
                    Inventory.ItemTransformation.TryTransformResult transformResult;
                    itemTransformation.TryTransform(body.inventory, out transformResult);

                    // The cooldown starts only when it is not already running, so repeated procs
                    // do not start extra restore coroutines.
                    if (!body.HasBuff(BuffDefs.TransmitterCooldown))
                    {
                        // Started on the body, so the coroutine belongs to the body's component
                        // and not to this behaviour.
                        body.StartCoroutine(StartCooldown());
                    }

                    // Example: 400 max health with transmitterBarrier 0.25 gives 100 barrier.
                    float addedBarrier = body.maxHealth * GalvoVel.Configs.UncommonConfigs.transmitterBarrier.Value;
                    body.healthComponent.AddBarrier(addedBarrier);
                    // The invincibility lasts 0.2 seconds.
                    body.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, 0.2f);
                    Util.PlaySound("Play_item_proc_teleportOnLowHealth", base.gameObject);

                    if (Main.transmitterPrefab != null)
                    {
                        EffectManager.SpawnEffect(Main.transmitterPrefab, new EffectData
                        {
                            origin = body.transform.position,
                            scale = body.radius
                        }, transmit: true);
                    }

                    List<HurtBox> list = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                    if(this.sphereSearch != null)
                    {
                        this.sphereSearch.radius = GalvoVel.Configs.UncommonConfigs.transmitterPulseRadius.Value;
                        this.sphereSearch.mask = LayerIndex.entityPrecise.mask;

                        this.sphereSearch.origin = transform.position;
                        this.sphereSearch.RefreshCandidates();
                        TeamMask teamMask = TeamMask.GetEnemyTeams(this.body.teamComponent.teamIndex);
                        this.sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                        this.sphereSearch.OrderCandidatesByDistance();
                        this.sphereSearch.FilterCandidatesByHurtBoxTeam(teamMask);
                        this.sphereSearch.GetHurtBoxes(list);
                        this.sphereSearch.ClearCandidates();
                    }
                    // On the server, each enemy in the pulse radius is warped and also gives the
                    // holder more barrier. Example: 400 max health, transmitterPulseBarrier 0.05
                    // and four enemies give 80 extra barrier.
                    foreach (HurtBox hurtBox in list)
                    {
                        if (hurtBox.healthComponent)
                        {
                            if (NetworkServer.active)
                            {
                                hurtBox.healthComponent.DoWarp(base.gameObject, this.body);
                            }

                            float pulseBarrier = this.body.maxHealth * GalvoVel.Configs.UncommonConfigs.transmitterPulseBarrier.Value;
                            this.body.healthComponent.AddBarrier(pulseBarrier);
                        }
                    }
                    CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(list);
                }
            }

            /// <summary>
            /// The buff marks the cooldown. When it ends, every consumed copy is turned back at
            /// once, because maxToTransform is int.MaxValue.
            /// </summary>
            public IEnumerator StartCooldown()
            {
                this.body.AddBuff(BuffDefs.TransmitterCooldown);
                yield return new WaitForSeconds(GalvoVel.Configs.UncommonConfigs.transmitterCooldown.Value);
                this.body.RemoveBuff(BuffDefs.TransmitterCooldown);

                Inventory.ItemTransformation itemTransformation = new Inventory.ItemTransformation
                {
                    originalItemIndex = DLC2Content.Items.TeleportOnLowHealthConsumed.itemIndex,
                    newItemIndex = DLC2Content.Items.TeleportOnLowHealth.itemIndex,
                    maxToTransform = int.MaxValue,
                    transformationType = ItemTransformationTypeIndex.CountFromDelegate
                };
                Inventory.ItemTransformation.TryTransformResult tryTransformResult;
                itemTransformation.TryTransform(body.inventory, out tryTransformResult);
            }
        }

        /// <summary>
        /// Turns gold spent into ExtraBossMissile buffs. Each elite or boss of another team that
        /// spawns while a buff is held costs one buff and receives a missile dropped from above.
        /// </summary>
        public class NewBarrageOnBossBehaviour : CharacterBody.ItemBehavior
        {
            /// <summary>
            /// The master's money as of the last Update.
            /// </summary>
            public uint prevMoney = 0;
            public int missileBarrageCount = 0;
            public float fireDelay = 1f;
            public float cooldownDelay = 0f;
            public float searchRange = 200f;
            private BullseyeSearch bullseyeSearch = new BullseyeSearch();
            /// <summary>
            /// Gold picked up since the last Update. It is removed from the money before comparing,
            /// so pickups are not mistaken for spending.
            /// </summary>
            public float gainedMoney;

            /// <summary>
            /// Spending not yet converted into buffs, carried across purchases.
            /// </summary>
            private float totalMoney = 0f;
            /// <summary>
            /// Buff cap checked before each conversion pass.
            /// </summary>
            private int maxBuffCount = 50;

            public static float MissileOriginHeight = 80f;
            /// <summary>
            /// The height is read from BarrageOnBossBehaviour.MissileOriginHeight, and the offset
            /// points straight up from the target.
            /// </summary>
            private static Vector3 heightOffset = new Vector3(0f, BarrageOnBossBehaviour.MissileOriginHeight, 0f);
            private static Vector3 traceDirection = new Vector3(0f, -1f, 0f);

            private static readonly LayerMask missileCollisionMask = LayerIndex.noCollision.mask;
            /// <summary>
            /// Shared raycast buffer, so at most eight hits are seen per cast.
            /// </summary>
            private static RaycastHit[] hits = new RaycastHit[8];

            private static GameObject missilePrefab;
            private static GameObject missileStartPrefab;

            private float timer;

            private CharacterMaster goldMaster;

            /// <summary>
            /// Loads both prefabs asynchronously, and each field stays null until its load
            /// completes. It runs at catalog initialization and again on every Awake.
            /// </summary>
            [SystemInitializer(new Type[] { typeof(ItemCatalog) })]
            private static void Init()
            {
                AsyncOperationHandle<GameObject> ror2asyncOperationHandle = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC2/Items/BarrageOnBoss/BossMissileProjectile.prefab");
                ror2asyncOperationHandle.Completed += delegate (AsyncOperationHandle<GameObject> x)
                {
                    missilePrefab = x.Result;
                };

                ror2asyncOperationHandle = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC2/Items/BarrageOnBoss/BossMissileStart.prefab");
                ror2asyncOperationHandle.Completed += delegate (AsyncOperationHandle<GameObject> x)
                {
                    missileStartPrefab = x.Result;
                };
            }

            void Awake()
            {
                Init();
            }

            void OnEnable()
            {
                // Each active behaviour adds its own detour on CharacterBody.Start and removes it
                // in OnDisable, so every body that starts anywhere is checked against this holder.
                On.RoR2.CharacterBody.Start += this.CheckBarrageEnemy;

                // Resetting on enable drops any partial spending carried from before.
                this.totalMoney = 0f;

                this.bullseyeSearch.teamMaskFilter = TeamMask.allButNeutral;
                // Targets every team except neutral and player.
                this.bullseyeSearch.teamMaskFilter.RemoveTeam(TeamIndex.Player);
                this.bullseyeSearch.maxDistanceFilter = this.searchRange;
                this.bullseyeSearch.sortMode = BullseyeSearch.SortMode.Distance;
                this.bullseyeSearch.filterByLoS = false;
            }

            void OnDisable()
            {
                On.RoR2.CharacterBody.Start -= this.CheckBarrageEnemy;
            }

            void Start()
            {
                // Records the starting money and subscribes to gold pickups, so the first Update
                // has a baseline.
                CharacterMaster master = this.body.master;
                this.prevMoney = master.money;
                master.OnGoldCollected += this.CollectedMoney;
                this.goldMaster = master;
            }

            private void CollectedMoney(float amount)
            {
                this.gainedMoney += amount;
            }

            private void OnDestroy()
            {
                if (this.goldMaster)
                {
                    this.goldMaster.OnGoldCollected -= this.CollectedMoney;
                }
            }

            void Update()
            {
                // Example: prevMoney 300, 50 picked up this frame, 100 spent. Money is 250, minus
                // 50 gives 200, which is below 300, so 100 is credited. With no spending the value
                // equals prevMoney and nothing is credited.
                uint currentDelta = (uint)((float)body.master.money - this.gainedMoney);

                if (currentDelta < this.prevMoney)
                {
                    UpdateExtraMissileMoneyCount((float)(this.prevMoney - currentDelta));
                }

                // The baseline becomes the real money and the pickup total is cleared, so each
                // frame compares only that frame's changes.
                this.prevMoney = body.master.money;
                this.gainedMoney = 0f;
            }

            private void CheckBarrageEnemy(On.RoR2.CharacterBody.orig_Start orig, CharacterBody self)
            {
                // The original runs first so the new body is fully started before its elite and
                // boss flags are read.
                orig(self);

                // One buff is spent per qualifying enemy. With no buff, the enemy gets no missile.
                if ((self.isElite || self.isBoss) && body.HasBuff(DLC2Content.Buffs.ExtraBossMissile) && self.teamComponent.teamIndex != this.body.teamComponent.teamIndex)
                {
                    this.body.SetBuffCount(DLC2Content.Buffs.ExtraBossMissile.buffIndex, this.body.GetBuffCount(DLC2Content.Buffs.ExtraBossMissile) - 1);
                    StartCoroutine(BarrageEnemy(self));
                }
            }

            /// <summary>
            /// Waits fireDelay seconds after the enemy starts before firing.
            /// </summary>
            public IEnumerator BarrageEnemy(CharacterBody characterBody)
            {
                yield return new WaitForSeconds(this.fireDelay);
                this.FireMissile(characterBody);
            }

            private void UpdateExtraMissileMoneyCount(float amount)
            {
                this.totalMoney += amount;
                // Example: a scaled cost of 25, 100 spent and 2 items give four passes and 8
                // buffs. The cap is checked before each pass, so the last pass can go past 50 by
                // up to stack minus one. Any remainder below the cost stays in totalMoney.
                uint GoldCost = (uint)Run.instance.GetDifficultyScaledCost(GalvoVel.Configs.LegendaryConfigs.warbondsGoldCost.Value);
                while (this.totalMoney >= (float)GoldCost && body.GetBuffCount(DLC2Content.Buffs.ExtraBossMissile) < this.maxBuffCount)
                {
                    for (int i = 0; i < this.stack; i++)
                    {
                        body.AddBuff(DLC2Content.Buffs.ExtraBossMissile.buffIndex);
                    }
                    this.totalMoney -= (float)GoldCost;
                }
            }

            /// <summary>
            /// Casts 350 units straight down and returns the highest hit point. If nothing is hit,
            /// the target is returned unchanged.
            /// </summary>
            private Vector3 MoveTargetToGround(Vector3 target)
            {
                int numberOfHits = Physics.RaycastNonAlloc(target, Vector3.down, hits, 350f, missileCollisionMask, QueryTriggerInteraction.Ignore);
                if (numberOfHits > 0)
                {
                    Vector3 finalPosition = hits[0].point;
                    for (int i = 1; i < numberOfHits; i++)
                    {
                        if (finalPosition.y < hits[i].point.y)
                        {
                            finalPosition = hits[i].point;
                        }
                    }
                    return finalPosition;
                }
                return target;
            }

            private void FireMissile(CharacterBody characterBody)
            {
                // If the target is gone when the delay ends, the missile drops onto the holder.
                if (!characterBody)
                {
                    characterBody = body;
                }

                int extraMissiles = body.inventory ? body.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile) : 0;
                // Example: holder damage 12, warbondsDamage 3 and warbondsDamageStack 1.5 with 2
                // items give 4.5, so the missile deals 54.
                float missileDamage = body.damage * Main.GetStackedStats(GalvoVel.Configs.LegendaryConfigs.warbondsDamage.Value, GalvoVel.Configs.LegendaryConfigs.warbondsDamageStack.Value, this.stack);
                // Travel distance is four units short of the drop height.
                float maxDistance = MissileOriginHeight - 4f;

                // Logs every component of the missile prefab each time a missile fires.
                foreach(Component thing in missilePrefab.GetComponentsInChildren(typeof(Component)))
                {
                    Log.Message(thing);
                }

                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                {
                    crit = body.RollCrit(),
                    owner = base.gameObject,
                    position = characterBody.gameObject.transform.position + heightOffset,
                    projectilePrefab = missilePrefab,
                    rotation = Util.QuaternionSafeLookRotation(Vector3.down),
                    damage = missileDamage,
                    maxDistance = maxDistance
                };
                ProjectileManager.instance.FireProjectile(fireProjectileInfo);

                // Holding any MoreMissile adds one more missile at half damage from the same
                // point. The item count beyond one does not matter.
                if(extraMissiles > 0)
                {
                    fireProjectileInfo.damage *= 0.5f;
                    fireProjectileInfo.position = characterBody.gameObject.transform.position + heightOffset;
                    ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                }
            }

            /// <summary>
            /// Returns the ground point under the target, moved by a random horizontal vector of
            /// length one.
            /// </summary>
            private Vector3 CalculateHitPosition(GameObject target)
            {
                Vector3 vector = this.MoveTargetToGround(target.transform.position);
                Vector2 vector2 = UnityEngine.Random.insideUnitCircle.normalized;
                return vector + new Vector3(vector2.x, 0f, vector2.y);
            }
        }

        /// <summary>
        /// Fires a homing missile every interval while the holder is in combat or in danger.
        /// </summary>
        public class NewICBMBehaviour : CharacterBody.ItemBehavior
        {
            public GameObject projectilePrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/Projectiles/MissileProjectile");
            public float interval;
            public float stopwatch;

            void Start()
            {
                this.stopwatch = 0f;
                // Example: icbmCooldown 10 and icbmCooldownStack 0.5 with 2 items give a divisor
                // of 2 and a 5 second interval.
                this.interval = GalvoVel.Configs.LegendaryConfigs.icbmCooldown.Value / Main.ConvertReductionIntoStackingDivision(GalvoVel.Configs.LegendaryConfigs.icbmCooldownStack.Value, this.stack);
            }

            private void FixedUpdate()
            {
                // When the holder is both out of combat and out of danger, the stopwatch pauses
                // and keeps its value.
                if (!body.outOfCombat || !body.outOfDanger)
                {
                    this.stopwatch += Time.fixedDeltaTime;
                    if (this.stopwatch >= this.interval)
                    {
                        this.stopwatch = 0f;
                        // The interval is recomputed at each shot, so stack changes apply from the
                        // next cycle.
                        this.interval = GalvoVel.Configs.LegendaryConfigs.icbmCooldown.Value / Main.ConvertReductionIntoStackingDivision(GalvoVel.Configs.LegendaryConfigs.icbmCooldownStack.Value, this.stack);
                        float currentDamage = Main.GetStackedStats(GalvoVel.Configs.LegendaryConfigs.icbmDamage.Value, GalvoVel.Configs.LegendaryConfigs.icbmDamageStack.Value, this.stack);
                        // Crit is rolled from the holder's crit chance, with luck applied.
                        bool crit = Util.CheckRoll(body.crit, body.master);
                        MissileUtils.FireMissile(body.corePosition, body, new ProcChainMask(), null, body.damage * currentDamage, crit, this.projectilePrefab, DamageColorIndex.Item, false);
                    }
                }
            }
        }

        /// <summary>
        /// Drives an icicle aura that grows while in combat. It builds an IcicleBuff meter from 0
        /// to 100 while icicles exist, and it empties the aura when combat ends.
        /// </summary>
        public class NewFrostRelicBehaviour : CharacterBody.ItemBehavior
        {
            public static GameObject icicleAuraPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Icicle.IcicleAura_prefab).WaitForCompletion();

            public float stopwatch;
            public float interval;

            public float buffCount;
            private IcicleAuraController icicleAura;
            private GameObject icicleControllerObject;

            void Start()
            {
                stopwatch = 0f;
                interval = GalvoVel.Configs.LegendaryConfigs.frostTimer.Value / Main.ConvertReductionIntoStackingDivision(GalvoVel.Configs.LegendaryConfigs.frostTimerStack.Value, this.stack);
            }

            private void OnEnable()
            {
                // The aura object is spawned on the network with custom settings and destroyed in
                // OnDisable.
                this.icicleControllerObject = UnityEngine.Object.Instantiate<GameObject>(IcicleBodyBehavior.icicleAuraPrefab, base.transform.position, Quaternion.identity);
                this.icicleAura = this.icicleControllerObject.GetComponent<IcicleAuraController>();
                this.icicleAura.Networkowner = base.gameObject;
                this.icicleAura.baseIcicleAttackInterval = 0.5f;
                // The icicle cap is frostDuration plus one, and icicleMaxPerStack 0 means extra
                // items never raise it.
                this.icicleAura.baseIcicleMax = GalvoVel.Configs.LegendaryConfigs.frostDuration.Value + 1;
                this.icicleAura.icicleCountOnFirstKill = 1;
                this.icicleAura.icicleMaxPerStack = 0;
                // Tick damage is split so that n icicles give (frostDamage - scale + scale × n) /
                // 2. Example: frostDamage 3 and scale 1 with 4 icicles give (2 + 4) / 2 = 3.
                this.icicleAura.icicleDamageCoefficientPerTick = (GalvoVel.Configs.LegendaryConfigs.frostDamage.Value - GalvoVel.Configs.LegendaryConfigs.frostDamageScale.Value) / 2f;
                this.icicleAura.icicleDamageCoefficientPerTickPerIcicle = GalvoVel.Configs.LegendaryConfigs.frostDamageScale.Value / 2f;
                NetworkServer.Spawn(this.icicleControllerObject);
            }

            private void OnDisable()
            {
                if (this.icicleControllerObject)
                {
                    GameObject.Destroy(this.icicleControllerObject);
                    this.icicleControllerObject = null;
                }
            }

            private void FixedUpdate()
            {
                int remainingIcicles = 0;
                if (this.icicleAura != null)
                {
                    // Radius follows the same pattern: the base minus one per-icicle amount, plus
                    // that amount times the icicle count. The per-icicle amount grows with item
                    // stacks. Example: frostRadius 6 and a per-icicle value of 2 with 3 icicles
                    // give 4 + 6 = 10.
                    this.icicleAura.icicleBaseRadius = GalvoVel.Configs.LegendaryConfigs.frostRadius.Value - Main.GetStackedStats(GalvoVel.Configs.LegendaryConfigs.frostRadiusScale.Value, GalvoVel.Configs.LegendaryConfigs.frostRadiusScaleStack.Value, this.stack);
                    this.icicleAura.icicleRadiusPerIcicle = Main.GetStackedStats(GalvoVel.Configs.LegendaryConfigs.frostRadiusScale.Value, GalvoVel.Configs.LegendaryConfigs.frostRadiusScaleStack.Value, this.stack);
                    remainingIcicles = this.icicleAura.finalIcicleCount;
                }

                if (remainingIcicles > 0)
                {
                    // The meter climbs to 100 over frostDuration seconds while icicles exist. For
                    // example, frostDuration 5 adds 20 per second. The float is kept between ticks
                    // and floored when written.
                    this.buffCount = Mathf.Min(100f, this.buffCount + 100f * (Time.fixedDeltaTime / GalvoVel.Configs.LegendaryConfigs.frostDuration.Value));
                    if(body) body.SetBuffCount(BuffDefs.IcicleBuff.buffIndex, (int)Math.Floor(this.buffCount));
                }
                else if (this.buffCount > 0f && body)
                {
                    this.buffCount = 0f;
                    body.SetBuffCount(BuffDefs.IcicleBuff.buffIndex, 0);
                }

                if (body != null && !body.outOfCombat)
                {
                    this.stopwatch += Time.fixedDeltaTime;
                    // The first icicle comes after the frost timer of combat. After that the
                    // interval is one second, so another icicle is added each second while icicles
                    // remain or combat began less than a second ago.
                    if (stopwatch >= interval && (remainingIcicles > 0 || body.outOfCombatStopwatch < 1f)) // refresh icicles while they're still out
                    {
                        stopwatch = 0f;
                        interval = 1f;
                        if (this.icicleAura != null)
                        {
                            // Each refresh adds an icicle with a lifetime of 100.
                            this.icicleAura.icicleLifetimes.Add(100f);
                        }
                    }
                }
                else
                {
                    // Leaving combat removes every icicle and restores the first, longer interval.
                    if (this.icicleAura != null)
                    {
                        this.icicleAura.icicleLifetimes.Clear();
                    }
                    stopwatch = 0f;
                    interval = GalvoVel.Configs.LegendaryConfigs.frostTimer.Value / Main.ConvertReductionIntoStackingDivision(GalvoVel.Configs.LegendaryConfigs.frostTimerStack.Value, this.stack);
                }
            }
        }

        /// <summary>
        /// Order matters: buffs first, then hooks, then base changes, then optional changes for
        /// other mods.
        /// </summary>
        public void Initialize()
        {
            // Created before anything else because the hooks and behaviours all read BuffDefs.
            BuffDefs.CreateBuffs();

            // Subscriptions
            R2API.RecalculateStatsAPI.GetStatCoefficients += OnRecalcStats;
            On.RoR2.HealthComponent.TakeDamageProcess += OnTakeDamage;
            GlobalEventManager.onDeathProcServer += OnDeathProcGlobal;
            On.RoR2.CharacterBody.OnInventoryChanged += AddNewItemBehaviours;
            IL.RoR2.HealthComponent.TakeDamageProcess += IL_DamageBonusProcess;
            ExecuteAPI.CalculateAdditiveExecuteThreshold += OnCalcExecute;
            On.RoR2.HealthComponent.Heal += OnHeal;
            // SendHeal is looked up by name with AccessTools and detoured with a MonoMod Hook. The
            // Hook is stored in the static list.
            MethodInfo SendHealMethodInfo = AccessTools.Method(typeof(HealthComponent), "SendHeal");
            hooks.Add(new Hook(SendHealMethodInfo, new Action<Action<GameObject, float, bool, bool>, GameObject, float, bool, bool>(OnSendHeal)));
            IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessHit;
            On.RoR2.HealthComponent.GetBarrierDecayRate += OnGetBarrierDecayRate;
            // The overload is selected by its exact float and bool parameter list.
            MethodInfo RunRechargeMethodInfo = AccessTools.Method(typeof(GenericSkill), "RunRecharge", new Type[] { typeof(float), typeof(bool) });
            hooks.Add(new Hook(RunRechargeMethodInfo, new Action<Action<GenericSkill, float, bool>, GenericSkill, float, bool>(OnSkillRecharge)));

            baseChanges = new BaseItemChanges();
            baseChanges.Initialize();

            // One warning for each missing optional mod. The matching change sets below are
            // initialized only when their mod is present.
            if (!GalvoVel.Configs.HasStarstorm) Log.Warning("Starstorm2 Content Disabled");
            if (!GalvoVel.Configs.HasBubbetsItems) Log.Warning("BubbetsItems Content Disabled");
            if (!GalvoVel.Configs.HasFlatItemBuff) Log.Warning("FlatItemBuff Content Disabled");
            if (!GalvoVel.Configs.HasSeekingTheVoid) Log.Warning("SeekingTheVoid Content Disabled");
            if (!GalvoVel.Configs.HasTooManyItems) Log.Warning("TooManyItems Content Disabled");
            if (!GalvoVel.Configs.HasVanillaVoid) Log.Warning("VanillaVoid Content Disabled");
            if (!GalvoVel.Configs.HasMeltdown) Log.Warning("Meltdown Content Disabled");
            if (!GalvoVel.Configs.HasNautilus) Log.Warning("Nautilus Content Disabled");
            if (!GalvoVel.Configs.HasRigsArsenal) Log.Warning("RigsArsenal Content Disabled");

            if(GalvoVel.Configs.HasStarstorm)
            {

            }
            if (GalvoVel.Configs.HasBubbetsItems)
            {
                BubbetsItemsChanges.Initialize();
            }
            if(GalvoVel.Configs.HasSeekingTheVoid)
            {
                SeekingTheVoidChanges stvChanges = new SeekingTheVoidChanges();
                stvChanges.Initialize();
            }
            if(GalvoVel.Configs.HasTooManyItems)
            {
                TooManyItemsChanges.Initialize();
            }
            if(GalvoVel.Configs.HasVanillaVoid)
            {
                VanillaVoidChanges.Initialize();
            }
            if(GalvoVel.Configs.HasMeltdown)
            {
                MeltdownChanges.Initialize();
            }
            if(GalvoVel.Configs.HasNautilus)
            {
                NautilusChanges.Initialize();
            }
            if(GalvoVel.Configs.HasRigsArsenal)
            {
                RigsArsenalChanges.Initialize();
            }
        }

        /// <summary>
        /// Runs on every stat recalculation. Bodies without an inventory are skipped, and each
        /// block below applies only while its config flag is on.
        /// </summary>
        private void OnRecalcStats(CharacterBody sender, StatHookEventArgs args)
        {
            bool inventoriedCharacter = sender && sender.inventory;
            if (inventoriedCharacter)
            {

                // Bison Steak
                int itemCount = sender.inventory.GetItemCountEffective(RoR2Content.Items.FlatHealth);
                if (itemCount > 0 && GalvoVel.Configs.CommonConfigs.meatEnable.Value)
                {
                    // Per item, the added health is the configured value minus 25. Example:
                    // meatHealth 40 with 2 items adds 30.
                    float adjustedIncrease = itemCount * (GalvoVel.Configs.CommonConfigs.meatHealth.Value - 25f);
                    args.baseHealthAdd += adjustedIncrease;

                    float currentRegen = sender.GetBuffCount(BuffDefs.MeatBuff);
                    // Regen scales with MeatBuff stacks, which are granted outside this method.
                    args.baseRegenAdd += currentRegen * GalvoVel.Configs.CommonConfigs.meatRegen.Value;
                }

                // Titanic Knurl
                itemCount = sender.inventory.GetItemCountEffective(RoR2Content.Items.Knurl);
                if (itemCount > 0 && GalvoVel.Configs.BossConfigs.knurlEnable.Value)
                {
                    // The same amount goes to base and per-level stats, so the bonus keeps growing
                    // with level.
                    float healthMod = itemCount * GalvoVel.Configs.BossConfigs.knurlHP.Value;
                    args.levelHealthAdd += healthMod;
                    args.baseHealthAdd += healthMod;

                    float regenMod = itemCount * GalvoVel.Configs.BossConfigs.knurlRegen.Value;
                    args.levelRegenAdd += regenMod;
                    args.baseRegenAdd += regenMod;
                }

                // “Lantern” Herb
                itemCount = sender.inventory.GetItemCountEffective(DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy);
                int nearbyAllies = sender.GetBuffCount(DLC2Content.Buffs.AttackSpeedPerNearbyAllyOrEnemyBuff);
                if (itemCount > 0 && nearbyAllies > 0 && GalvoVel.Configs.CommonConfigs.lanternEnable.Value)
                {
                    // Regen per nearby-buff stack. Example: lanternRegen 1 and lanternRegenStack
                    // 0.5 with 3 items give 2 per stack, so 2 stacks add 4.
                    float adjustedRegen = nearbyAllies * GetStackedStats(GalvoVel.Configs.CommonConfigs.lanternRegen.Value, GalvoVel.Configs.CommonConfigs.lanternRegenStack.Value, itemCount);
                    args.baseRegenAdd += adjustedRegen;
                }

                // Infusion
                itemCount = (int)sender.inventory.infusionBonus;
                if (itemCount > 0 && GalvoVel.Configs.UncommonConfigs.infusionEnable.Value)
                {
                    // infusionSpeed is a percentage per point of bonus. Example: 200 bonus with
                    // infusionSpeed 0.05 adds 0.1 to the move speed multiplier.
                    float moveSpeedMod = itemCount * (GalvoVel.Configs.UncommonConfigs.infusionSpeed.Value / 100f);
                    args.moveSpeedMultAdd += moveSpeedMod;
                }

                // Warped Echo
                itemCount = sender.GetBuffCount(DLC2Content.Buffs.DelayedDamageDebuff);
                if (itemCount > 0 && GalvoVel.Configs.CommonConfigs.warpedEchoEnable.Value)
                {
                    // Each DelayedDamageDebuff stack adds the same amount to attack and move
                    // speed. OnSkillRecharge applies it to cooldowns as well.
                    args.attackSpeedMultAdd += GalvoVel.Configs.CommonConfigs.warpedEchoStats.Value * (float)itemCount;
                    args.moveSpeedMultAdd += GalvoVel.Configs.CommonConfigs.warpedEchoStats.Value * (float)itemCount;
                }

                // Bandolier
                itemCount = sender.GetBuffCount(BuffDefs.SpareAmmunition);
                if (itemCount > 0 && GalvoVel.Configs.UncommonConfigs.bandolierEnable.Value)
                {
                    args.attackSpeedMultAdd += GalvoVel.Configs.UncommonConfigs.bandolierSpeed.Value * (float)itemCount;
                }

                // Warbanner
                if (sender.HasBuff(RoR2Content.Buffs.Warbanner) && GalvoVel.Configs.CommonConfigs.warbannerEnable.Value)
                {
                    // Counts banners held by connected player characters, alive or dead.
                    int bannerCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs
                    {
                        itemIndex = RoR2Content.Items.WardOnLevel.itemIndex,
                        requiresAlive = false,
                        requiresConnected = true,
                        onlyPlayerControlledCharacters = true,
                        requiredTeam = TeamIndex.Player
                    });

                    // The Min keeps the bonus at or below the one-banner value, so only a negative
                    // stack value changes it as more banners exist. Example: warbannerStats 0.3
                    // and warbannerStatsStack -0.05 with 3 banners give 0.2.
                    float multiplier = Math.Min(Main.GetStackedStats(GalvoVel.Configs.CommonConfigs.warbannerStats.Value, GalvoVel.Configs.CommonConfigs.warbannerStatsStack.Value, bannerCount), GalvoVel.Configs.CommonConfigs.warbannerStats.Value);
                    args.attackSpeedTotalMult += multiplier;
                    args.moveSpeedTotalMult += multiplier;
                    args.damageTotalMult += multiplier;
                }

                // Elusive Antlers
                itemCount = sender.GetBuffCount(DLC2Content.Buffs.ElusiveAntlersBuff);
                if (itemCount > 0 && GalvoVel.Configs.CommonConfigs.antlersEnable.Value)
                {
                    args.moveSpeedMultAdd += GalvoVel.Configs.CommonConfigs.antlersSpeed.Value * (float)itemCount;
                }

                // Hunter's Harpoon
                itemCount = sender.GetBuffCount(DLC1Content.Buffs.KillMoveSpeed);
                if (itemCount > 0 && GalvoVel.Configs.UncommonConfigs.harpoonEnable.Value)
                {
                    args.moveSpeedMultAdd += GalvoVel.Configs.UncommonConfigs.harpoonBonus.Value * (float)itemCount;
                }

                // Conductor
                itemCount = sender.GetBuffCount(DLC3Content.Buffs.ShockDamageEnergized);
                if (itemCount > 0 && GalvoVel.Configs.BossConfigs.conductorEnable.Value)
                {
                    // Scales with the number of energized stacks the body carries, not with items
                    // held.
                    float conductorBoost = GetStackedStats(GalvoVel.Configs.BossConfigs.conductorBoost.Value, GalvoVel.Configs.BossConfigs.conductorBoostStack.Value, itemCount);
                    args.moveSpeedTotalMult += conductorBoost;
                    args.attackSpeedTotalMult += conductorBoost;
                }

                // Milky Chrysalis
                if (sender.HasBuff(BuffDefs.WingsCharge) && GalvoVel.Configs.EquipmentConfigs.chrysalisEnable.Value)
                {
                    // With the Jetpack equipment held, 9999 jumps are added. Without it, the
                    // charge buff is cleared.
                    if (sender.inventory && sender.inventory.HasEquipment(RoR2Content.Equipment.Jetpack.equipmentIndex))
                    {
                        args.jumpCountAdd += 9999;
                    }
                    else
                    {
                        sender.SetBuffCount(BuffDefs.WingsCharge.buffIndex, 0);
                    }
                }

                // Hidden luck
                if (sender.HasBuff(BuffDefs.HiddenDeusLuck))
                {
                    // The buff is applied and cleared in OnTakeDamage.
                    args.luckAdd += 9999;
                }

                // Plasma Shrimp
                itemCount = sender.inventory.GetItemCountEffective(DLC1Content.Items.MissileVoid);
                if (itemCount > 0 && GalvoVel.Configs.VoidConfigs.shrimpEnable.Value)
                {
                    float baseBarrier = Main.GetStackedStats(GalvoVel.Configs.VoidConfigs.shrimpShield.Value, GalvoVel.Configs.VoidConfigs.shrimpShieldStack.Value, itemCount);
                    // A tenth is removed from the stacked fraction before it is scaled by max
                    // health. Example: shrimpShield 0.3 and shrimpShieldStack 0.1 with 2 items
                    // give 0.4 - 0.1 = 0.3 of max health.
                    baseBarrier -= 0.1f;
                    args.baseShieldAdd += baseBarrier * sender.maxHealth;
                }

                // Laser Scope
                itemCount = sender.inventory.GetItemCountEffective(DLC1Content.Items.CritDamage);
                if (itemCount > 0 && GalvoVel.Configs.LegendaryConfigs.scopeEnable.Value)
                {
                    // A flat crit bonus that does not grow with stacks.
                    args.critAdd += GalvoVel.Configs.LegendaryConfigs.scopeCrit.Value;
                }
            }
        }

        /// <summary>
        /// Runs on the server for every death. The killer needs a body whose master has an
        /// inventory, or nothing below runs.
        /// </summary>
        private void OnDeathProcGlobal(DamageReport report)
        {
            CharacterBody attackerBody = report.attackerBody;
            if (attackerBody && attackerBody.master && attackerBody.master.inventory)
            {
                // Warbanner
                // the problem with warbanner is, that its trackable via an itembehaviour, but its at the mercy of the enemies being in a certain zone.
                if (GalvoVel.Configs.CommonConfigs.warbannerEnable.Value && report.victimBody != null && report.victimBody.isElite)
                {
                    int warbannerCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs
                    {
                        itemIndex = RoR2Content.Items.WardOnLevel.itemIndex,
                        requiresAlive = false,
                        requiresConnected = true,
                        onlyPlayerControlledCharacters = true,
                        requiredTeam = TeamIndex.Player
                    });

                    // The killer must hold a banner, and the team total must be above zero.
                    if (warbannerCount > 0 && attackerBody.master.inventory.GetItemCountEffective(RoR2Content.Items.WardOnLevel) > 0)
                    {
                        GameObject warBanner = GameObject.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/WarbannerWard"), attackerBody.transform.position, Quaternion.identity);
                        warBanner.GetComponent<TeamFilter>().teamIndex = TeamIndex.Player;
                        warBanner.GetComponent<BuffWard>().Networkradius = GalvoVel.Configs.CommonConfigs.warbannerRadius.Value;

                        // The cap comes from the team total. Example: warbannerMax 2 and
                        // warbannerMaxStack 1 with 3 team banners give 4.
                        int maxWarbanners = Main.GetStackedStatsInt(GalvoVel.Configs.CommonConfigs.warbannerMax.Value, GalvoVel.Configs.CommonConfigs.warbannerMaxStack.Value, warbannerCount);

                        bool flag = true;
                        // Each pass counts live tokens and finds the oldest, the one with the
                        // largest stopwatch. While the count is at or above the cap, the oldest is
                        // removed and destroyed, so the loop ends with room for the new banner.
                        while (flag)
                        {
                            int warbannersCount = 0;
                            Main.WarbannerToken oldestToken = new WarbannerToken();
                            float time = 0f;
                            foreach (var token in Main.warbannerInstances)
                            {
                                if (token != null && token.gameObject != null)
                                {
                                    warbannersCount++;
                                    if (time < token.stopwatch)
                                    {
                                        time = token.stopwatch;
                                        oldestToken = token;
                                    }
                                }
                            }

                            if(warbannersCount >= maxWarbanners && oldestToken != null)
                            {
                                Main.warbannerInstances.Remove(oldestToken);
                                NetworkServer.Destroy(oldestToken.gameObject);
                                continue;
                            }

                            flag = false;
                        }

                        // The token is attached before the network spawn so the banner starts
                        // aging at once and is counted by later kills.
                        Main.WarbannerToken warbannerToken = warBanner.AddComponent<Main.WarbannerToken>();
                        Main.warbannerInstances.Add(warbannerToken);


                        NetworkServer.Spawn(warBanner);
                    }
                }

                // Hunter's Harpoon
                if(GalvoVel.Configs.UncommonConfigs.harpoonEnable.Value)
                {
                    int itemCount = attackerBody.master.inventory.GetItemCountEffective(DLC1Content.Items.MoveSpeedOnKill);
                    if(itemCount > 0)
                    {
                        int buffCount = GetStackedStatsInt(GalvoVel.Configs.UncommonConfigs.harpoonCount.Value, GalvoVel.Configs.UncommonConfigs.harpoonCountStack.Value, itemCount);
                        // Existing stacks are cleared so repeated kills reset the buffs instead of
                        // piling them up.
                        attackerBody.ClearTimedBuffs(DLC1Content.Buffs.KillMoveSpeed);
                        for (int i = 0; i < buffCount; i++)
                        {
                            // Durations are staggered. With harpoonDuration 1 and 3 buffs they
                            // last 1, 2 and 3 seconds, so the speed falls off one stack at a time.
                            attackerBody.AddTimedBuff(DLC1Content.Buffs.KillMoveSpeed, (GalvoVel.Configs.UncommonConfigs.harpoonDuration.Value * (i + 1)));
                        }

                        EffectData effectData = new EffectData
                        {
                            origin = attackerBody.corePosition
                        };
                        // The effect faces the movement direction when the killer is moving,
                        // otherwise the body's facing.
                        CharacterMotor characterMotor = attackerBody.characterMotor;
                        bool flag = false;
                        if (characterMotor)
                        {
                            Vector3 moveDirection = characterMotor.moveDirection;
                            if (moveDirection != Vector3.zero)
                            {
                                effectData.rotation = Util.QuaternionSafeLookRotation(moveDirection);
                                flag = true;
                            }
                        }
                        if (!flag)
                        {
                            effectData.rotation = attackerBody.transform.rotation;
                        }
                        EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/MoveSpeedOnKillActivate"), effectData, true);
                    }
                }

                // Bottled Corpse
                if(GalvoVel.Configs.HallowedConfigs.corpseEnable.Value && report.victimBody != null)
                {
                    // Unlike the warbanner count, only living player holders count here.
                    int itemCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs
                    {
                        itemIndex = DLC4Content.Items.BlightZone.itemIndex,
                        requiresAlive = true,
                        requiresConnected = true,
                        onlyPlayerControlledCharacters = true,
                        requiredTeam = TeamIndex.Player
                    });
                    if(itemCount > 0 && attackerBody.master.inventory.GetItemCountEffective(DLC4Content.Items.BlightZone) > 0)
                    {
                        if (NetworkServer.active)
                        {
                            GameObject corpseGas = GameObject.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/BlightZoneController"), report.victimBody.transform.position, report.victimBody.transform.rotation);
                            TeamComponent teamComponent;
                            if (corpseGas.TryGetComponent(out teamComponent))
                            {
                                teamComponent.teamIndex = report.attackerTeamIndex;
                            }
                            BlightZoneController blightZoneController;
                            if(corpseGas.TryGetComponent(out blightZoneController))
                            {
                                blightZoneController.minimumBaseRadius = GalvoVel.Configs.HallowedConfigs.corpseRadius.Value;
                                blightZoneController.minimumGrowthDuration = 1f;
                                // For bosses the radius is multiplied, and the growth duration
                                // equals the multiplier. Example: corpseRadius 8 and
                                // corpseBossMult 2 give radius 16 and 2 seconds of growth.
                                if (report.victimBody.isBoss)
                                {
                                    blightZoneController.minimumBaseRadius = GalvoVel.Configs.HallowedConfigs.corpseRadius.Value * GalvoVel.Configs.HallowedConfigs.corpseBossMult.Value;
                                    blightZoneController.minimumGrowthDuration = GalvoVel.Configs.HallowedConfigs.corpseBossMult.Value;
                                }
                            }
                            NetworkServer.Spawn(corpseGas);
                            // Lifetime comes from the team total. Example: corpseDuration 5 and
                            // corpseDurationStack 2 with 3 items give 9 seconds.
                            float destroyDelay = Main.GetStackedStats(GalvoVel.Configs.HallowedConfigs.corpseDuration.Value, GalvoVel.Configs.HallowedConfigs.corpseDurationStack.Value, itemCount);
                            UnityEngine.Object.Destroy(corpseGas, destroyDelay);
                        }
                    }
                }

                // Sonorous Whisper
                if(GalvoVel.Configs.LegendaryConfigs.sonorousEnable.Value && report.victimBody != null && report.victimBody.isChampion)
                {
                    // Needs a champion victim, a pending drop, and either a successful chance roll
                    // or an elite victim.
                    if(sonorousDrops > 0 && (Util.CheckRoll(GalvoVel.Configs.LegendaryConfigs.sonorousChance.Value, attackerBody.master) || report.victimBody.isElite))
                    {
                        DeathRewards deathRewards = report.victimBody.gameObject.GetComponent<DeathRewards>();
                        if(deathRewards)
                        {
                            // The seed depends only on the run seed and the stages cleared, so two
                            // drops from the same table in the same stage start from the same
                            // random state and give the same pickup.
                            this.rng = new Xoroshiro128Plus(Run.instance.seed ^ (ulong)((long)Run.instance.stageClearCount));
                            UniquePickup positiveDrop = deathRewards.bossDropTable.GeneratePickup(this.rng);
                            // The pickup must be available in the run. While expansions are
                            // waived, an empty pickup is also refused.
                            if(Run.instance.IsPickupAvailable(positiveDrop.pickupIndex) && (!ExpansionWaiver.expansionsWaived || positiveDrop.pickupIndex != PickupIndex.none))
                            {
                                Vector3 headPosition = report.victimBody.transform.position;
                                Vector3 rotationDirection = (headPosition - attackerBody.corePosition).normalized;

                                // The droplet appears at the victim and is pushed away from the
                                // attacker at speed 15.
                                PickupDropletController.CreatePickupDroplet(positiveDrop, headPosition, rotationDirection * 15f);
                                EffectManager.SpawnEffect(sonorousEffectPrefab, new EffectData
                                {
                                    origin = headPosition,
                                    rotation = Quaternion.identity,
                                    scale = 1f,
                                    color = Color.cyan
                                }, true);
                                // The counter goes down only after a drop is actually made.
                                sonorousDrops--;
                            }
                        }
                    }
                }
            }
        }

        private void OnTakeDamage(On.RoR2.HealthComponent.orig_TakeDamageProcess orig, HealthComponent self, DamageInfo info)
        {
            // run before orig to ensure calculations with vanilla numbers are correct
            if (info.attacker && GalvoVel.Configs.EquipmentConfigs.deusEnable.Value)
            {
                CharacterBody attackerBody = info.attacker.GetComponent<CharacterBody>();
                // Hits that carry the LoaderLightning proc give a 0.1 second luck buff, and
                // OnRecalcStats turns it into luck. Any other hit from a body with the buff clears
                // it.
                if (attackerBody && attackerBody.HasBuff(BuffDefs.HiddenDeusLuck) && !info.procChainMask.HasProc(ProcType.LoaderLightning))
                {
                    attackerBody.SetBuffCount(BuffDefs.HiddenDeusLuck.buffIndex, 0);
                }
                else if (attackerBody && info.procChainMask.HasProc(ProcType.LoaderLightning))
                {
                    attackerBody.AddTimedBuff(BuffDefs.HiddenDeusLuck, 0.1f);
                }
            }

            orig(self, info);


            // Old War Stealthkit
            if(GalvoVel.Configs.UncommonConfigs.stealthEnable.Value)
            {
                // Checked after the original, so the threshold uses health after this hit.
                if (self.body != null && self.body.inventory != null && self.IsHealthBelowThreshold(GalvoVel.Configs.UncommonConfigs.stealthThreshold.Value))
                {
                    PhasingBodyBehavior phasingBodyBehavior = self.gameObject.GetComponent<PhasingBodyBehavior>();
                    if (phasingBodyBehavior != null && phasingBodyBehavior.stack > 0)
                    {
                        // Example: stealthCooldown 30 and stealthCooldownStack 0.5 with 2 items
                        // give a 15 second cooldown.
                        float calcCooldown = GalvoVel.Configs.UncommonConfigs.stealthCooldown.Value / Main.ConvertReductionIntoStackingDivision(GalvoVel.Configs.UncommonConfigs.stealthCooldownStack.Value, phasingBodyBehavior.stack);
                        // Skipped while already cloaked or on cooldown. The cloak uses the
                        // existing phasing behaviour's duration and effect.
                        if (!self.body.hasCloakBuff && !self.body.HasBuff(RoR2Content.Buffs.PhasingCooldown))
                        {
                            self.body.AddTimedBuff(RoR2Content.Buffs.Cloak, phasingBodyBehavior.buffDuration);
                            self.body.AddTimedBuff(RoR2Content.Buffs.CloakSpeed, phasingBodyBehavior.buffDuration);
                            self.body.AddTimedBuff(RoR2Content.Buffs.PhasingCooldown, calcCooldown);
                            EffectManager.SpawnEffect(phasingBodyBehavior.effectPrefab, new EffectData
                            {
                                origin = self.transform.position,
                                rotation = Quaternion.identity
                            }, true);
                        }
                    }
                }
            }
            // Infernal Credentials
            if (GalvoVel.Configs.HallowedConfigs.infernalEnable.Value)
            {
                int burnerCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs
                {
                    itemIndex = DLC4Content.Items.CausticPheromones.itemIndex,
                    requiresAlive = false,
                    requiresConnected = true,
                    onlyPlayerControlledCharacters = true,
                    requiredTeam = TeamIndex.Player
                });
                // Needs a holder on the team, a victim with MalignantAttractionActive, and a hit
                // that did not already come from this proc.
                if (burnerCount > 0 && self.body && self.body.HasBuff(DLC4Content.Buffs.MalignantAttractionActive) && !ProcTypeAPI.HasModdedProc(info.procChainMask, ProcTypes.infernalMarkProc))
                {
                    // The mark goes onto the original hit's mask and is copied into the follow-up.
                    // When the follow-up re-enters this hook through TakeDamage, the proc check
                    // stops it from triggering again.
                    ProcTypeAPI.AddModdedProc(ref info.procChainMask, ProcTypes.infernalMarkProc);
                    // Base and stack are the same value, so the extra damage is infernalDamage ×
                    // burnerCount of the hit. For example, 0.2 with 3 holders gives 0.6.
                    DamageInfo infernalInfo = new DamageInfo
                    {
                        damage = info.damage * GetStackedStats(GalvoVel.Configs.HallowedConfigs.infernalDamage.Value, GalvoVel.Configs.HallowedConfigs.infernalDamage.Value, burnerCount),
                        attacker = info.attacker != null ? info.attacker : null,
                        procChainMask = info.procChainMask,
                        procCoefficient = 0f,
                        crit = false,
                        damageColorIndex = (DamageColorIndex)14,
                        damageType = new DamageTypeCombo(DamageType.BypassArmor, (DamageTypeExtended)262144, info.damageType.damageSource),
                        inflictor = info.inflictor != null ? info.inflictor : null,
                        position = info.position
                    };
                    self.TakeDamage(infernalInfo);
                }
            }

            // Happiest Mask
            if (GalvoVel.Configs.LegendaryConfigs.maskEnable.Value)
            {
                if (self.body != null && self.body.inventory != null && info.attacker != null)
                {
                    CharacterBody attackerBody = info.attacker.GetComponent<CharacterBody>();

                    NewMaskBehaviour newMaskBehaviour = self.gameObject.GetComponent<Main.NewMaskBehaviour>();
                    // The attacker then gets a 5 second cooldown, so one attacker makes at most
                    // one ghost per 5 seconds.
                    if (newMaskBehaviour != null && newMaskBehaviour.stack > 0 && attackerBody != null && !attackerBody.HasBuff(BuffDefs.MaskCooldown))
                    {
                        newMaskBehaviour.SpawnGhost(attackerBody);
                        attackerBody.AddTimedBuff(BuffDefs.MaskCooldown, 5f);
                    }
                }
            }
        }

        private float OnHeal(On.RoR2.HealthComponent.orig_Heal orig, HealthComponent self, float amount, ProcChainMask procChainMask, bool nonRegen)
        {
            if (self.body && self.body.HasBuff(BuffDefs.WoodspriteHealBoost))
            {
                // Tripled before the original runs, so the returned amount reflects the boosted
                // heal.
                amount *= 3f;
            }

            float result = orig(self, amount, procChainMask, nonRegen);
            return result;
        }

        private void OnSendHeal(Action<GameObject, float, bool, bool> orig, GameObject target, float amount, bool isCrit, bool healingDisabled)
        {
            CharacterBody body = target.GetComponent<CharacterBody>();
            if (body && body.inventory && body.healthComponent)
            {
                Inventory inventory = body.inventory;
                HealthComponent healthComponent = body.healthComponent;

                // Aegis
                int itemCount = inventory.GetItemCountEffective(RoR2Content.Items.BarrierOnOverHeal);
                if (GalvoVel.Configs.LegendaryConfigs.aegisEnable.Value && amount > 0 && itemCount > 0)
                {
                    // Aegis barrier is the heal times the stacked factor, plus the overheal times
                    // the same factor.
                    float increasedAmount = amount * Main.GetStackedStats(GalvoVel.Configs.LegendaryConfigs.aegisBarrier.Value, GalvoVel.Configs.LegendaryConfigs.aegisBarrierStack.Value, itemCount);
                    // Uses health as read at the time of the call. Example: factor 0.5, 90 of 100
                    // health and a heal of 20 give 10 + 5 = 15 barrier.
                    float overHeal = healthComponent.health + amount - healthComponent.fullHealth;
                    if (overHeal > 0)
                    {
                        increasedAmount += overHeal * Main.GetStackedStats(GalvoVel.Configs.LegendaryConfigs.aegisBarrier.Value, GalvoVel.Configs.LegendaryConfigs.aegisBarrierStack.Value, itemCount);
                    }
                    healthComponent.AddBarrier(increasedAmount);
                }
            }

            // The original always runs with unchanged arguments.
            orig(target, amount, isCrit, healingDisabled);
        }


        /// <summary>
        /// Multiplies a damage local in TakeDamageProcess by a bonus computed per hit. Both matches
        /// must succeed, or an error is logged and the method is left unchanged.
        /// </summary>
        public void IL_DamageBonusProcess(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            int loc1 = -1;
            // The first match finds the local that stores the product with friendlyFireScaling,
            // and its index is captured in loc1.
            if (c.TryGotoNext(MoveType.AfterLabel,
                x => x.MatchLdfld(typeof(TeamDef), nameof(TeamDef.friendlyFireScaling)),
                x => x.MatchMul(),
                x => x.MatchStloc(out loc1)))
            {
                // The second match places the cursor at the attacker-inventory check that follows.
                if(c.TryGotoNext(MoveType.AfterLabel,
                    x => x.MatchCallvirt<CharacterMaster>("get_inventory"),
                    x => x.MatchCall<UnityEngine.Object>("op_Implicit"),
                    x => x.MatchBrfalse(out _)))
                {
                    // Branches that targeted the matched instruction now also run the inserted
                    // code.
                    c.MoveAfterLabels();
                    Instruction origInstruction = c.Next;
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    // Starts at 1, and each bonus that applies multiplies into it. No attacker or
                    // no inventory leaves it at 1.
                    c.EmitDelegate<Func<HealthComponent, DamageInfo, float>>((self, info) =>
                    {
                        float newFriendlyFire = 1f;
                        if (info.attacker != null)
                        {
                            CharacterBody component = info.attacker.GetComponent<CharacterBody>();
                            if (component != null && component.inventory != null)
                            {
                                // Slightly improves and doesn't interfere with base stealth item.
                                if(GalvoVel.Configs.UncommonConfigs.stealthEnable.Value)
                                {
                                    int itemCount = component.inventory.GetItemCountEffective(RoR2Content.Items.Phasing);
                                    // Applies while cloaked or while holding StealthDamageBuff.
                                    // Example: stealthDamage 0.2 with 2 items multiplies by 1.4.
                                    if (itemCount > 0 && (component.hasCloakBuff || component.HasBuff(BuffDefs.StealthDamageBuff)))
                                    {
                                        newFriendlyFire *= (1f + GalvoVel.Configs.UncommonConfigs.stealthDamage.Value * itemCount);
                                        info.damageColorIndex = DamageColorIndex.Fragile;
                                    }
                                }

                                // Crits only, and once per proc chain. The mark is added whether
                                // or not the roll succeeds, so follow-up hits do not roll again.
                                if (GalvoVel.Configs.LegendaryConfigs.scopeEnable.Value && info.crit && !ProcTypeAPI.HasModdedProc(info.procChainMask, ProcTypes.scopeCritProc))
                                {
                                    int itemCount = component.inventory.GetItemCountEffective(DLC1Content.Items.CritDamage);
                                    if (itemCount > 0 && Util.CheckRoll(GalvoVel.Configs.LegendaryConfigs.scopeChance.Value, component.master))
                                    {
                                        // The stack value is scaled by the base. Example:
                                        // scopeMult 2 and scopeMultStack 0.5 with 3 items give 2 -
                                        // 1 + 3 = 4.
                                        newFriendlyFire *= Main.GetStackedStats(GalvoVel.Configs.LegendaryConfigs.scopeMult.Value, GalvoVel.Configs.LegendaryConfigs.scopeMult.Value * GalvoVel.Configs.LegendaryConfigs.scopeMultStack.Value, itemCount);
                                        info.damageColorIndex = (DamageColorIndex)8;
                                        EffectData effectData = new EffectData();
                                        effectData.origin = self.transform.position;
                                        // The effect scales with hit damage divided by the
                                        // attacker's damage, with a floor of 7.5.
                                        effectData.scale = Mathf.Max(info.damage / component.damage, 7.5f);
                                        EffectManager.SpawnEffect(scopeCritEffect, effectData, true);
                                    }
                                    ProcTypeAPI.AddModdedProc(ref info.procChainMask, ProcTypes.scopeCritProc);
                                }

                                if (self.body.isElite)
                                {
                                    // AP Rounds applies to elites that are not bosses.
                                    if (GalvoVel.Configs.CommonConfigs.apRoundsEnable.Value && !self.body.isBoss)
                                    {
                                        int itemCount = component.inventory.GetItemCountEffective(RoR2Content.Items.BossDamageBonus);
                                        if (itemCount > 0)
                                        {
                                            newFriendlyFire *= (1f + GalvoVel.Configs.CommonConfigs.apRoundsEliteDamage.Value * (float)itemCount);
                                        }
                                    }

                                    // Vulture applies only while the elite is above half of its
                                    // full combined health.
                                    if (GalvoVel.Configs.LegendaryConfigs.vultureEnable.Value && self.combinedHealth > self.fullCombinedHealth * 0.5) // vanilla decides half hp executes on an individual basis. Might be because of the lack of an eulachan execute item in vanilla
                                    {
                                        int itemCount = component.inventory.GetItemCountEffective(RoR2Content.Items.HeadHunter);
                                        if (itemCount > 0)
                                        {
                                            newFriendlyFire *= (1f + GalvoVel.Configs.LegendaryConfigs.vultureEliteDamage.Value * itemCount);
                                        }
                                    }
                                }
                            }
                        }
                        return newFriendlyFire;
                    });
                    c.Emit(OpCodes.Ldloc, loc1); // passes the current flatDamageMod
                    c.Emit(OpCodes.Mul); // multiplies
                    c.Emit(OpCodes.Stloc, loc1); // passes the new flatDamageMod
                    // Control then continues into the original inventory check.
                    c.Emit(OpCodes.Br, origInstruction); // resumes execution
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

        private void OnCalcExecute(CharacterBody victimBody, ref float executeFraction)
        {
            if(victimBody.HasBuff(DLC4Content.Buffs.MidasTouchFrozen) && GalvoVel.Configs.HallowedConfigs.avariceEnable.Value)
            {
                float executeMod = GalvoVel.Configs.HallowedConfigs.avariceExecute.Value;
                // Additive, so this stacks with any other execute threshold.
                executeFraction += executeMod;
            }
        }

        private void OnSkillRecharge(Action<GenericSkill, float, bool> orig, GenericSkill self, float dt, bool continuous)
        {
            // Every bonus is computed from the original step and added, so the bonuses stack
            // additively. Example: a 0.02 step with 2 echo stacks at 0.1 and 3 chrono stacks at
            // 0.05 gives 0.02 × 1.35 = 0.027.
            float baseDif = dt;
            if (GalvoVel.Configs.CommonConfigs.warpedEchoEnable.Value && self && self.characterBody)
            {
                int itemCount = self.characterBody.GetBuffCount(DLC2Content.Buffs.DelayedDamageDebuff);
                if (itemCount > 0)
                {
                    dt += baseDif * itemCount * GalvoVel.Configs.CommonConfigs.warpedEchoStats.Value;
                }
            }
            if (GalvoVel.Configs.UncommonConfigs.chronoEnable.Value && self && self.characterBody)
            {
                int itemCount = self.characterBody.GetBuffCount(BuffDefs.ChronoRechargeBuff);
                if (itemCount > 0)
                {
                    dt += baseDif * itemCount * GalvoVel.Configs.UncommonConfigs.chronoRecharge.Value;
                }
            }
            if (GalvoVel.Configs.UncommonConfigs.harpoonEnable.Value && self && self.characterBody)
            {
                // The Harpoon bonus applies only to the utility slot.
                if (self.characterBody.skillLocator.utility == self)
                {
                    int itemCount = self.characterBody.GetBuffCount(DLC1Content.Buffs.KillMoveSpeed);
                    if (itemCount > 0)
                    {
                        dt += baseDif * itemCount * GalvoVel.Configs.UncommonConfigs.harpoonBonus.Value;
                    }
                }
            }
            orig(self, dt, continuous);
        }

        public float OnGetBarrierDecayRate(On.RoR2.HealthComponent.orig_GetBarrierDecayRate orig, HealthComponent self)
        {
            float currentDecay = orig(self);

            CharacterBody body = self.body;
            if(!body)
            {
                return currentDecay;
            }
            else
            {
                // Only a positive rate from the original is replaced. Other rates pass through
                // untouched.
                if(currentDecay > 0) // ignore healing barriers
                {
                    // Ben's Raincoat
                    Inventory bodyInventory = body.inventory;
                    // Barrier holds while the raincoat is both immune and on its cooldown.
                    if (bodyInventory != null && bodyInventory.GetItemCountEffective(DLC1Content.Items.ImmuneToDebuff) > 0 && body.HasBuff(RoR2Content.Buffs.Immune) && body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffCooldown) && GalvoVel.Configs.LegendaryConfigs.raincoatEnable.Value)
                    {
                        return 0f;
                    }

                    // Catalog of other occasions where I want Barrier Decay to not happen
                    if(body.HasBuff(BuffDefs.VaseBarrierBuff))
                    {
                        return 0f;
                    }
                }
                return currentDecay;
            }
        }

        /// <summary>
        /// Inserts a call before aimOrigin is read. Argument 1 is the damage info and argument 2 is
        /// the victim. If the match fails, an error is logged.
        /// </summary>
        public void IL_ProcessHit(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if(c.TryGotoNext(MoveType.AfterLabel,
                x => x.MatchCallvirt<CharacterBody>("get_aimOrigin"),
                x => x.MatchStloc(out _)))
            {
                Instruction origInstruction = c.Next;
                c.Emit(OpCodes.Ldarg_1);
                c.Emit(OpCodes.Ldarg_2);
                c.EmitDelegate<Action<DamageInfo, GameObject>>((damageInfo, victim) =>
                {
                    if(damageInfo.attacker)
                    {
                        CharacterBody attacker = damageInfo.attacker.GetComponent<CharacterBody>();
                        if(attacker && GalvoVel.Configs.UncommonConfigs.ignitionEnable.Value && attacker.inventory)
                        {
                            int itemCount = attacker.inventory.GetItemCountEffective(DLC1Content.Items.StrengthenBurn);
                            // Needs skill-sourced damage and no active Ignition cooldown.
                            if(itemCount > 0 && !attacker.HasBuff(BuffDefs.IgnitionCooldown) && damageInfo.damageType.IsDamageSourceSkillBased)
                            {
                                // Each hit adds a stack, capped at ignitionHits, and the next line
                                // refreshes every stack to 3 seconds, so hits must come within 3
                                // seconds of each other.
                                attacker.AddTimedBuff(BuffDefs.IgnitionHitBuff, 3f, GalvoVel.Configs.UncommonConfigs.ignitionHits.Value);
                                attacker.SetTimedBuffDurationIfPresent(BuffDefs.IgnitionHitBuff, 3f, true);

                                // At the threshold the burn deals ignitionBurnDamage × attacker
                                // damage in total.
                                if(attacker.GetBuffCount(BuffDefs.IgnitionHitBuff) >= GalvoVel.Configs.UncommonConfigs.ignitionHits.Value)
                                {
                                    float igniteDamage = GalvoVel.Configs.UncommonConfigs.ignitionBurnDamage.Value;
                                    InflictDotInfo dotInfo = new InflictDotInfo
                                    {
                                        attackerObject = damageInfo.attacker,
                                        victimObject = victim,
                                        totalDamage = new float?(igniteDamage * attacker.damage),
                                        damageMultiplier = 1f,
                                        dotIndex = DotController.DotIndex.Burn,
                                        maxStacksFromAttacker = new uint?(uint.MaxValue),
                                        hitHurtBox = damageInfo.inflictedHurtbox
                                    };
                                    // For an attacker with an OilController, the burn upgrade is
                                    // checked against the owner body's inventory.
                                    if(damageInfo.attacker.GetComponent<OilController>())
                                    {
                                        ProjectileController projController = damageInfo.attacker.GetComponent<ProjectileController>();
                                        CharacterBody projOwner = projController && projController.owner ? projController.owner.GetComponent<CharacterBody>() : null;
                                        if(projController && projOwner)
                                        {
                                            StrengthenBurnUtils.CheckDotForUpgrade(projOwner.inventory, ref dotInfo);
                                        }
                                    }
                                    else
                                    {
                                        StrengthenBurnUtils.CheckDotForUpgrade(attacker.inventory, ref dotInfo);
                                    }
                                    DotController.InflictDot(ref dotInfo);
                                    // The counter is cleared, then the cooldown starts.
                                    attacker.ClearTimedBuffs(BuffDefs.IgnitionHitBuff);

                                    // Example: ignitionCooldownTime 6 and ignitionCooldownStack
                                    // 0.5 with 3 items give a divisor of 3 and a 2 second
                                    // cooldown.
                                    float cooldownTime = GalvoVel.Configs.UncommonConfigs.ignitionCooldownTime.Value / Main.ConvertReductionIntoStackingDivision(GalvoVel.Configs.UncommonConfigs.ignitionCooldownStack.Value, itemCount);
                                    attacker.AddTimedBuff(BuffDefs.IgnitionCooldown, cooldownTime);
                                }
                            }
                        }
                    }
                });
                c.Emit(OpCodes.Br, origInstruction);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        private void AddNewItemBehaviours(On.RoR2.CharacterBody.orig_OnInventoryChanged orig, CharacterBody self)
        {
            // Runs before the original, and except for Alien Head only on the server. A count of zero removes an existing
            // behaviour, which fires its OnDisable and unhooks its events.
            if (NetworkServer.active)
            {
                if (GalvoVel.Configs.UncommonConfigs.transmitterEnable.Value)
                {
                    self.AddItemBehavior<NewTransmitterBehaviour>(self.inventory.GetItemCountEffective(DLC2Content.Items.TeleportOnLowHealth));
                }
                if (GalvoVel.Configs.UncommonConfigs.chronoEnable.Value)
                {
                    self.AddItemBehavior<NewChronoBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.SlowOnHit));
                }
                if (GalvoVel.Configs.UncommonConfigs.bandolierEnable.Value)
                {
                    self.AddItemBehavior<NewBandolierBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier));
                }
                if (GalvoVel.Configs.LegendaryConfigs.icbmEnable.Value)
                {
                    self.AddItemBehavior<NewICBMBehaviour>(self.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile));
                }
                if (GalvoVel.Configs.LegendaryConfigs.warbondsEnable.Value)
                {
                    self.AddItemBehavior<NewBarrageOnBossBehaviour>(self.inventory.GetItemCountEffective(DLC2Content.Items.BarrageOnBoss));
                }
                if (GalvoVel.Configs.LegendaryConfigs.maskEnable.Value)
                {
                    self.AddItemBehavior<NewMaskBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.GhostOnKill));
                }
                if (GalvoVel.Configs.LegendaryConfigs.frostEnable.Value)
                {
                    self.AddItemBehavior<NewFrostRelicBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.Icicle));
                }
                if(GalvoVel.Configs.BossConfigs.conductorEnable.Value)
                {
                    self.AddItemBehavior<NewConductorBehaviour>(self.inventory.GetItemCountEffective(DLC3Content.Items.ShockDamageAura));
                }
                if (GalvoVel.Configs.BossConfigs.planulaEnable.Value)
                {
                    self.AddItemBehavior<NewPlanulaBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.ParentEgg));
                }
            }
            if (GalvoVel.Configs.LegendaryConfigs.alienEnable.Value)
            {
                self.AddItemBehavior<NewAlienHeadBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.AlienHead));
            }
            orig(self);
        }

        /// <summary>
        /// Collects methods whose name contains methodName from nested types named with "&lt;&gt;",
        /// and from t's own methods whose name contains "&lt;". The result is sorted by name so
        /// order is stable.
        /// </summary>
        public static List<MethodInfo> GetAnonymousMethods(Type t, string methodName)
        {
            var methods = new List<MethodInfo>();

            var types = t.GetNestedTypes((BindingFlags)(-1));

            foreach (var type in types)
            {
                if (!type.Name.Contains("<>"))
                    continue;
                foreach (var method in type.GetMethods((BindingFlags)(-1)))
                {
                    if (method.Name.Contains(methodName)) methods.Add(method);
                }
            }

            foreach (MethodInfo method in t.GetMethods((BindingFlags)(-1)))
            {
                if (!method.Name.Contains("<"))
                    continue;
                if (method.Name.Contains(methodName)) methods.Add(method);
            }

            return methods.OrderBy(m => m.Name).ToList();
        }

        /// <summary>
        /// Positive values get a plus sign, negatives keep their own minus, and zero returns an
        /// empty string. Example: 10 with "%" gives " &lt;style=cStack&gt;(+10% per
        /// stack)&lt;/style&gt;".
        /// </summary>
        public static string GetStackDesc(float num, string type)
        {
            if (num > 0)
            {
                return $" <style=cStack>(+{num}{type} per stack)</style>";
            }
            else if (num < 0)
            {
                return $" <style=cStack>({num}{type} per stack)</style>";
            }
            return "";
        }

        /// <summary>
        /// Equal to base + stack × (count - 1). Example: 10 and 5 with 3 items give 20. A count of
        /// zero gives base minus stack.
        /// </summary>
        public static float GetStackedStats(float baseStat, float stackStat, int itemCount)
        {
            float stackedStat = baseStat - stackStat + (stackStat * itemCount);
            return stackedStat;
        }

        public static int GetStackedStatsInt(int baseStat, int stackStat, int itemCount)
        {
            int stackedStat = baseStat - stackStat + (stackStat * itemCount);
            return stackedStat;
        }

        /// <summary>
        /// Turns a fraction into a divisor that is 1 at one stack and grows linearly. Example: 0.5
        /// with 2 items gives 2, and 0.2 with 3 items gives 0.25 × 2 + 1 = 1.5. baseFraction must
        /// stay below 1 for the result to be finite.
        /// </summary>
        public static float ConvertReductionIntoStackingDivision(float baseFraction, int itemCount)
        {
            float invertedFraction = 1 - baseFraction; // inverts the vanilla value, now it's what I intended it to be
            // Simplifies to baseFraction / (1 - baseFraction), the growth per extra stack.
            float num = (1 + invertedFraction) / invertedFraction - 2;
            num *= itemCount - 1;
            num++;
            return num;
        }

        /// <summary>
        /// Logs every component on the object and its children.
        /// </summary>
        public static void DumpComponents(GameObject gameObject)
        {
            foreach (Component thing in gameObject.GetComponentsInChildren(typeof(Component)))
            {
                Log.Message(thing);
            }
        }
    }
}
