/*
 * Rebalances several top-tier items through hook bodies that the rest of the mod attaches to game
 * methods, plus a shrine behaviour. The IL_ methods use a cursor to find fixed instruction
 * patterns and rewrite constants, locals or branches, and they log a numbered error when a pattern
 * is not found. The On/Func-style methods replace the hooked method's body completely, because
 * none of them ever calls orig. OnEliteDeath and OnDuplicatorDeath take death reports and run only
 * on the server. SonorousWhispersController reacts to a purchase by spawning a randomly picked
 * champion master with an elite affix and stat items scaled by stages cleared.
 */
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using EntityStates.Drone;
using HG;
using RoR2;
using RoR2.Projectile;
using RoR2.Navigation;
using RoR2.Items;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RoR2.Skills;
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using UnityEngine.Events;
using RoR2.UI;
using RoR2.CharacterAI;
using static UnityEngine.ScriptableObject;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class LegendaryItemChanges
        {
            /// <summary>
            /// Loaded synchronously when the class is first initialised, as are the two
            /// Addressables assets below, whose WaitForCompletion calls block until the load is
            /// done.
            /// </summary>
            public static GameObject plantWardPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/DeskplantWard");
            public static SkillDef orphanSkill = Addressables.LoadAssetAsync<SkillDef>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC3_FriendUnit.FriendUnitLovesYou_asset).WaitForCompletion();
            public static GameObject orphanBody = Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_DLC3_FriendUnit.FriendUnitBody_prefab).WaitForCompletion();

            /// <summary>
            /// Holds a reference to a CharacterBody as its owner, set by whoever adds the
            /// component.
            /// </summary>
            public class DeskPlantToken : MonoBehaviour
            {
                public CharacterBody ownerBody;
            }

            public class SonorousWhispersController : MonoBehaviour
            {
                public PurchaseInteraction purchaseInteraction;

                /// <summary>
                /// Needs a PurchaseInteraction on the same GameObject; without one, the AddListener
                /// call throws and the shrine never summons.
                /// </summary>
                private void Start()
                {
                    purchaseInteraction = gameObject.GetComponent<PurchaseInteraction>();
                    purchaseInteraction.onPurchase.AddListener(SummonEliteBoss);
                }

                /// <summary>
                /// Builds the list of eligible bosses from every master in MasterCatalog, then, if
                /// any qualify, announces the use, plays the shrine effect and asks the director to
                /// spawn one of them near the shrine. With an empty list, nothing at all happens:
                /// no chat message, no effect and no spawn.
                /// </summary>
                public void SummonEliteBoss(Interactor interactor)
                {
                    List<CharacterMaster> bosslist = new();

                    foreach (CharacterMaster characterMaster in MasterCatalog.allMasters)
                    {
                        GameObject bodyPrefab = characterMaster.bodyPrefab;
                        if (bodyPrefab)
                        {
                            CharacterBody characterBodyComponent = bodyPrefab.GetComponent<CharacterBody>();
                            // Only masters whose body prefab is a champion are considered, and
                            // they must also carry DeathRewards.
                            if (characterBodyComponent && characterBodyComponent.isChampion)
                            {
                                DeathRewards deathRewards = characterBodyComponent.gameObject.GetComponent<DeathRewards>();

                                bool isEligible = true;
                                // These masters are excluded by name substring, so any master
                                // whose name contains one of these strings is skipped too.
                                if (characterMaster.name.Contains("VultureHunter")) isEligible = false;
                                if (characterMaster.name.Contains("SuperRoboBall")) isEligible = false;
                                if (characterMaster.name.Contains("GildedWurm")) isEligible = false;
                                if (characterMaster.name.Contains("TitanGold")) isEligible = false;
                                if (characterMaster.name.Contains("Brother")) isEligible = false;
                                if (characterMaster.name.Contains("FalseSon")) isEligible = false;
                                // ElectricWorm becomes eligible only once five stages have been
                                // cleared, for example on the sixth stage.
                                if (characterMaster.name.Contains("ElectricWorm") && Run.instance.stageClearCount < 5) isEligible = false;

                                if (deathRewards && isEligible)
                                {
                                    // A new generator is seeded from the run seed XOR the stage
                                    // clear count for every candidate, so each candidate's drop
                                    // table is rolled from the same seed, and the result repeats
                                    // for every use within one stage.
                                    Xoroshiro128Plus rng = new(Run.instance.seed ^ (ulong)Run.instance.stageClearCount);
                                    if (deathRewards.bossDropTable != null)
                                    {
                                        UniquePickup pickup = deathRewards.bossDropTable.GeneratePickup(rng);
                                        // A candidate is kept only if its generated boss drop is
                                        // still available in the run, with an extra rule that
                                        // rejects PickupIndex.none while expansions are waived.
                                        if (Run.instance.IsPickupAvailable(pickup.pickupIndex) && (!ExpansionWaiver.expansionsWaived || pickup.pickupIndex != PickupIndex.none))
                                        {
                                            Log.Message(characterMaster.name);
                                            bosslist.Add(characterMaster);
                                        }
                                    }
                                }
                            }
                        }
                    }

                    if (bosslist.Count > 0)
                    {
                        Chat.SubjectFormatChatMessage subjectFormatChatMessage = new()
                        {
                            subjectAsCharacterBody = interactor.gameObject.GetComponent<CharacterBody>(),
                            baseToken = "BRALERIA_SHRINE_SONOROUS_USE_MESSAGE"
                        };
                        Chat.SendBroadcastChat(subjectFormatChatMessage);

                        GameObject effectPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/ShrineUseEffect");
                        EffectData effectData = new()
                        {
                            origin = base.transform.position,
                            rotation = Quaternion.identity,
                            scale = 1f,
                            color = Color.cyan
                        };
                        EffectManager.SpawnEffect(effectPrefab, effectData, true);

                        // Picks uniformly with Unity's global Random, not with the run's RNG, so
                        // the choice is not reproducible from the run seed.
                        int index = UnityEngine.Random.RandomRangeInt(0, bosslist.Count);
                        SpawnCard summonEliteBossCard = GenerateSpawnCard(bosslist[index]);

                        // Approximate placement tries to put the boss 30 to 50 units away from the
                        // shrine.
                        DirectorPlacementRule placement = new()
                        {
                            placementMode = DirectorPlacementRule.PlacementMode.Approximate,
                            position = base.gameObject.transform.position,
                            minDistance = 30f,
                            maxDistance = 50f
                        };

                        // The request ignores the team member limit and forces the Monster team.
                        // Because the card costs nothing, the spawn does not depend on director
                        // credits.
                        DirectorSpawnRequest directorSpawnRequest = new(summonEliteBossCard, placement, Run.instance.runRNG)
                        {
                            ignoreTeamMemberLimit = true,
                            teamIndexOverride = TeamIndex.Monster,
                            onSpawnedServer = (result) =>
                            {
                                // Everything below runs only on the server, and only when the
                                // spawn succeeded and produced a master with an inventory.
                                if (result.success)
                                {
                                    CharacterMaster bossCharacterMaster = result.spawnedInstance.GetComponent<CharacterMaster>();
                                    if (bossCharacterMaster)
                                    {
                                        Inventory bossInventory = bossCharacterMaster.inventory;
                                        if (bossInventory)
                                        {
                                            CharacterBody bossCharacterBody = bossCharacterMaster.GetBody();

                                            //Give teleport shit
                                            bossInventory.GiveItemPermanent(RoR2Content.Items.TeleportWhenOob, 1);
                                            // These two items are given before the elite equipment
                                            // and the stat boosts, each as a single permanent
                                            // stack.
                                            bossInventory.GiveItemPermanent(RoR2Content.Items.UseAmbientLevel, 1);


                                            //Give one of 4 elite equipments
                                            List<EquipmentIndex> elites = new()
                                            {
                                                RoR2Content.Elites.Ice.eliteEquipmentDef.equipmentIndex,
                                                RoR2Content.Elites.Fire.eliteEquipmentDef.equipmentIndex,
                                                RoR2Content.Elites.Lightning.eliteEquipmentDef.equipmentIndex,
                                                DLC2Content.Elites.Aurelionite.eliteEquipmentDef.equipmentIndex
                                            };

                                            // Each of the four affixes has a 1-in-4 chance, drawn
                                            // from Unity's global Random.
                                            int eliteIndex = UnityEngine.Random.RandomRangeInt(0, elites.Count);
                                            bossInventory.SetEquipmentIndex(elites[eliteIndex], true);


                                            //Give hp and dmg
                                            bossInventory.GiveItemPermanent(RoR2Content.Items.BoostHp, 2 * Run.instance.stageClearCount);
                                            bossInventory.GiveItemPermanent(RoR2Content.Items.BoostDamage, Run.instance.stageClearCount);
                                        }
                                    }
                                }
                            }
                        };
                        DirectorCore.instance.TrySpawnObject(directorSpawnRequest);
                    }
                }

                /// <summary>
                /// Creates a new CharacterSpawnCard ScriptableObject on every summon. Hull and node
                /// graph come from the master's body prefab, so flying bosses use the air graph and
                /// all others use the ground graph.
                /// </summary>
                private SpawnCard GenerateSpawnCard(CharacterMaster master)
                {
                    CharacterBody masterBody = master.bodyPrefab.GetComponent<CharacterBody>();
                    SpawnCard spawnCard = CreateInstance<CharacterSpawnCard>();
                    spawnCard.sendOverNetwork = true;
                    spawnCard.prefab = MasterCatalog.GetMasterPrefab(master.masterIndex);
                    spawnCard.hullSize = masterBody.hullClassification;
                    spawnCard.nodeGraphType = masterBody.isFlying ? MapNodeGroup.GraphType.Air : MapNodeGroup.GraphType.Ground;
                    spawnCard.directorCreditCost = 0;
                    // The elite affix is applied by hand in onSpawnedServer instead of through
                    // this card's elite rules.
                    spawnCard.eliteRules = SpawnCard.EliteRules.ArtifactOnly;
                    // Nodes flagged NoCharacterSpawn are never chosen; no node flags are required.
                    spawnCard.forbiddenFlags = NodeFlags.NoCharacterSpawn;
                    spawnCard.requiredFlags = NodeFlags.None;
                    spawnCard.name = "GalvoVel" + master.name;
                    return spawnCard;
                }
            }

            /// <summary>
            /// Reseeded from the run's treasure RNG at the start of every OnDuplicatorDeath call,
            /// so one seed value is drawn per death even when no drop follows.
            /// </summary>
            private Xoroshiro128Plus rng;

            /// <summary>
            /// Matches the HeadHunter load, the call that follows it and the store into a local,
            /// then rewrites the next 3f and 5f float constants after that point to 0.
            /// </summary>
            public void IL_EliteDeath(ILContext il)
            {
                var cursor = new ILCursor(il);
                var moveBefore = MoveType.Before;
                int localIndex = -1;

                // AfterLabel puts the cursor in front of the ldsfld, so the emitted code takes
                // over any labels that pointed at it.
                if (cursor.TryGotoNext(MoveType.AfterLabel,
                         x => x.MatchLdsfld(typeof(RoR2Content.Items), "HeadHunter"),
                         x => x.MatchCallvirt(out _),
                         x => x.MatchStloc(out localIndex)))
                {
                    Instruction target = cursor.Next;

                    // Writes 0 into the local that the matched sequence stores to, then jumps to
                    // the original HeadHunter load.
                    cursor.Emit(OpCodes.Ldc_I4, 0);
                    cursor.Emit(OpCodes.Stloc, localIndex);
                    cursor.Emit(OpCodes.Br, target);

                    if (cursor.TryGotoNext(moveBefore,
                             x => x.MatchLdcR4(3f)))
                    {
                        // Only the first 3f after the matched sequence is changed; any later 3f
                        // constants keep their value.
                        cursor.Next.Operand = 0.0f;

                        if (cursor.TryGotoNext(moveBefore,
                                 x => x.MatchLdcR4(5f)))
                        {
                            cursor.Next.Operand = 0.0f;
                        }
                        else
                        {
                            Log.Error(il.Method.Name + " Hook 3 failed!");
                        }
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
            /// Replaces the hooked firing method: orig is never called, and one projectile is fired
            /// with the given info.
            /// </summary>
            public static void OnMissileFire(Action<FireProjectileInfo> orig, FireProjectileInfo fireProjectileInfo)
            {
                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
            }

            /// <summary>
            /// Returns 1 for every count and never calls orig.
            /// </summary>
            public static float OnMissileDamage( Func<int, float> orig, int moreMissileCount)
            {
                return 1;
            }

            /// <summary>
            /// Inserts a check before the FireProjectile call. It assumes argument 1 is the
            /// attacker's CharacterBody.
            /// </summary>
            public void IL_FireMissile(ILContext il)
            {
                var cursor = new ILCursor(il);

                if (cursor.TryGotoNext(MoveType.AfterLabel,
                             x => x.MatchCallvirt(typeof(ProjectileManager), "FireProjectile")))
                {
                    // Keeps the FireProjectile call instruction as the branch target before the
                    // cursor moves back.
                    Instruction fireProjectileCall = cursor.Next;

                    // Moves back three instructions so the check sits in front of the three
                    // instructions that come just before the call.
                    cursor.Index -= 3;

                    cursor.Emit(OpCodes.Ldarg_1);
                    cursor.EmitDelegate<Func<CharacterBody, int>>((attackerBody) =>
                    {
                        // A body without an inventory counts as 0 MoreMissile, which makes the
                        // code fall through.
                        return attackerBody.inventory ? attackerBody.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile) : 0;
                    });

                    cursor.Emit(OpCodes.Ldc_I4_0);

                    // With at least one effective MoreMissile, control jumps straight to the
                    // FireProjectile call and skips those three instructions; with 0, the original
                    // path runs unchanged.
                    cursor.Emit(OpCodes.Bgt, fireProjectileCall);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            /// <summary>
            /// Finds the GetMoreMissileDamageMultiplier call, then the next ldc.i4 3, then the next
            /// store to a local, and overwrites that local right after it is stored.
            /// </summary>
            public void IL_VoidFireMissile(ILContext il)
            {
                var cursor = new ILCursor(il);
                var moveBefore = MoveType.Before;

                if (cursor.TryGotoNext(MoveType.AfterLabel, x => x.MatchCall(typeof(MissileUtils), "GetMoreMissileDamageMultiplier")))
                {
                    if (cursor.TryGotoNext(moveBefore,
                            x => x.MatchLdcI4(3)))
                    {
                        int loc = -1;
                        if (cursor.TryGotoNext(moveBefore,
                            x => x.MatchStloc(out loc)))
                        {
                            cursor.Index++;
                            // Assumes local 1 holds the attacker's CharacterBody.
                            cursor.Emit(OpCodes.Ldloc_1);

                            cursor.EmitDelegate<Func<CharacterBody, int>>((attackerBody) =>
                            {
                                // With an inventory holding at least one effective MoreMissile the
                                // value becomes 2, otherwise 1, whatever the original code stored
                                // there.
                                if (attackerBody.inventory != null)
                                {
                                    int moreMissileCount = attackerBody.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile);
                                    if (moreMissileCount > 0)
                                    {
                                        return 2;
                                    }
                                }

                                return 1;
                            });

                            cursor.Emit(OpCodes.Stloc, loc);
                        }
                        else
                        {
                            Log.Error(il.Method.Name + " Hook 3 failed!");
                        }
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
            /// Inserts a return right before the second FireProjectile call. With AfterLabel, any
            /// branch that targeted that call reaches the return instead.
            /// </summary>
            public void IL_DroneWeaponFireMissile(ILContext il)
            {
                var cursor = new ILCursor(il);
                var moveAfterLabel = MoveType.AfterLabel;

                if (cursor.TryGotoNext(moveAfterLabel,
                            x => x.MatchCallvirt(typeof(ProjectileManager), "FireProjectile")))
                {
                    if (cursor.TryGotoNext(moveAfterLabel,
                            x => x.MatchCallvirt(typeof(ProjectileManager), "FireProjectile")))
                    {
                        cursor.Emit(OpCodes.Ret);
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
            /// Applies the same edit as IL_DroneWeaponFireMissile to this method: it returns before
            /// the second FireProjectile call.
            /// </summary>
            public void IL_DroneCommandFireMissile(ILContext il)
            {
                var cursor = new ILCursor(il);
                var moveAfterLabel = MoveType.AfterLabel;

                if (cursor.TryGotoNext(moveAfterLabel,
                            x => x.MatchCallvirt(typeof(ProjectileManager), "FireProjectile")))
                {
                    if (cursor.TryGotoNext(moveAfterLabel,
                            x => x.MatchCallvirt(typeof(ProjectileManager), "FireProjectile")))
                    {
                        cursor.Emit(OpCodes.Ret);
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
            /// Recomputes the meteor damage without calling orig. For example, with itemCount 3 and
            /// overspillCoefficient 2, the bonus is 2 × (runicBonusDamage + 2 ×
            /// stackBonusDamageFromOverspill); that is added to baseDamage, capped at
            /// meteorDamageThreshold, and multiplied by the attacker's damage.
            /// </summary>
            public float OnRunicDamage(On.RoR2.MeteorAttackOnHighDamageBodyBehavior.orig_CalculateDamage orig, MeteorAttackOnHighDamageBodyBehavior self, int overspillCoefficient, int itemCount)
            {
                // With a single item, (itemCount - 1) is 0, so only the configured base bonus
                // applies.
                float stackBonusDamageFromOverspill = MeteorAttackOnHighDamageUtil.stackBonusDamageFromOverspill * (itemCount - 1);
                float baseBonusDamageFromOverspill = LegendaryConfigs.runicBonusDamage.Value + stackBonusDamageFromOverspill;
                float overspillBonusDamage = (float)overspillCoefficient * baseBonusDamageFromOverspill;
                float damageCoefficient = MeteorAttackOnHighDamageUtil.baseDamage + overspillBonusDamage;
                if (damageCoefficient > MeteorAttackOnHighDamageUtil.meteorDamageThreshold)
                {
                    damageCoefficient = MeteorAttackOnHighDamageUtil.meteorDamageThreshold;
                }

                return self.attackerBody.damage * damageCoefficient;
            }

            /// <summary>
            /// Replaces the per-tick update and runs only on the server. It keeps Ready and
            /// Cooldown from both being present: Ready is granted when neither buff is present and
            /// removed when both are.
            /// </summary>
            public void OnRaincoatUpdate(On.RoR2.Items.ImmuneToDebuffBehavior.orig_FixedUpdate orig, ImmuneToDebuffBehavior self)
            {
                if (!NetworkServer.active)
                {
                    return;
                }
                // Cleared on every tick, and orig is never called.
                self.isProtected = false;
                bool hasCooldown = self.body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffCooldown);
                bool hasReady = self.body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffReady);
                if (!hasCooldown && !hasReady)
                {
                    self.body.AddBuff(DLC1Content.Buffs.ImmuneToDebuffReady);
                }
                if (hasReady & hasCooldown)
                {
                    self.body.RemoveBuff(DLC1Content.Buffs.ImmuneToDebuffReady);
                }
            }

            /// <summary>
            /// Triggers only while the body has the Ready buff and a health component. Ready is
            /// then consumed and exchanged for a barrier worth raincoatBarrier × full combined
            /// health, an Immune buff lasting raincoatDuration, and a Cooldown buff lasting the
            /// scaled cooldown plus raincoatDuration. Because Cooldown always outlasts Immune,
            /// OnRaincoatUpdate cannot restore Ready while Immune is active.
            /// </summary>
            public bool OnRaincoatOverride(On.RoR2.Items.ImmuneToDebuffBehavior.orig_TryApplyOverride orig, CharacterBody body)
            {
                CharacterBody characterBody = body.AsValidOrNull();
                ImmuneToDebuffBehavior behavior = characterBody ? characterBody.GetComponent<ImmuneToDebuffBehavior>() : null;
                if (behavior)
                {
                    if (body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffReady) && behavior.healthComponent)
                    {
                        behavior.healthComponent.AddBarrier(LegendaryConfigs.raincoatBarrier.Value * behavior.healthComponent.fullCombinedHealth);
                        body.RemoveBuff(DLC1Content.Buffs.ImmuneToDebuffReady);

                        // The effect asset is loaded synchronously on every trigger.
                        EffectManager.SimpleImpactEffect(Addressables.LoadAssetAsync<GameObject>("RoR2/DLC1/ImmuneToDebuff/ImmuneToDebuffEffect.prefab").WaitForCompletion(), body.corePosition, Vector3.up, true);
                        // RemoveBuff takes off one stack, so the cooldown is applied only if no
                        // Ready stack is left and the body has an inventory.
                        if (!body.HasBuff(DLC1Content.Buffs.ImmuneToDebuffReady) && body.inventory)
                        {

                            int itemCount = body.inventory.GetItemCountEffective(DLC1Content.Items.ImmuneToDebuff);
                            // The base cooldown is divided by a stack-dependent divisor worked out
                            // from raincoatCooldownStack and the effective item count.
                            float cooldownDuration = LegendaryConfigs.raincoatCooldownTime.Value / Utils.ConvertReductionIntoStackingDivision(LegendaryConfigs.raincoatCooldownStack.Value, itemCount);

                            body.AddTimedBuff(DLC1Content.Buffs.ImmuneToDebuffCooldown, cooldownDuration + LegendaryConfigs.raincoatDuration.Value);
                            body.AddTimedBuff(RoR2Content.Buffs.Immune, LegendaryConfigs.raincoatDuration.Value);
                        }
                    }
                }
                // Returns false whether or not the protection fired.
                return false;
            }

            /// <summary>
            /// Server-only. When an elite dies and the attacker's master has at least one effective
            /// HeadHunter, the attacker gains a share of max health plus max shield, either as
            /// healing or as barrier, and may also get the elite's equipment as a drop.
            /// </summary>
            private void OnEliteDeath(DamageReport report)
            {
                if (!NetworkServer.active) return;

                CharacterBody body = report.victimBody;
                if (!body.isElite) return;

                CharacterBody attackerBody = report.attackerBody;
                CharacterMaster attackerMaster = report.attackerMaster;
                Inventory inventory = attackerMaster ? attackerMaster.inventory : null;
                if (!inventory) return;

                int headHunterCount = inventory.GetItemCountEffective(RoR2Content.Items.HeadHunter);
                if (!(headHunterCount > 0)) return;

                // For example, 400 max health, 100 max shield and a percent of 0.1 give 50.
                float heal = (attackerBody.maxHealth + attackerBody.maxShield) * LegendaryConfigs.vultureHealPercent.Value;
                // The healing path passes the damage's proc chain mask; the barrier path adds the
                // same amount as barrier instead.
                if (LegendaryConfigs.vultureHeal.Value) attackerBody.healthComponent.Heal(heal, report.damageInfo.procChainMask, true);
                else attackerBody.healthComponent.AddBarrier(heal);

                EquipmentIndex eliteEquipmentIndex = EquipmentIndex.None;
                EquipmentDef equipmentDef = null;
                if (body.equipmentSlot)
                {
                    eliteEquipmentIndex = body.equipmentSlot.equipmentIndex;
                    equipmentDef = EquipmentCatalog.GetEquipmentDef(eliteEquipmentIndex);
                    // The drop roll is skipped when the slot holds no valid equipment and when it
                    // holds EliteVoidEquipment; the heal has already been applied in both cases.
                    if (!equipmentDef) return;
                    if (eliteEquipmentIndex.Equals(EquipmentCatalog.FindEquipmentIndex("EliteVoidEquipment"))) return;

                    // The chance grows linearly with stacks: 2 HeadHunter at a drop chance of 5
                    // gives 10. Util.CheckRoll treats this as a percentage and applies the
                    // attacker master's luck.
                    float equipChance = headHunterCount * LegendaryConfigs.vultureDropChance.Value;

                    if (Util.CheckRoll(equipChance, attackerMaster))
                    {
                        PickupDropletController.CreatePickupDroplet(PickupCatalog.FindPickupIndex(eliteEquipmentIndex), report.victimBody.corePosition, Vector3.up * 20f);
                    }
                }
            }

            /// <summary>
            /// Server-only. When the attacker holds at least one effective Duplicator and the
            /// victim has both a master and a body, it rolls a flat chance to drop one pickup from
            /// DroneJunk.Surprise's table at the victim's position.
            /// </summary>
            private void OnDuplicatorDeath(DamageReport report)
            {
                if (!NetworkServer.active) return;

                rng = new Xoroshiro128Plus(Run.instance.treasureRng.nextUlong);

                CharacterBody attackerBody = report.attackerBody;
                if (!attackerBody) return;
                Inventory inventory = attackerBody.inventory;
                if (!inventory) return;

                int duplicatorCount = inventory.GetItemCountEffective(DLC3Content.Items.Duplicator);
                if (!(duplicatorCount > 0)) return;

                if (!report.victimMaster || !report.victimBody) return;

                // The chance does not scale with the Duplicator count; the count only gates the
                // roll.
                float dropChance = LegendaryConfigs.duplicatorDropChance.Value;

                PickupDropTable dropTable = DroneJunk.Surprise.dropTable;
                // A missing drop table skips the drop after the roll has been made.
                if (Util.CheckRoll(dropChance, report.attackerMaster) && dropTable)
                {
                    PickupIndex pickupIndex = dropTable.GeneratePickup(rng).pickupIndex;
                    // The dropped pickup carries a decayValue of 1.
                    UniquePickup newPickup = new(pickupIndex)
                    {
                        decayValue = 1f
                    };
                    PickupDropletController.CreatePickupDroplet(newPickup, report.victimBody.corePosition, Vector3.up * 20f);
                }
            }

            /// <summary>
            /// Replaces the first ldc.i4 10 in the hooked method with the configured
            /// duplicatorDuration; later 10 constants are left as they are.
            /// </summary>
            public void IL_Duplicator(ILContext il)
            {
                var cursor = new ILCursor(il);

                if (cursor.TryGotoNext(MoveType.Before,
                            x => x.MatchLdcI4(10)))
                {
                    cursor.Next.Operand = LegendaryConfigs.duplicatorDuration.Value;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            /// <summary>
            /// Skips to the first GiveItemPermanent call, then sets the next two ldc.r4 1 constants
            /// after it to 0. Both must be found, or the numbered error is logged and the method is
            /// left partly edited.
            /// </summary>
            public void IL_GrantTempItem(ILContext il)
            {
                var cursor = new ILCursor(il);
                var moveBefore = MoveType.Before;

                if (cursor.TryGotoNext(moveBefore,
                            x => x.MatchCallvirt(typeof(Inventory), "GiveItemPermanent")))
                {
                    if (cursor.TryGotoNext(moveBefore,
                                x => x.MatchLdcR4(1)))
                    {
                        cursor.Next.Operand = 0f;

                        if (cursor.TryGotoNext(moveBefore,
                                x => x.MatchLdcR4(1)))
                        {
                            cursor.Next.Operand = 0f;
                        }
                        else
                        {
                            Log.Error(il.Method.Name + " Hook 3 failed!");
                        }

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
            /// Replaces the getter body, returning null without calling orig, so no ItemDef is
            /// supplied.
            /// </summary>
            public ItemDef RemoveItemBehaviour(Func<ItemDef> orig)
            {
                return null;
            }
        }
    }
}
