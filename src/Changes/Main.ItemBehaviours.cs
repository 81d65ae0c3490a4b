/*
 * Defines CharacterBody.ItemBehavior subclasses that implement reworked item effects, each scaled
 * by its inherited stack and config values on Main. The energize pulse buffs allies within 45
 * units, and the bandolier behaviour refills an emptied skill by spending a buff. The transmitter
 * consumes its item for a barrier and a warp pulse, then a coroutine restores it after a cooldown.
 * The ICBM behaviour fires timed missiles in combat, and the barrage behaviour turns gold spent
 * into missile buffs, spending one per elite or boss of another team as it starts.
 */
using BepInEx;
using BepInEx.Configuration;
using UnityEngine;
using RoR2;
using EntityStates;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using R2API;
using UnityEngine.Networking;

using System.Collections.Generic;
using UnityEngine.Events;
using System;
using System.Linq;
using System.Runtime.CompilerServices;
using On.RoR2.Items;
using System.Collections;
using RoR2.Items;
using RoR2.Projectile;
using static R2API.RecalculateStatsAPI;
using RoR2.Orbs;
using TooManyItems;
using System.Security;
using System.Security.Permissions;
using RoR2.Navigation;
using HG;
using UnityEngine.AddressableAssets;
using UnityEngine.ResourceManagement.AsyncOperations;

namespace GalvoVel.Changes
{
    public partial class Main
    {

        public partial class NewConductorBehaviour : RoR2.CharacterBody.ItemBehavior
        {

            /// <summary>
            /// A new SphereSearch is built on each call, and the pooled list must be returned at
            /// the end. Consider stack 2: a target holding 3 stacks keeps them, with timers raised
            /// to at least the new duration. A target holding 2 or fewer has its timed stacks
            /// cleared and the buff added again, with stack as the third argument.
            /// </summary>
            private void TriggerEnergize()
            {
                EffectData effectData = new EffectData
                {
                    origin = body.corePosition,
                    start = body.corePosition,
                    scale = body.radius
                };
                EffectManager.SpawnEffect(CharacterBody.CommonAssets.shockDamagePulseEffect, effectData, true);
                List<HurtBox> candidates = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                sphereSearch = new SphereSearch();
                sphereSearch.radius = 45f;
                sphereSearch.mask = LayerIndex.entityPrecise.mask;
                sphereSearch.origin = base.transform.position;
                sphereSearch.RefreshCandidates();
                TeamMask teamMask = default(TeamMask);
                teamMask.AddTeam(body.teamComponent.teamIndex);
                sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                sphereSearch.OrderCandidatesByDistance();
                sphereSearch.FilterCandidatesByHurtBoxTeam(teamMask);
                sphereSearch.GetHurtBoxes(candidates);
                sphereSearch.ClearCandidates();
                foreach (HurtBox searchForTarget in candidates)
                {
                    if ((bool)searchForTarget.healthComponent)
                    {
                        CharacterBody characterBody = searchForTarget.healthComponent.body;
                        if (characterBody != null)
                        {
                            float dur = GetStackedStats(conductorDuration.Value, conductorDurationStack.Value, stack);
                            DLC3Content.Buffs.ShockDamageEnergized.canStack = true;

                            if (characterBody.GetBuffCount(DLC3Content.Buffs.ShockDamageEnergized) > stack)
                            {
                                foreach (var buff in characterBody.timedBuffs)
                                {
                                    if (buff.buffIndex == DLC3Content.Buffs.ShockDamageEnergized.buffIndex)
                                        buff.timer = Mathf.Max(dur, buff.timer);
                                }
                                continue;
                            }
                            characterBody.ClearTimedBuffs(DLC3Content.Buffs.ShockDamageEnergized);
                            characterBody.AddTimedBuff(DLC3Content.Buffs.ShockDamageEnergized, dur, stack);
                        }
                    }
                }
                CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(candidates);
            }
        }

