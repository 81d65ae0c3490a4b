/*
 * Changes item, shrine and experience rules in the game through MonoMod IL hooks, On hooks, death
 * handlers and per-body item behaviours, all on the partial Main class. Most IL hooks move a
 * cursor to an instruction pattern and then either overwrite a constant operand with a config
 * value or splice in a delegate. When a pattern is not found, the hook logs which step failed and
 * leaves the rest of that method as it was. Death handlers return early unless
 * NetworkServer.active, then add buffs or spawn pickup droplets. The static fields load assets
 * with blocking Addressables calls when the class is initialised.
 */
using System;
using System.Collections.Generic;
using HG;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using R2API;
using RoR2;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using static RoR2.GenericPickupController;
using static RoR2.RoR2Content.Items;

namespace GalvoVel.Changes
{
    public partial class Main
    {
        /// <summary>
        /// First finds the local that stores the product with TeamDef.friendlyFireScaling (loc1).
        /// Then it finds the inventory truth check on the master whose fall-through path loads
        /// local 4. The inserted code multiplies loc1 by an elite-only factor on that path, then
        /// jumps back to the ldloc 4.
        /// </summary>
        public void IL_EliteDamage(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            int loc1 = -1;
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdfld(typeof(TeamDef), nameof(TeamDef.friendlyFireScaling)),
                x => x.MatchMul(),
                x => x.MatchStloc(out loc1)))
            {
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchCallvirt<CharacterMaster>("get_inventory"),
                    x => x.MatchCall<UnityEngine.Object>("op_Implicit"),
                    x => x.MatchBrfalse(out _),
                    x => x.MatchLdloc(4)
                    ))
                {
                    // The match ends after ldloc 4, so stepping back one puts the cursor just
                    // before it. Code emitted here runs only after the brfalse has fallen through.
                    c.Index -= 1;
                    var skiplabel = c.Next;
                    c.Emit(OpCodes.Ldarg_0);
                    // Arg 0 is the HealthComponent being hit and local 1 is taken as the
                    // attacker's CharacterMaster. The delegate consumes both and leaves a float
                    // multiplier on the stack.
                    c.Emit(OpCodes.Ldloc_1);
                    c.EmitDelegate<Func<HealthComponent, CharacterMaster, float>>((self, characterMaster) =>
                    {
                        // The factors compound. For example, AP rounds at 0.2 with 2 stacks gives
                        // 1.4, and vulture at 0.1 with 1 stack and the victim above half health
                        // gives 1.4 × 1.1 = 1.54. A non-elite victim always gets 1.
                        float eliteTotal = 1.0f;
                        int NoobCpuItem = characterMaster.inventory.GetItemCountEffective(BossDamageBonus);
                        int VultureItem = characterMaster.inventory.GetItemCountEffective(HeadHunter);

                        if (self.body.isElite)
                        {
                            if (apRoundsEnable.Value)
                            {
                                // The AP rounds bonus skips bosses even when they are elite.
                                if (NoobCpuItem > 0 && !self.body.isBoss)
                                {
                                    eliteTotal *= (1.0f + apRoundsEliteDamage.Value * NoobCpuItem);
                                }
                            }

                            if (vultureEnable.Value)
                            {
                                // Vulture applies only while combined health is strictly above
                                // half of full combined health.
                                if (VultureItem > 0 && self.combinedHealth > (self.fullCombinedHealth * 0.5f))
                                {
                                    eliteTotal *= (1.0f + vultureEliteDamage.Value * VultureItem);
                                }
                            }
                        }
                        return eliteTotal;
                    });
                    // Multiplies the returned factor into the saved local and stores it back, so
                    // later code reads the scaled value.
                    c.Emit(OpCodes.Ldloc, loc1);
                    c.Emit(OpCodes.Mul);
                    c.Emit(OpCodes.Stloc, loc1);
                    c.Emit(OpCodes.Br, skiplabel);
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
        /// Replaces the bool returned by the first HasBuff(MeatRegenBoost) call in the method. The
        /// original result is popped and arg 0, taken as the CharacterBody, is tested against the
        /// MeatBuff field instead. This keeps the stack shape the same for whatever used the old
        /// result.
        /// </summary>
        public void IL_MeatEffect(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.After,
                 x => x.MatchLdsfld(typeof(JunkContent.Buffs), "MeatRegenBoost"),
                 x => x.MatchCall(typeof(CharacterBody), nameof(CharacterBody.HasBuff))
               ))
            {
                c.Emit(OpCodes.Pop);
                c.Emit(OpCodes.Ldarg_0);
                c.EmitDelegate<Func<CharacterBody, bool>>(delegate (CharacterBody self) {
                    return self.HasBuff(MeatBuff);
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
        // Meat Nugget
        private void OnMeatDeath(DamageReport report)
        {
            if (!NetworkServer.active) return;
            CharacterBody attackerBody = report.attackerBody;
            if (!attackerBody) return;
            Inventory inventory = attackerBody.inventory;
            if (!inventory) return;
            int count = inventory.GetItemCountEffective(RoR2Content.Items.FlatHealth);
            if (count > 0)
            {
                float duration = GetStackedStats(meatDuration.Value, meatDurationStack.Value, count);
                int max = GetStackedStatsInt(meatMax.Value, meatMaxStack.Value, count);
                attackerBody.AddTimedBuff(MeatBuff, duration, max);
            }
        }

        /// <summary>
        /// Swaps the first ldc.i4 3 in the patched method for the configured burn value. Later uses
        /// of 3 stay untouched.
        /// </summary>
        public void IL_StrengthenBurn(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.Before,
                 x => x.MatchLdcI4(3)
               ))
            {
                c.Next.Operand = ignitionBurnBonus.Value;
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        /// <summary>
        /// Runs on each server-side death. The rng field is re-seeded from the run's treasureRng
        /// before any other check, so every death draws one value from treasureRng whether or not
        /// anything drops.
        /// </summary>
        private void OnDuplicatorDeath(DamageReport report)
        {
            if (!NetworkServer.active) return;
            rng = new Xoroshiro128Plus(Run.instance.treasureRng.nextUlong);
            CharacterBody attackerBody = report.attackerBody;
            if (!attackerBody) return;
            Inventory inventory = attackerBody.inventory;
            if (!inventory) return;
            int count = inventory.GetItemCountEffective(DLC3Content.Items.Duplicator);
            if (!(count > 0)) return;
            if (!report.victimMaster || !report.victimBody) return;

            PickupDropTable multiShopEquipmentDropTable = EntityStates.Drone.DroneJunk.Surprise.dropTable;
            // The roll uses the attacker master, so that master's luck feeds Util.CheckRoll. The
            // drop table comes from the drone junk surprise state and must be present for a pickup
            // to spawn.
            if (Util.CheckRoll(duplicatorDropChance.Value, report.attackerMaster) && multiShopEquipmentDropTable)
            {
                PickupIndex pickupIndex = multiShopEquipmentDropTable.GeneratePickup(rng).pickupIndex;
                // Launches the rolled pickup upward from the victim's core position, with
                // decayValue set to 1.
                PickupDropletController.CreatePickupDroplet(new UniquePickup(pickupIndex)
                {
                    decayValue = 1f
                }, report.victimBody.corePosition, Vector3.up * 20f);
            }
        }

        /// <summary>
        /// Only the first ldc.i4 10 is replaced by the configured duration.
        /// </summary>
        public void IL_Duplicator(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.Before,
                 x => x.MatchLdcI4(10)
               ))
            {
                c.Next.Operand = duplicatorDuration.Value;
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        /// <summary>
        /// Anchors on the GiveItemPermanent call, then sets the next two ldc.r4 1.0 constants after
        /// it to 0. If the second constant is not found, the first one is still changed.
        /// </summary>
        public void IL_GrantTempItem(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.Before,
                x => x.MatchCallvirt(typeof(Inventory), "GiveItemPermanent")
                ))
            {
                if (c.TryGotoNext(MoveType.Before,
                    x => x.MatchLdcR4(1.0f)
                    ))
                {
                    c.Next.Operand = 0f;
                    if (c.TryGotoNext(MoveType.Before,
                        x => x.MatchLdcR4(1.0f)
                        ))
                    {
                        c.Next.Operand = 0f;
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
        /// Makes two independent passes over the shrine method. The second pass starts a fresh
        /// cursor, so it still runs when the first pass fails.
        /// </summary>
        public void IL_ChanceShrine(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.Before,
                 x => x.MatchLdcI4(30)
               ))
            {
                // The cast truncates the config value, for example 12.9 becomes 12.
                c.Next.Operand = (int)chanceDollUpgrade.Value;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdloc(5)
                    ))
                {
                    // Whatever is consumed after the next load of local 5 now sees 0 instead of
                    // that local.
                    c.Emit(OpCodes.Pop);
                    c.Emit(OpCodes.Ldc_I4, 0);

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

            c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.After,
                 x => x.MatchBr(out _),
                 x => x.MatchLdarg(0),
                 x => x.MatchLdcI4(0),
                 x => x.MatchStfld(typeof(ShrineChanceBehavior), nameof(ShrineChanceBehavior.chanceDollWin))
               ))
            {
                // After the match the cursor sits past the stfld. Moving back two places it
                // between ldarg.0 and ldc.i4 0. The void delegate consumes its own three
                // arguments, so the original ldarg.0 remains on the stack for the stfld of
                // chanceDollWin.
                c.Index -= 2;
                c.Emit(OpCodes.Ldarg_0);
                // Local 1 is passed as the interacting CharacterBody and local 2 as its Inventory.
                c.Emit(OpCodes.Ldloc_1);
                c.Emit(OpCodes.Ldloc_2);
                c.EmitDelegate<Action<ShrineChanceBehavior, CharacterBody, Inventory>>((self, component, inventory) =>
                {
                    if (inventory.GetItemCountEffective(DLC2Content.Items.ExtraShrineItem) > 0)
                    {
                        // The chance grows linearly with stacks. For example, 2 stacks with
                        // chanceDollScrap at 15 gives a 30 percent roll, and the activator's
                        // master supplies luck.
                        if (Util.CheckRoll((float)(inventory.GetItemCountEffective(DLC2Content.Items.ExtraShrineItem) * chanceDollScrap.Value), component.master))
                        {
                            // On success it drops one white scrap forward from the shrine's
                            // droplet origin, plays a sound on the activator and spawns the
                            // jackpot effect with transmit set to true.
                            PickupDropletController.CreatePickupDroplet(new CreatePickupInfo
                            {
                                pickupIndex = PickupCatalog.FindPickupIndex(ScrapWhite.itemIndex)
                            }, self.dropletOrigin.position, self.dropletOrigin.forward * 20f);
                            Util.PlaySound("Play_ui_artifact_delusion_success", component.gameObject);
                            EffectManager.SpawnEffect(self.effectPrefabShrineRewardJackpotVFX, new EffectData
                            {
                                origin = self.transform.position,
                                rotation = Quaternion.identity,
                                scale = 1f,
                                color = Color.white
                            }, true);
                        }
                    }
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 3 failed!");
            }
        }

        /// <summary>
        /// Only the first ldc.r4 1 in the method takes the configured timer value.
        /// </summary>
        public void IL_NotMoving(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.Before,
                 x => x.MatchLdcR4(1)
               ))
            {
                c.Next.Operand = bungusTimer.Value;
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        /// <summary>
        /// Lets the original compute its values first, then overwrites both outputs. For example,
        /// with 3 items, lanternAlly 3, lanternAllyStack 1, lanternRadius 20 and lanternRadiusStack
        /// 5, the cap is 3 + 2 × 1 = 5 and the diameter is 20 + 2 × 5 = 30. A single item gives the
        /// base values.
        /// </summary>
        public void OnLanternUpdate(On.RoR2.AttackSpeedPerNearbyCollider.orig_UpdateValues orig, AttackSpeedPerNearbyCollider self, int itemCount, out float diameter)
        {
            orig(self, itemCount, out diameter);
            self.maxCharacterCount = lanternAlly.Value + (itemCount - 1) * lanternAllyStack.Value;
            diameter = lanternRadius.Value + (itemCount - 1f) * lanternRadiusStack.Value;
        }

        public void OnLanternStart(On.RoR2.AttackSpeedPerNearbyCollider.orig_Start orig, AttackSpeedPerNearbyCollider self)
        {
            // Set before orig so the original Start already sees the half-second sync interval.
            self.syncInterval = 0.5f;
            orig(self);
        }

        /// <summary>
        /// Looks for the two speed constants only after the buff field load, so earlier 0.035 or
        /// 0.065 literals are left alone.
        /// </summary>
        public void IL_Lantern(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.Before,
                 x => x.MatchLdsfld(typeof(DLC2Content.Buffs).GetField("AttackSpeedPerNearbyAllyOrEnemyBuff"))
               ))
            {
                if (c.TryGotoNext(MoveType.Before,
                     x => x.MatchLdcR4(0.035f)
                   ))
                {
                    c.Next.Operand = lanternSpeedStack.Value;
                    if (c.TryGotoNext(MoveType.Before,
                        x => x.MatchLdcR4(0.065f)
                       ))
                    {
                        // The two constants are chosen so their sum equals lanternSpeed. For
                        // example, lanternSpeed 0.1 with stack 0.04 writes 0.06 here.
                        c.Next.Operand = lanternSpeed.Value - lanternSpeedStack.Value;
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
        /// Static and shared by every Main instance, and nothing in this code removes entries.
        /// </summary>
        public static List<WarbannerToken> warbannerInstances = new List<WarbannerToken>();

        /// <summary>
        /// Counts time since it was added, in seconds. Inside FixedUpdate, Unity's Time.deltaTime
        /// returns the fixed step.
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
        /// Both matches must succeed, in order, and the splice goes right after the first SetStun
        /// call that follows SimpleImpactEffect. Arg 1 is the DamageReport and local 3 is passed as
        /// the stun grenade count.
        /// </summary>
        public void IL_StunDamage(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(MoveType.After,
                  x => x.MatchCallOrCallvirt(typeof(EffectManager), "SimpleImpactEffect")
                ) && c.TryGotoNext(MoveType.After,
                     x => x.MatchCallOrCallvirt<SetStateOnHurt>("SetStun")
                   ))
            {
                c.Emit(OpCodes.Ldarg, 1);
                c.Emit(OpCodes.Ldloc, 3);
                c.EmitDelegate<Action<DamageReport, int>>((damageReport, stunGrenadeCount) =>
                {
                    if (NetworkServer.active && damageReport.attackerBody)
                    {
                        // The extra hit deals stunGrenadeDamage times the attacker's damage stat
                        // and copies the crit flag. Its proc coefficient is 0, so the hit itself
                        // triggers no procs. It is then routed through OnHitEnemy and OnHitAll so
                        // global on-hit handling still sees it.
                        DamageInfo damageInfo = new DamageInfo
                        {
                            attacker = damageReport.attacker,
                            crit = damageReport.damageInfo.crit,
                            damage = (stunGrenadeDamage.Value * damageReport.attackerBody.damage),
                            damageColorIndex = DamageColorIndex.Bleed,
                            inflictor = damageReport.attacker,
                            position = damageReport.damageInfo.position,
                            procCoefficient = 0f
                        };
                        damageReport.victim.TakeDamage(damageInfo);
                        GlobalEventManager.instance.OnHitEnemy(damageInfo, damageReport.victim.gameObject);
                        GlobalEventManager.instance.OnHitAll(damageInfo, damageReport.victim.gameObject);
                    }
                });
            }

        }

        public void OnAwardExperience(On.RoR2.ExperienceManager.orig_AwardExperience orig, ExperienceManager self, Vector3 origin, CharacterBody body, ulong amount)
        {
            // Only bodies holding OnLevelUpFreeUnlock get reduced experience. The reduction count
            // is the party-wide solitude total, not this body's stack.
            if (body != null && body.inventory != null && body.inventory.GetItemCountEffective(DLC2Content.Items.OnLevelUpFreeUnlock) >= 1)
            {
                ulong baseExp = amount;
                ulong finalExp = amount;

                // Each solitude removes a share of what is left until the amount falls to half the
                // original, then removes a share of the original, clamped at 0. For example, with
                // amount 100, solitudeExp 0.25 and 4 solitudes: 100→75→56→42, and the fourth step
                // removes 25, leaving 17.
                for (int i = 0, n = TeamManager.LongstandingSolitudesInParty(); i < n; i++)
                {
                    if (finalExp > baseExp / 2)
                    {
                        finalExp -= (ulong)Math.Ceiling(finalExp * solitudeExp.Value);
                    }
                    else
                    {
                        ulong reduction = (ulong)Math.Ceiling(baseExp * solitudeExp.Value);
                        finalExp = reduction < finalExp ? finalExp - reduction : 0;
                    }
                }

                orig(self, origin, body, finalExp);
            }
            else
            {
                orig(self, origin, body, amount);
            }
        }

        public float OnItemCostScale(On.RoR2.TeamManager.orig_GetLongstandingSolitudeItemCostScale orig)
        {
            // Ignores orig entirely. For example, 2 solitudes with solitudeCost 0.5 gives a scale
            // of 2.
            float num = 1f + TeamManager.LongstandingSolitudesInParty() * solitudeCost.Value;
            return num;
        }

        /// <summary>
        /// Adds one EmbryoBuff stack each interval until the body reaches the stacked cap. At the
        /// cap the stopwatch stops growing but keeps its value, so the next stack comes sooner once
        /// the count drops.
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
                int max = GetStackedStatsInt(planulaMax.Value, planulaMaxStack.Value, stack);
                if ((bool)body && body.GetBuffCount(EmbryoBuff) < max && stack > 0)
                {
                    stopwatch += Time.fixedDeltaTime;
                    if (stopwatch >= interval)
                    {
                        body.SetBuffCount(EmbryoBuff.buffIndex, body.GetBuffCount(EmbryoBuff) + 1);
                        stopwatch = 0f;
                        // Recomputed after each grant, so a stack change takes effect only after
                        // the next buff is added. Start supplies the first value.
                        UpdateInterval();
                    }
                }
            }

            public void UpdateInterval()
            {
                float multiplier = ConvertReductionIntoStackingDivision(planulaIntervalStack.Value, stack);
                interval = planulaInterval.Value / multiplier;
            }
        }

        /// <summary>
        /// Every 0.25 seconds, sets ChronoRechargeBuff to the number of nearby enemies carrying
        /// Slow60. When none qualify, this sets the count to 0.
        /// </summary>
        public class NewChronoBehaviour : CharacterBody.ItemBehavior
        {
            /// <summary>
            /// Static, so every instance shares one tick length.
            /// </summary>
            private static float interval = 0.25f;

            private float stopwatch;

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
                    List<HurtBox> candidatesHit = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                    if (sphereSearch != null)
                    {
                        sphereSearch.radius = chronoRadius.Value;
                        sphereSearch.mask = LayerIndex.entityPrecise.mask;
                        sphereSearch.origin = transform.position;
                        sphereSearch.RefreshCandidates();
                        TeamMask mask = TeamMask.GetEnemyTeams(body.teamComponent.teamIndex);
                        // Distinct hurtbox entities keep each enemy to one count, and the team
                        // mask drops the holder's own team.
                        sphereSearch.FilterCandidatesByDistinctHurtBoxEntities().OrderCandidatesByDistance().FilterCandidatesByHurtBoxTeam(mask)
                            .GetHurtBoxes(candidatesHit);
                        sphereSearch.ClearCandidates();
                    }
                    int numObjectsHit = 0;
                    foreach (HurtBox hurtBox in candidatesHit)
                    {
                        if ((bool)hurtBox.healthComponent && (bool)hurtBox.healthComponent.body && hurtBox.healthComponent.body.HasBuff(RoR2Content.Buffs.Slow60))
                            numObjectsHit++;
                    }
                    body.SetBuffCount(ChronoRechargeBuff.buffIndex, numObjectsHit);
                    // The rented list goes back to the pool after every tick, including when the
                    // search was skipped.
                    CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(candidatesHit);
                }
            }
        }

        /// <summary>
        /// Cloned once at class initialisation from the void crit glasses execute effect, blocking
        /// until the asset loads.
        /// </summary>
        public static GameObject seerHitPrefab = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>(RoR2_DLC1_CritGlassesVoid.CritGlassesVoidExecuteEffect_prefab).WaitForCompletion(), "BraleriaLostSeerEffect");

        public static List<Hook> hooks = new List<Hook>();

        /// <summary>
        /// Sets healReady once per second of accumulated time. Subtracting the interval rather than
        /// zeroing keeps leftover time, and nothing here sets healReady back to false.
        /// </summary>
        public class DaisyFieldToken : MonoBehaviour
        {
            public HoldoutZoneController zoneController;
            public float stopwatch;
            public bool healReady;

            public static float interval = 1f;
            public void FixedUpdate()
        {
            stopwatch += Time.deltaTime;
            if (stopwatch >= interval)
            {
                stopwatch -= interval;
                healReady = true;
            }
        }
    }

        public partial class NewConductorBehaviour : CharacterBody.ItemBehavior
        {
            private SphereSearch sphereSearch;

            /// <summary>
            /// Subscribes to the body's skill-activation event. OnDisable removes the same handler.
            /// </summary>
            private void Start()
            {
                body.onSkillActivatedAuthority += OnActivateSkill;
            }

            private void OnDisable()
            {
                body.onSkillActivatedAuthority -= OnActivateSkill;
            }

            /// <summary>
            /// Only non-primary skills with a positive base cooldown can trigger. For example, an 8
            /// second cooldown with conductorChance 2.5 gives 20 percent, halved to 10 percent when
            /// the smaller of maxStock and rechargeStock is 2.
            /// </summary>
            private void OnActivateSkill(GenericSkill genericSkill)
            {
                if (genericSkill != null && genericSkill != body.skillLocator.primary)
                {
                    if (genericSkill.baseRechargeInterval > 0f)
                    {
                        int maxCharges = Math.Min(genericSkill.maxStock, genericSkill.rechargeStock);
                        float chance = genericSkill.baseRechargeInterval * conductorChance.Value;
                        chance /= maxCharges;
                        if (Util.CheckRoll(chance, body.master))
                        {
                            TriggerEnergize();
                        }
                    }
                }
            }
        }

        /// <summary>
        /// These assets are loaded synchronously once, when the static fields initialise.
        /// </summary>
        public static UnityEngine.GameObject MeatBuffVFX = Addressables.LoadAssetAsync<GameObject>(RoR2_Junk_RegenOnKill.RegenBoostEffect_prefab).WaitForCompletion();

        /// <summary>
        /// Points at the existing meat regen buff, so IL_MeatEffect tests the same buff unless this
        /// field is reassigned.
        /// </summary>
        public static BuffDef MeatBuff = JunkContent.Buffs.MeatRegenBoost;

        private static UnityEngine.Sprite opticsIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Merc.texBuffMercExposeIcon_tif).WaitForCompletion();

        private static UnityEngine.Sprite transmitterIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_DLC2_Items_TeleportOnLowHealth.texBuffTeleportOnLowHealthIcon_png).WaitForCompletion();

        private static UnityEngine.Sprite genesisIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_ShockNearby.texBuffTeslaIcon_tif).WaitForCompletion();

        private static UnityEngine.Sprite ammoIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Bandolier.texBandolierIcon_png).WaitForCompletion();

        private static UnityEngine.Sprite stealthIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Common.texBuffCloakIcon_tif).WaitForCompletion();

        private static UnityEngine.Sprite chronoIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_SlowOnHit.texBaubleIcon_png).WaitForCompletion();

        private static UnityEngine.Sprite embryoIcon = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_ParentEgg.texParentEggIcon_png).WaitForCompletion();

        /// <summary>
        /// Loaded by legacy resource path rather than through Addressables.
        /// </summary>
        public static GameObject ammoPack = LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/AmmoPack");
    }
}
