/*
 * Changes common items by rewriting game methods in place and by wrapping others with hooks, with
 * the new numbers read from configuration. The IL routines each walk one cursor forward through a
 * method. They either swap a float literal's operand for a config value or splice in a delegate
 * call; a match that is not found is logged and that edit is skipped. The On-style wrappers adjust
 * arguments or fields before calling orig, overwrite its outputs afterwards, or replace it
 * outright. Mutable state is shared through the game's own objects: the delayed-damage buff
 * definition is made stackable, and buff counts are set directly on bodies.
 */
using System;
using System.Linq;
using On.EntityStates.Treebot;
using RoR2;
using RoR2.Items;
using RoR2.ExpansionManagement;
using RoR2.Orbs;
using UnityEngine;
using BepInEx.Configuration;
using R2API;
using static R2API.RecalculateStatsAPI;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using UnityEngine.Networking;
using TooManyItems;
using On;
using RoR2BepInExPack.GameAssetPathsBetter;
using RoR2BepInExPack;
using UnityEngine.AddressableAssets;

using static GalvoVel.Modules.Buffs;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class CommonItemChanges
        {
            /// <summary>
            /// Both prefabs load synchronously through WaitForCompletion when the class is first
            /// initialized, so that first use blocks until the assets are ready.
            /// </summary>
            static GameObject healPack = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_Tooth.HealPack_prefab).WaitForCompletion();
            static GameObject stickyPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_StickyBomb.StickyBomb_prefab).WaitForCompletion();

            /// <summary>
            /// All four edits share one cursor, and a failed TryGotoNext leaves it in place. Each
            /// later search therefore starts after the last successful match, and the targets must
            /// appear in this order in the method.
            /// </summary>
            public void IL_WarpedEchoProcess(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType after = MoveType.After;
                MoveType before = MoveType.Before;

                int echoCountLoc = -1;
                // With MoveType.After the cursor lands just past the store of the summed count, so
                // the two emitted instructions overwrite that local with 2 whatever the sum was,
                // for example 2 even when the item count is 5.
                if (c.TryGotoNext(after,
                    x => x.MatchLdsfld(typeof(DLC2Content.Items), "DelayedDamage"),
                    x => x.MatchCallvirt(out Mono.Cecil.MethodReference _),
                    x => x.MatchAdd(),
                    x => x.MatchStloc(out echoCountLoc)
                    ))

                {
                    c.Emit(OpCodes.Ldc_I4_2);
                    c.Emit(OpCodes.Stloc, echoCountLoc);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }

                // proc for 100% on first tick instead of 90%
                if (c.TryGotoNext(before,
                    x => x.MatchLdcR4(0.9f)))
                {
                    // Only the first 0.9 literal after the previous match is changed.
                    c.Next.Operand = 1f;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                }

                // when proc'd, start at the configured duration instead of 75%
                if (c.TryGotoNext(before,
                    x => x.MatchLdcR4(0.75f)))
                {
                    // The config value is baked into the IL when the patch runs, so later changes
                    // to the setting do not reach this method until it is patched again.
                    c.Next.Operand = Configs.CommonConfigs.warpedEchoDuration.Value;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 3 failed!");
                }

                if (c.TryGotoNext(after,
                    x => x.MatchLdarg(0),
                    x => x.MatchLdfld(typeof(HealthComponent), "body"),
                    x => x.MatchLdsfld(typeof(DLC2Content.Buffs), "DelayedDamageBuff"),
                    x => x.MatchCallOrCallvirt(typeof(CharacterBody), "RemoveBuff")
                ))
                {
                    // The instruction after RemoveBuff is kept as the jump target before the
                    // cursor moves back.
                    var aftercall = c.Next;

                    // Stepping back four instructions puts the cursor before the matched ldarg.0,
                    // so the emitted code runs first and then jumps over the original four
                    // instructions, which stay in the body but are skipped.
                    c.Index -= 4;

                    c.Emit(OpCodes.Ldarg_0);

                    c.EmitDelegate<Action<HealthComponent>>((self) =>
                    {
                        // The stack count is lowered by exactly one through SetBuffCount; at zero
                        // stacks nothing changes.
                        var echoBuffCount = self.body.GetBuffCount(DLC2Content.Buffs.DelayedDamageBuff);

                        if (echoBuffCount > 0)
                        {
                            echoBuffCount--;
                            self.body.SetBuffCount(DLC2Content.Buffs.DelayedDamageBuff.buffIndex, echoBuffCount);
                        }
                    });

                    c.Emit(OpCodes.Br, aftercall);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 4 failed!");
                }
            }

            // duration of base stack
            public void OnSecondHalfOfDelayedDamage(On.RoR2.CharacterBody.orig_SecondHalfOfDelayedDamage orig, CharacterBody self, DamageInfo halfDamage, float timeUntilDamage)
            {
                // Only a positive delay is replaced; zero or negative delays reach orig unchanged.
                // The replacement comes from the configured base and per-stack durations and the
                // effective item count.
                if (timeUntilDamage > 0f)
                {
                    var itemcount = self.inventory.GetItemCountEffective(DLC2Content.Items.DelayedDamage);
                    timeUntilDamage = Modules.Utils.GetStackedStats(Configs.CommonConfigs.warpedEchoDuration.Value, Configs.CommonConfigs.warpedEchoDurationStack.Value, itemcount);
                }
                // make it bypass armor
                halfDamage.damageType |= DamageType.BypassArmor;
                orig(self, halfDamage, timeUntilDamage);
            }

            // fixing behaviour on multiple items
            public void OnUpdateDelayedDamage(On.RoR2.CharacterBody.orig_UpdateDelayedDamage orig, CharacterBody self, float deltaTime)
            {
                // Runs on the server only; a client call logs a warning and returns without
                // touching buffs, and orig is never invoked on either side.
                if (!NetworkServer.active)
                {
                    Debug.LogWarning("[Server] function 'System.Void RoR2.CharacterBody::UpdateDelayedDamage(System.Single)' called on client");
                    return;
                }

                // A body without an inventory counts as holding zero items and takes the removal
                // branch.
                int targetBuffCount = self.inventory ? self.inventory.GetItemCountEffective(DLC2Content.Items.DelayedDamage) : 0;

                // multiply buff by multiplier
                targetBuffCount *= Configs.CommonConfigs.warpedEchoCap.Value;

                var buff = DLC2Content.Buffs.DelayedDamageBuff;

                // ugly way to enable stacking i don't know if this has any side effects
                buff.canStack = true;
                if (targetBuffCount > 0)
                {
                    int buffCount = self.GetBuffCount(buff);

                    // allow stupid mode
                    if (buffCount != targetBuffCount && !self.HasBuff(DLC2Content.Buffs.DelayedDamageDebuff))
                    {
                        // The count is reset to the target only while the debuff is absent, so
                        // stacks spent during the debuff stay spent until it ends. Example: 2
                        // items with a cap of 3 gives a target of 6 stacks.
                        self.SetBuffCount(buff.buffIndex, targetBuffCount);
                    }
                }
                else
                {
                    // Called on every update while the target count is zero, for the buff and for
                    // the debuff.
                    self.RemoveBuff(buff);
                    self.RemoveBuff(DLC2Content.Buffs.DelayedDamageDebuff);
                    self.RemoveOldestTimedBuff(DLC2Content.Buffs.DelayedDamageDebuff);
                }
            }

            // change the duration of the check
            public void OnMultikillUpdate(Action<IncreaseDamageOnMultiKillItemDisplayUpdater> orig, IncreaseDamageOnMultiKillItemDisplayUpdater self)
            {
                // Assigned before orig on every update, so orig always runs with the configured
                // reset time.
                self.resetTime = Configs.CommonConfigs.multikillDuration.Value;

                orig(self);
            }

            // damage per buff stack
            public float OnMultikillStats(Func<CharacterBody, int, int, float> orig, CharacterBody self, int itemCount, int buffCount)
            {
                // orig is never called, and the whole result comes from config. Example: damage
                // 0.05, stack 0.02, 3 items and 4 buff stacks gives 4 * (0.05 + 0.02 * 2) = 0.36.
                // One item or fewer adds no stack bonus.
                float stackBonus = itemCount > 1 ? Configs.CommonConfigs.multikillDamageStack.Value * (itemCount - 1) : 0f;
                return buffCount * (Configs.CommonConfigs.multikillDamage.Value + stackBonus);
            }

            // damage stat
            public void IL_MultikillStats(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType before = MoveType.Before;

                // Searching for the buff load first anchors the literal searches after it. The
                // 0.01 literal must come before 0.035, and a later edit is attempted only if the
                // earlier ones matched.
                if (c.TryGotoNext(before,
                    x => x.MatchLdsfld(typeof(DLC2Content.Buffs), "IncreaseDamageBuff")
                    ))
                {
                    if (c.TryGotoNext(before,
                        x => x.MatchLdcR4(0.01f)
                    ))
                    {
                        c.Next.Operand = Configs.CommonConfigs.multikillDamageStack.Value;
                        if (c.TryGotoNext(before,
                            x => x.MatchLdcR4(0.035f)
                        ))
                        {
                            c.Next.Operand = Configs.CommonConfigs.multikillDamage.Value;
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

            // duration stat
            public void IL_MultikillTimer(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType before = MoveType.Before;

                if (c.TryGotoNext(before,
                     x => x.MatchLdcR4(7f)
                 ))
                {
                    // Only the first 7f literal in the method is replaced.
                    c.Next.Operand = Configs.CommonConfigs.multikillDuration.Value;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            // bungusn't
            public void IL_NotMoving(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType before = MoveType.Before;

                if (c.TryGotoNext(before,
                    x => x.MatchLdcR4(1)
                ))
                {
                    // Only the first float literal 1 in the method is replaced.
                    c.Next.Operand = Configs.CommonConfigs.bungusTimer.Value;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }


            // BACK TO BUFF!
            public void OnLanternUpdate(On.RoR2.AttackSpeedPerNearbyCollider.orig_UpdateValues orig, AttackSpeedPerNearbyCollider self, int itemCount, out float diameter)
            {
                // orig runs first, and its ally limit and diameter are then overwritten. Example:
                // allies 3, ally stack 2 and 3 items gives 3 + 2 * 2 = 7 characters. The diameter
                // follows the same base plus per-extra-item pattern.
                orig(self, itemCount, out diameter);
                self.maxCharacterCount = Configs.CommonConfigs.lanternAlly.Value + (itemCount - 1) * Configs.CommonConfigs.lanternAllyStack.Value;
                diameter = Configs.CommonConfigs.lanternRadius.Value + ((float)itemCount - 1) * Configs.CommonConfigs.lanternRadiusStack.Value;
            }

            // network fix scalers
            public void OnLanternStart(On.RoR2.AttackSpeedPerNearbyCollider.orig_Start orig, AttackSpeedPerNearbyCollider self)
            {
                // Set before orig so Start already sees the new sync interval.
                self.syncInterval = 0.5f;
                orig(self);
            }

            // Stacking charm
            public void IL_Lantern(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType before = MoveType.Before;

                if (c.TryGotoNext(before,
                    x => x.MatchLdsfld(typeof(DLC2Content.Buffs).GetField("AttackSpeedPerNearbyAllyOrEnemyBuff"))
                    ))
                {
                    if (c.TryGotoNext(before,
                        x => x.MatchLdcR4(0.035f)
                    ))
                    {
                        c.Next.Operand = Configs.CommonConfigs.lanternSpeedStack.Value;
                        if (c.TryGotoNext(before,
                            x => x.MatchLdcR4(0.065f)
                        ))
                        {
                            // The slot gets the configured base minus the per-stack value; for
                            // example, a base of 0.1 and a stack of 0.04 writes 0.06.
                            c.Next.Operand = Configs.CommonConfigs.lanternSpeed.Value - Configs.CommonConfigs.lanternSpeedStack.Value;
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

            // behaviour changes
            public void IL_StunDamage(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType after = MoveType.After;

                // Both searches must succeed in order, first past SimpleImpactEffect and then past
                // the later SetStun call, so the delegate runs right after a stun is applied. When
                // either is missing, the method is left unchanged without logging.
                if (c.TryGotoNext(after,
                    x => x.MatchCallOrCallvirt(typeof(EffectManager), "SimpleImpactEffect")
                    ) && c.TryGotoNext(after,
                        x => x.MatchCallOrCallvirt<SetStateOnHurt>("SetStun"))
                    )
                {
                    // Argument 1 is passed as the DamageReport and local 3 as the int the delegate
                    // signature expects.
                    c.Emit(OpCodes.Ldarg, 1);
                    c.Emit(OpCodes.Ldloc, 3);
                    c.EmitDelegate<Action<RoR2.DamageReport, int>>((damageReport, stunGrenadeCount) =>
                    {
                        if (NetworkServer.active && damageReport.attackerBody)
                        {
                            // Damage scales the attacker's damage stat by the configured
                            // multiplier, and crit is copied from the triggering hit. A proc
                            // coefficient of zero keeps this hit from triggering procs through its
                            // coefficient.
                            DamageInfo stunDamageInfo = new DamageInfo
                            {
                                attacker = damageReport.attacker,
                                crit = damageReport.damageInfo.crit,
                                damage = Configs.CommonConfigs.stunGrenadeDamage.Value * damageReport.attackerBody.damage,
                                damageColorIndex = DamageColorIndex.Item,
                                inflictor = damageReport.attacker,
                                position = damageReport.damageInfo.position,
                                procCoefficient = 0f
                            };
                            damageReport.victim.TakeDamage(stunDamageInfo);
                            // The on-hit handlers are called directly because TakeDamage is
                            // invoked here rather than through the usual hit path.
                            GlobalEventManager.instance.OnHitEnemy(stunDamageInfo, damageReport.victim.gameObject);
                            GlobalEventManager.instance.OnHitAll(stunDamageInfo, damageReport.victim.gameObject);
                        }
                    });
                }
            }

            public void IL_MeatEffect(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType after = MoveType.After;
                MoveType before = MoveType.Before;

                // After the match, the stack holds the bool from HasBuff(MeatRegenBoost).
                if (c.TryGotoNext(after,
                    x => x.MatchLdsfld(typeof(JunkContent.Buffs), "MeatRegenBoost"),
                    x => x.MatchCall(typeof(CharacterBody), "HasBuff")
                ))
                {
                    // That bool is discarded and replaced with the body's HasBuff(MeatBuff)
                    // result, so the branch that follows tests MeatBuff instead.
                    c.Emit(OpCodes.Pop);
                    c.Emit(OpCodes.Ldarg, 0);

                    c.EmitDelegate<Func<RoR2.CharacterBody, bool>>((self) =>
                    {
                        return self.HasBuff(MeatBuff);
                    });
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            // give stacking buff
            private void OnMeatDeath(RoR2.DamageReport report)
            {
                // Runs only on the server and needs both an attacker body and an inventory;
                // otherwise nothing happens.
                if (!NetworkServer.active) return;
                RoR2.CharacterBody attackerBody = report.attackerBody;
                if (!attackerBody) return;
                RoR2.Inventory inventory = attackerBody.inventory;
                if (!inventory) return;
                int itemCount = inventory.GetItemCountEffective(RoR2Content.Items.FlatHealth);
                if (itemCount > 0)
                {
                    float buffDuration = Modules.Utils.GetStackedStats(Configs.CommonConfigs.meatDuration.Value, Configs.CommonConfigs.meatDurationStack.Value, itemCount);
                    int maxStacks = Modules.Utils.GetStackedStatsInt(Configs.CommonConfigs.meatMax.Value, Configs.CommonConfigs.meatMaxStack.Value, itemCount);
                    // Adds one timed MeatBuff stack with a duration and a stack limit, both scaled
                    // by the FlatHealth item count.
                    attackerBody.AddTimedBuff(MeatBuff, buffDuration, maxStacks);
                }

            }

            public RoR2.ItemDef RemoveItemBehaviour(Func<RoR2.ItemDef> orig)
            {
                // orig is never called, so the hooked getter always yields null.
                return null;
            }
        }

        public partial class UncommonItemChanges
        {
            Xoroshiro128Plus rng; // allow seeded generation

            /// <summary>
            /// Static, so one value is shared by every UncommonItemChanges instance.
            /// </summary>
            public static InteractableSpawnCard beaconSpawnCard;
            public static GameObject beaconPrefab;
        }

    }
}