        /// <summary>
        /// Subscribes in Start and unsubscribes in OnDisable; the handler is raised for the client
        /// with authority over the body.
        /// </summary>
        public class NewBandolierBehaviour : CharacterBody.ItemBehavior
        {
            private void Start()
            {
                body.onSkillActivatedAuthority += this.OnActivateSkill;

            }
            private void OnDisable()
            {
                body.onSkillActivatedAuthority -= this.OnActivateSkill;
            }

            /// <summary>
            /// Needs a skill with a cooldown that consumes stock and is at 0 stock or less, on a
            /// body holding SpareAmmunition. ApplyAmmoPack is then called once per max stock, so 3
            /// calls for a 3-charge skill, and one SpareAmmunition stack is spent.
            /// </summary>
            private void OnActivateSkill(GenericSkill genericSkill)
            {
                if (genericSkill != null && body.HasBuff(SpareAmmunition.buffIndex) && genericSkill.baseRechargeInterval > 0f && genericSkill.skillDef.stockToConsume > 0 && genericSkill.stock <= 0)
                {
                    for (int i = 0; i < genericSkill.maxStock; i++)
                    {
                        genericSkill.ApplyAmmoPack();
                    }
                    int buffCount = body.GetBuffCount(SpareAmmunition.buffIndex) - 1;
                    body.SetBuffCount(SpareAmmunition.buffIndex, buffCount);
                }
            }
        }

        public class NewTransmitterBehaviour : CharacterBody.ItemBehavior
        {

            private bool regenerating = false;
            private SphereSearch sphereSearch;

            // Use this for initialization
            private void Start()
            {
                this.sphereSearch = new SphereSearch();
            }
            public bool TryProc()
            {
                if (stack > 0)
                {
                    HandleActivateTransmitter();
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Each activation turns one TeleportOnLowHealth into its consumed form, even during
            /// cooldown. Only an activation without TransmitterCooldown starts the restore
            /// coroutine.
            /// </summary>
            public void HandleActivateTransmitter()
            {
                if (stack > 0)
                {
                    Inventory.ItemTransformation.TryTransformResult tryTransformResult;
                    new Inventory.ItemTransformation
                    {
                        originalItemIndex = DLC2Content.Items.TeleportOnLowHealth.itemIndex,
                        newItemIndex = DLC2Content.Items.TeleportOnLowHealthConsumed.itemIndex,
                        minToTransform = 1,
                        maxToTransform = 1,
                        transformationType = ItemTransformationTypeIndex.TransformOnKill
                    }.TryTransform(body.inventory, out tryTransformResult);
                    if (!body.HasBuff(TransmitterCooldown))
                    {
                        body.StartCoroutine(StartCooldown());
                    }
                    // With 400 max health and transmitterBarrier 0.25 this gives 100 barrier,
                    // followed by 0.2 seconds of HiddenInvincibility.
                    float barrierAmount = body.maxHealth * transmitterBarrier.Value;
                    body.healthComponent.AddBarrier(barrierAmount);
                    body.AddTimedBuff(RoR2Content.Buffs.HiddenInvincibility, .2f);
                    Util.PlaySound("Play_item_proc_teleportOnLowHealth", body.gameObject);
                    if (transmitterPrefab != null)
                    {
                        EffectData effectData = new EffectData
                        {
                            origin = body.transform.position,
                            scale = body.radius
                        };
                        EffectManager.SpawnEffect(transmitterPrefab, effectData, true);
                    }
                    List<HurtBox> candidates = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                    // If Start has not run, sphereSearch is null and the list stays empty, so
                    // nobody is warped.
                    if (this.sphereSearch != null)
                    {
                        this.sphereSearch.radius = Main.transmitterPulseRadius.Value;
                        this.sphereSearch.mask = LayerIndex.entityPrecise.mask;
                        this.sphereSearch.origin = base.transform.position;
                        this.sphereSearch.RefreshCandidates();
                        TeamMask enemyTeams = TeamMask.GetEnemyTeams(body.teamComponent.teamIndex);
                        this.sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                        this.sphereSearch.OrderCandidatesByDistance();
                        this.sphereSearch.FilterCandidatesByHurtBoxTeam(enemyTeams);
                        this.sphereSearch.GetHurtBoxes(candidates);
                        this.sphereSearch.ClearCandidates();
                    }


                    // Each enemy found adds another share of max health as barrier, so 3 enemies
                    // at 0.05 with 400 health add 60. Warping happens only on the server.
                    foreach (var searchForTarget in candidates)
                    {
                        if ((bool)searchForTarget.healthComponent)
                        {
                            if (NetworkServer.active)
                                searchForTarget.healthComponent.DoWarp(body.gameObject, body);
                            body.healthComponent.AddBarrier(body.maxHealth * Main.transmitterPulseBarrier.Value);
                        }
                    }
                    CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(candidates);
                }
            }

            /// <summary>
            /// Started on the body, so the coroutine's lifetime follows the body rather than this
            /// behaviour. With maxToTransform at int.MaxValue, every consumed transmitter is
            /// restored.
            /// </summary>
            public IEnumerator StartCooldown()
            {
                body.AddBuff(TransmitterCooldown);
                yield return new WaitForSeconds(transmitterCooldown.Value);
                body.RemoveBuff(TransmitterCooldown);

                Inventory.ItemTransformation.TryTransformResult tryTransformResult;

                new Inventory.ItemTransformation
                {
                    originalItemIndex = DLC2Content.Items.TeleportOnLowHealthConsumed.itemIndex,
                    newItemIndex = DLC2Content.Items.TeleportOnLowHealth.itemIndex,
                    maxToTransform = int.MaxValue,
                    transformationType = ItemTransformationTypeIndex.TransformOnKill
                }.TryTransform(body.inventory, out tryTransformResult);
            }
        }

        public class NewICBMBehaviour : CharacterBody.ItemBehavior
        {
            public float interval;
            public float stopwatch;

            public GameObject projectilePrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/Projectiles/MissileProjectile");

            private void Start()
            {
                this.stopwatch = 0f;
                this.interval = Main.icbmCooldown.Value / Main.ConvertReductionIntoStackingDivision(Main.icbmCooldownStack.Value, this.stack);
            }

            /// <summary>
            /// Counts only while the body is in combat or in danger, and resets to 0 on firing,
            /// which drops any excess time. An interval of 2 at fixedDeltaTime 0.02 fires after
            /// about 100 ticks. The interval is recomputed each shot, so stack changes apply from
            /// the next cycle.
            /// </summary>
            private void FixedUpdate()
            {
                if (!body.outOfCombat || !body.outOfDanger)
                {

                    this.stopwatch += Time.fixedDeltaTime;
                    if (this.stopwatch >= this.interval)
                    {
                        this.stopwatch = 0f;
                        this.interval = Main.icbmCooldown.Value / Main.ConvertReductionIntoStackingDivision(Main.icbmCooldownStack.Value, this.stack);
                        float damagePercent = Main.GetStackedStats(Main.icbmDamage.Value, Main.icbmDamageStack.Value, this.stack);
                        bool isCrit = Util.CheckRoll(body.crit, body.master);
                        MissileUtils.FireMissile(body.corePosition, body, default(ProcChainMask), null, body.damage * damagePercent, isCrit, projectilePrefab, DamageColorIndex.Bleed, false);
                    }
                }
            }
        }

        public class NewBarrageOnBossBehaviour : CharacterBody.ItemBehavior
        {
            /// <summary>
            /// totalMoney holds spent gold not yet turned into buffs. gainedMoney sums gold picked
            /// up since the last Update, so pickups are not counted as spending.
            /// </summary>
            private int maxBuffCount = 50;
            public uint prevMoney = 0;
            private float totalMoney = 0;
            public int missileBarrageCount = 0;
            public float fireDelay = 1;
            public float cooldownDelay = 0;
            public float gainedMoney = 0;
            public float searchRange = 200;
            private float timer;
            private BullseyeSearch bullseyeSearch = new BullseyeSearch();
            private static GameObject missilePrefab;
            private static GameObject missileStartPrefab;

            public static float MissileOriginHeight = 80;
            /// <summary>
            /// Uses BarrageOnBossBehaviour.MissileOriginHeight rather than this class's field. hits
            /// is an eight-slot buffer shared by every instance.
            /// </summary>
            private static Vector3 heightOffset = new Vector3(0, BarrageOnBossBehaviour.MissileOriginHeight, 0);
            private static Vector3 traceDirection = new Vector3(0, -1, 0);
            private static readonly LayerMask missileCollisionMask = LayerIndex.noCollision.mask;
            private static RaycastHit[] hits = new RaycastHit[8];


            /// <summary>
            /// Runs through the initializer attribute and again from each Awake. The loads finish
            /// asynchronously, so the prefabs stay null until their Completed callbacks run.
            /// </summary>
            [SystemInitializer(typeof(ItemCatalog))]
            private static void Init()
            {
                AsyncOperationHandle<GameObject> handle = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC2/Items/BarrageOnBoss/BossMissileProjectile.prefab");
                handle.Completed += delegate (AsyncOperationHandle<GameObject> x)
                {
                    missilePrefab = x.Result;
                };
                handle = Addressables.LoadAssetAsync<GameObject>("RoR2/DLC2/Items/BarrageOnBoss/BossMissileStart.prefab");
                handle.Completed += delegate (AsyncOperationHandle<GameObject> x)
                {
                    missileStartPrefab = x.Result;
                };
            }
            private void Awake()
            {
                Init();
            }

            /// <summary>
            /// While enabled, every body's Start across the game passes through CheckBarrageEnemy
            /// of each enabled instance. This also resets the unspent total and targets
            /// non-neutral, non-player teams.
            /// </summary>
            private void OnEnable()
            {
                On.RoR2.CharacterBody.Start += this.CheckBarrageEnemy;
                totalMoney = 0;

                bullseyeSearch.teamMaskFilter = TeamMask.allButNeutral;
                bullseyeSearch.teamMaskFilter.RemoveTeam(TeamIndex.Player);
                bullseyeSearch.maxDistanceFilter = this.searchRange;
                bullseyeSearch.sortMode = BullseyeSearch.SortMode.Distance;
                bullseyeSearch.filterByLoS = false;
            }
            private void OnDisable()
            {
                On.RoR2.CharacterBody.Start -= this.CheckBarrageEnemy;
            }

            /// <summary>
            /// Keeps the master so OnDestroy unsubscribes from that same one.
            /// </summary>
            private void Start()
            {
                CharacterMaster characterMaster = body.master;
                prevMoney = characterMaster.money;
                characterMaster.OnGoldCollected += this.CollectedMoney;
                subscribedMaster = characterMaster;
            }

            private CharacterMaster subscribedMaster;

            private void OnDestroy()
            {
                if (subscribedMaster)
                {
                    subscribedMaster.OnGoldCollected -= this.CollectedMoney;
                }
                subscribedMaster = null;
            }

            private void CollectedMoney(float amount)
            {
                gainedMoney += amount;
            }

            /// <summary>
            /// Say prevMoney is 100, then 30 is picked up and 50 spent, leaving money at 80. Then
            /// 80 - 30 = 50 is below 100, so the 50 difference is reported as spent.
            /// </summary>
            private void Update()
            {
                uint res = (uint)((float)body.master.money - gainedMoney);

                if (res < prevMoney)
                {
                    this.UpdateExtraMissileMoneyCount(prevMoney - res);
                }

                prevMoney = body.master.money;
                gainedMoney = 0;
            }

            /// <summary>
            /// orig runs first so the new body's elite, boss and team state is set before being
            /// read. A match spends a stack now and fires after fireDelay seconds.
            /// </summary>
            private void CheckBarrageEnemy(On.RoR2.CharacterBody.orig_Start orig, CharacterBody self)
            {
                orig.Invoke(self);
                if ((self.isElite || self.isBoss) && body.HasBuff(DLC2Content.Buffs.ExtraBossMissile) && self.teamComponent.teamIndex != body.teamComponent.teamIndex)
                {
                    body.SetBuffCount(DLC2Content.Buffs.ExtraBossMissile.buffIndex, body.GetBuffCount(DLC2Content.Buffs.ExtraBossMissile) - 1);
                    StartCoroutine(BarrageEnemy(self));
                }
            }

            public IEnumerator BarrageEnemy(CharacterBody characterBody)
            {
                yield return new WaitForSeconds(fireDelay);
                FireMissile(characterBody);
            }

            /// <summary>
            /// The 50 cap is checked before each batch of stack buffs, so one batch can pass it.
            /// With a cost of 25, 60 spent and 2 stacks, two loops add 4 buffs and keep 10.
            /// </summary>
            private void UpdateExtraMissileMoneyCount(float amount)
            {
                this.totalMoney += amount;
                uint missileCost = (uint)Run.instance.GetDifficultyScaledCost(warbondsGoldCost.Value);

                while (this.totalMoney >= missileCost && body.GetBuffCount(DLC2Content.Buffs.ExtraBossMissile) < maxBuffCount)
                {
                    for (int i = 0; i < stack; i++)
                    {
                        body.AddBuff(DLC2Content.Buffs.ExtraBossMissile.buffIndex);
                    }
                    this.totalMoney -= missileCost;
                }
            }

            /// <summary>
            /// Returns the highest of up to eight hits within 350 units below, or the input
            /// position when nothing is hit.
            /// </summary>
            private Vector3 MoveTargetToGround(Vector3 target)
            {
                int num = Physics.RaycastNonAlloc(target, traceDirection, hits, 350f, missileCollisionMask, QueryTriggerInteraction.Ignore);
                if (num > 0)
                {
                    Vector3 result = hits[0].point;
                    for (int i = 1; i < num; i++)
                    {
                        if (result.y < hits[i].point.y)
                        {
                            result = hits[i].point;
                        }
                    }

                    return result;
                }
                return target;
            }

            /// <summary>
            /// A target destroyed during the delay falls back to the owner's body. The missile
            /// spawns above the target pointing down with maxDistance 76. MoreMissile adds a second
            /// missile at half damage: with body damage 20 and coefficient 3 that is 60 then 30.
            /// Every prefab component is logged each call.
            /// </summary>
            private void FireMissile(CharacterBody characterBody)
            {
                if (!characterBody)
                {
                    characterBody = body;
                }
                int num = body.inventory ? body.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile) : 0;

                float damageCoeff = Main.GetStackedStats(Main.warbondsDamage.Value, Main.warbondsDamageStack.Value, this.stack);
                float maxDistance = MissileOriginHeight - 4f;

                foreach(Component c in missilePrefab.GetComponentsInChildren(typeof(Component))){
                    Log.Message(c);
                }

                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                {
                    crit = body.RollCrit(),
                    owner = base.gameObject,
                    position = characterBody.gameObject.transform.position + heightOffset,
                    projectilePrefab = missilePrefab,
                    rotation = Util.QuaternionSafeLookRotation(Vector3.down),
                    damage = body.damage * damageCoeff,
                    maxDistance = maxDistance
                };

                ProjectileManager.instance.FireProjectile(fireProjectileInfo);

                if (num > 0)
                {
                    fireProjectileInfo.damage *= 0.5f;
                    fireProjectileInfo.position = characterBody.gameObject.transform.position + heightOffset;
                    ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                }
            }

            /// <summary>
            /// The normalized unit-circle point gives a horizontal offset of length 1 around the
            /// grounded position.
            /// </summary>
            private Vector3 CalculateHitPosition(GameObject target)
            {
                Vector3 vector = this.MoveTargetToGround(target.transform.position);
                Vector2 vector2 = UnityEngine.Random.insideUnitCircle.normalized;
                return vector + new Vector3(vector2.x, 0, vector2.y);
            }
        }
    }
}
