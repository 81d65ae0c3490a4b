/*
 * Rewrites several item routines from the game through MonoMod IL edits and On hooks, all inside
 * the nested UncommonItemChanges class. The IL methods walk an ILCursor to a matched instruction
 * pattern, then swap constants, overwrite locals, or splice in delegates that read item counts and
 * Configs.UncommonConfigs values through Utils.GetStackedStats; a failed match logs through
 * Log.Error and skips that edit. The Faraday handlers share the behaviour's distanceTraveled
 * field, so extra distance added while charging feeds the threshold check that grants charge
 * buffs, and both radius and discharge damage scale with that buff count. The Daisy handlers
 * cooperate through DaisyFieldToken: each pulse attaches a token to the holdout zone, and the
 * radius check heals each body once a tick from the token's first tick (its healReady flag).
 */
using System;
using System.Collections.Generic;
using GalvoVel.Changes;
using GalvoVel.Modules;
using HG;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using R2API;
using RoR2;
using RoR2.Items;
using UnityEngine;
using UnityEngine.Networking;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class UncommonItemChanges
        {
            //Transmitter changed to unstable shield ---------------------------------------
            //Increased damage amp of explosion
            public void IL_TransmitterWarp(ILContext il)
            {
                // One cursor serves both edits, so the second search starts at the replaced
                // constant when the first match succeeds, or at the method start when it fails.
                ILCursor c = new ILCursor(il);
                if (c.TryGotoNext(
                    MoveType.Before,
                    x => x.MatchLdcR4(35f)
                ))
                {
                    // Only the first 35 float load in the method becomes 50; any later 35 is left
                    // as it is.
                    c.Next.Operand = 50f;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }

                // Matches the first store to local 4 after that point; MoveType.After puts the new
                // instructions directly behind it.
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchStloc(4)
                ))
                {
                    //I fucking hate optimized ILCode
                    c.Emit(OpCodes.Ldc_I4_0);
                    // Pushing 0 and storing it again overwrites the value just written to local 4,
                    // so every later read of that local on this path sees zero.
                    c.Emit(OpCodes.Stloc, 4);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                    return;
                }
            }

            /// <summary>
            /// Splices a lethal-damage check into HealthComponent code, right after the damage
            /// value that follows the TeleportOnLowHealth buff reference is stored, so the shield
            /// can turn a killing hit into survival at 1 health.
            /// </summary>
            public void IL_TransmitterProcess(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                // The buff field load only anchors the search; the real insertion point is found
                // after it.
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchLdsfld(typeof(DLC2Content.Buffs), "TeleportOnLowHealth")
                ))
                {
                    int destLoc = -1;
                    // destLoc captures whichever local the copied value is stored into; the
                    // trailing ldloc 0 pins the spot where that store is followed by a read of
                    // local 0.
                    if (c.TryGotoNext(
                        MoveType.After,
                        x => x.MatchLdloc(out _),
                        x => x.MatchStloc(out destLoc),
                        x => x.MatchLdloc(0)
                    ))
                    {
                        // Stepping back one puts the cursor before ldloc 0, directly after the
                        // store, and MoveAfterLabels makes branches that target ldloc 0 also run
                        // the inserted code.
                        c.Index -= 1;
                        c.MoveAfterLabels();
                        c.Emit(OpCodes.Ldarg_0);
                        c.Emit(OpCodes.Ldloc, destLoc);

                        // Returns the damage to keep: the original value when nothing procs, or 0
                        // after health is set to 1. Example: health 30 and damage 50 with a
                        // successful TryProc leaves the body at 1 health and takes zero damage.
                        c.EmitDelegate<Func<HealthComponent, float, float>>((self, damage) =>
                        {
                            // All three gates must hold: at least one unstableTransmitter item,
                            // health after this hit below the 0.25 threshold as judged by
                            // IsHealthBelowThreshold, and no barrier left.
                            if (self.itemCounts.unstableTransmitter > 0 && self.IsHealthBelowThreshold(self.health - damage, 0.25f) && self.barrier <= 0)
                            {
                                Main.NewTransmitterBehaviour transmitterBehaviour;
                                if (self.gameObject != null && self.TryGetComponent(out transmitterBehaviour))
                                {
                                    // TryProc is evaluated before the lethality test, so it is
                                    // called for any qualifying hit below the threshold, even one
                                    // that would not kill; the damage is cancelled only when
                                    // health is at or below the damage.
                                    if (transmitterBehaviour.TryProc() && self.health <= damage)
                                    {
                                        self.Networkhealth = 1f;
                                        return 0f;
                                    }
                                }
                            }
                            return damage;
                        });
                        // Writes the adjusted amount back into the same local so the rest of the
                        // method uses it.
                        c.Emit(OpCodes.Stloc, destLoc);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 2 failed!");
                        return;
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                    return;
                }
            }

            //Harvester's Scythe changed to Executioner -------------------------------------
            //Critical Strikes heal you, then a cooldown buff prevents this effect from triggering again until it expires.
            public void IL_OnCritHeal(ILContext il)
            {
                // Finds where the inventory is stored into local 2 just before the address of
                // argument 5 is loaded; the delegate below reads local 2 as the inventory,
                // argument 1 as the body and argument 5 as the proc mask.
                ILCursor c = new ILCursor(il);
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchCallvirt<CharacterMaster>("get_inventory"),
                    x => x.MatchStloc(2),
                    x => x.MatchLdarga(5)
                ))
                {
                    // Moves back before ldarga 5 so the inserted code runs once local 2 already
                    // holds the inventory.
                    c.Index -= 1;

                    // The branch emitted after the delegate targets this instruction, so execution
                    // resumes at the original ldarga 5.
                    var jump = c.Next;

                    c.Emit(OpCodes.Ldloc_2);
                    c.Emit(OpCodes.Ldarg_1);
                    c.Emit(OpCodes.Ldarg, 5);
                    // The proc mask is loaded by value, so adding HealOnCrit changes only the
                    // delegate's copy, which is the mask passed to Heal; the caller's mask is not
                    // changed.
                    c.EmitDelegate<Action<Inventory, CharacterBody, ProcChainMask>>((inventory, body, procChainMask) =>
                    {
                        // No heal happens while the body carries ScytheCooldown or when the mask
                        // already contains HealOnCrit.
                        if (!procChainMask.HasProc(ProcType.HealOnCrit) && !body.HasBuff(Buffs.ScytheCooldown))
                        {
                            procChainMask.AddProc(ProcType.HealOnCrit);

                            int itemCount = inventory.GetItemCountEffective(RoR2Content.Items.HealOnCrit);
                            if (itemCount > 0 && body.healthComponent)
                            {
                                // The sound plays wherever this code runs, while the cooldown buff
                                // and the heal are applied only when NetworkServer.active.
                                Util.PlaySound("Play_item_proc_crit_heal", body.gameObject);

                                // healAmount is passed straight to Heal as an amount, built from the
                                // base and per-stack settings for itemCount stacks.
                                var healAmount = Utils.GetStackedStats(Configs.UncommonConfigs.scytheHeal.Value, Configs.UncommonConfigs.scytheHealStack.Value, itemCount);

                                if (NetworkServer.active)
                                {
                                    // Adding the cooldown before healing means further crits on
                                    // this body cannot heal until the buff expires after
                                    // scytheCooldownTime.
                                    body.AddTimedBuff(Buffs.ScytheCooldown, Configs.UncommonConfigs.scytheCooldownTime.Value);
                                    body.healthComponent.Heal(healAmount, procChainMask, true);
                                }
                            }
                        }
                    });
                    c.Emit(OpCodes.Br, jump);

                    // The next two 4.0 float loads after the inserted code are set to 0, so
                    // whatever they supply becomes zero; the second search runs only when the
                    // first succeeded.
                    if (c.TryGotoNext(
                        MoveType.Before,
                        x => x.MatchLdcR4(4)
                    ))
                    {
                        c.Next.Operand = 0f;
                        if (c.TryGotoNext(
                        MoveType.Before,
                        x => x.MatchLdcR4(4)
                        ))
                        {
                            c.Next.Operand = 0f;
                        }
                        else
                        {
                            Log.Error(il.Method.Name + " Hook 3 failed!");
                            return;
                        }
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 2 failed!");
                        return;
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                    return;
                }
            }

            //Faray Spur changed to... something that doesn't suck ass ---------------------------------
            //Changed distance traveled required for each build-up charge.
            public void UpdateFaradayStats()
            {

            }

            /// <summary>
            /// Replaces UpdateCharge entirely without calling orig: it adds travelled distance
            /// while charging and converts that distance into JumpDamageStrikeCharge buffs, at most
            /// one per call.
            /// </summary>
            public void OnFaradayCharge(On.RoR2.Items.JumpDamageStrikeBodyBehavior.orig_UpdateCharge orig, JumpDamageStrikeBodyBehavior self, int buffCount)
            {
                var stack = self.GetItemCount();

                if (self.motor != null)
                {
                    //If we are currently charging up the item.
                    if (self.isCharging)
                    {
                        // The plain per-tick distance is moveSpeed times the fixed step, whatever
                        // the body actually moved.
                        self.distanceTraveled += self.body.moveSpeed * Time.fixedDeltaTime;

                        // Adding step × (faradayCharge − 1) makes the unstacked total step ×
                        // faradayCharge. Example: moveSpeed 7 and a 0.02 step give 0.14;
                        // faradayCharge 2 adds another 0.14, for 0.28 per tick.
                        var baseMovementMult = (self.body.moveSpeed * Time.fixedDeltaTime) * (Configs.UncommonConfigs.faradayCharge.Value - 1);
                        // The stack bonus multiplies the unstacked total by the stacked factor
                        // built from a base of 0; with a factor of 0.5 the example adds 0.28 × 0.5
                        // = 0.14.
                        var stackedMovementMult = ((self.body.moveSpeed * Time.fixedDeltaTime) + baseMovementMult) *
                                                  (Utils.GetStackedStats(0, Configs.UncommonConfigs.faradayChargeStack.Value, self.stack));

                        self.distanceTraveled += baseMovementMult;
                        self.distanceTraveled += stackedMovementMult;
                    }
                    // Clears displaysDirty whenever the body is not charging and leaves it
                    // unchanged otherwise.
                    self.displaysDirty &= self.isCharging;
                }

                // Eases the charge fraction with 1 − (1 − f)², so the distance per charge rises
                // fast at first and flattens near full charge. Example: 50 buffs give f = 0.5,
                // eased to 0.75.
                float chargeFraction = (float)buffCount / 100f;
                chargeFraction = 1f - (1f - chargeFraction) * (1f - chargeFraction);
                // The upper bound shrinks as faradaySpeedJumpCap grows: a cap of 2 gives 12, a cap
                // of 4 gives 6.
                float distancePerCharge = Mathf.Lerp(JumpDamageStrikeBodyBehavior.minDistancePerCharge, 12f * (2f / Configs.UncommonConfigs.faradaySpeedJumpCap.Value), chargeFraction);
                if (self.distanceTraveled >= distancePerCharge)
                {
                    // At 100 buffs nothing more is added, but the distance is still spent below,
                    // so it cannot pile up.
                    if (buffCount < 100)
                    {
                        self.body.AddBuff(DLC3Content.Buffs.JumpDamageStrikeCharge);
                        buffCount++;
                        // Uses the already incremented count, so the aura turns on when the 25th
                        // buff is added, matching the 25-charge floor in OnFaradayGetRadius.
                        self.auraDirty = buffCount >= 25;
                    }
                    self.distanceTraveled -= distancePerCharge;
                }
            }

            /// <summary>
            /// Replaces GetRadius: below 25 charges the radius is 0, and from there it grows
            /// linearly with charge. Example: a stacked stat of 20 gives 0.2 per charge, so 50
            /// charges yield a radius of 10.
            /// </summary>
            public float OnFaradayGetRadius(On.RoR2.Items.JumpDamageStrikeBodyBehavior.orig_GetRadius orig, JumpDamageStrikeBodyBehavior self, int charge, int stacks)
            {
                if (charge < 25)
                {
                    return 0f;
                }

                var defaultStackedStat = (Utils.GetStackedStats(Configs.UncommonConfigs.faradayRadius.Value,
                    Configs.UncommonConfigs.faradayRadiusStack.Value, stacks) * 0.01f);

                return defaultStackedStat * charge;
            }

            //Basically just updates that stupid skill icon to display correctly
            public void IL_FaradayRecalcStats(ILContext il)
            {
                // Both blocks follow one pattern: find the load of a per-charge field, the next
                // store after it, and the closest earlier load of that same local, then branch
                // from that load to just past the store.
                ILCursor c = new ILCursor(il);

                var destLoc = -1;
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchLdsfld<JumpDamageStrikeBodyBehavior>("MoveSpeedVelocityPerCharge")
                ))
                {
                    if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchStloc(out destLoc)
                    ))
                    {
                        var jump = c.Next;

                        if (c.TryGotoPrev(
                            x => x.MatchLdloc(destLoc)
                        ))
                        {
                            // The branch skips everything from that load through the store, so the
                            // local keeps the value it had before the MoveSpeedVelocityPerCharge
                            // term.
                            c.Emit(OpCodes.Br, jump);
                        }
                        else
                        {
                            Log.Error(il.Method.Name + " Hook 1.3 failed!");
                        }
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }


                // The cursor is not reset, so this search starts wherever the first block left it.
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchLdsfld<JumpDamageStrikeBodyBehavior>("JumpVelocityPerCharge")
                ))
                {
                    if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchStloc(out destLoc)
                    ))
                    {
                        var jump = c.Next;

                        if (c.TryGotoPrev(
                            x => x.MatchLdloc(destLoc)
                        ))
                        {
                            // Same skip as above, so the jump local keeps its value from before
                            // the JumpVelocityPerCharge term.
                            c.Emit(OpCodes.Br, jump);
                        }
                        else
                        {
                            Log.Error(il.Method.Name + " Hook 2.3 failed!");
                            return;
                        }
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 2.2 failed!");
                        return;
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2.1 failed!");
                    return;
                }
            }
            /// <summary>
            /// Overwrites the discharge coefficient in local 2 right after its first store, using
            /// the stack count and local 0 as the buff count. Example: a stacked stat of 10 gives
            /// 0.1 per buff, so 50 buffs yield 5.
            /// </summary>
            public void IL_FaradayDischarge(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchStloc(2)
                ))
                {
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldloc_0);
                    c.EmitDelegate<Func<JumpDamageStrikeBodyBehavior, int, float>>((self, buffCount) =>
                    {
                        Log.Message(buffCount);

                        var newDamageCoeff = Utils.GetStackedStats(Configs.UncommonConfigs.faradayDamage.Value,
                            Configs.UncommonConfigs.faradayDamageStack.Value, self.stack) * 0.01f;

                        return newDamageCoeff * buffCount;
                    });
                    c.Emit(OpCodes.Stloc_2);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                    return;
                }
            }

            /// <summary>
            /// Edits the charging routine twice: it may swap the first Time.deltaTime read for
            /// Time.fixedDeltaTime, then adds the same extra distance as OnFaradayCharge right
            /// after distanceTraveled is stored.
            /// </summary>
            public void IL_FaradayCharge(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                //hate me all you want for replacing all of their stuff
                if (!Configs.HasSuperCyan)
                {
                    // Skipped when Configs.HasSuperCyan is set, leaving that call as it is.
                    if (c.TryGotoNext(
                        MoveType.Before,
                        x => x.MatchCallOrCallvirt("UnityEngine.Time", "get_deltaTime")
                    ))
                    {
                        // Removing the call and emitting a delegate that returns a float keeps the
                        // stack the same for the instructions that consumed deltaTime.
                        c.Remove();
                        c.EmitDelegate<Func<float>>(() => Time.fixedDeltaTime);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Faraday Spur fix failed!");
                    }
                }
                else
                {
                    Log.Message("SuperCyanTweaks is installed, faraday spur fix cancelled.");
                }

                // Searches on from the cursor: after the replaced call, or from the method start
                // when that edit was skipped or failed.
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchStfld(typeof(JumpDamageStrikeBodyBehavior), "distanceTraveled")
                ))
                {
                    c.Emit(OpCodes.Ldarg_0);
                    // Adds the base and stacked distance on top of the original increment, with
                    // the same formulas as OnFaradayCharge, so both paths charge at the same rate.
                    c.EmitDelegate<Action<JumpDamageStrikeBodyBehavior>>((self) =>
                    {
                        UpdateFaradayStats();

                        var baseMovementMult = (self.body.moveSpeed * Time.fixedDeltaTime) * (Configs.UncommonConfigs.faradayCharge.Value - 1);
                        var stackedMovementMult = ((self.body.moveSpeed * Time.fixedDeltaTime) + baseMovementMult) *
                                                  (Utils.GetStackedStats(0, Configs.UncommonConfigs.faradayChargeStack.Value, self.stack));

                        self.distanceTraveled += baseMovementMult;
                        self.distanceTraveled += stackedMovementMult;
                    });
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                    return;
                }
            }

            //Ignition Tank changed -----------------------------------------------------------
            //Burn strengthening bonus is configurable.
            public void IL_StrengthenBurn(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                if (c.TryGotoNext(
                    MoveType.Before,
                    x => x.MatchLdcI4(3)
                ))
                {
                    // The first int 3 in the method becomes ignitionBurnBonus.
                    c.Next.Operand = Configs.UncommonConfigs.ignitionBurnBonus.Value;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                    return;
                }
            }

            //Chance Doll changed ------------------
            //Configurable upgrade chance, and a chance to drop white scrap from the Shrine of Chance.
            public void IL_ChanceShrine(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                //Changing the chance doll upgrade chance
                if (c.TryGotoNext(
                    MoveType.Before,
                    x => x.MatchLdcI4(30)
                ))
                {
                    // The first int 30 load takes chanceDollUpgrade instead; the cast drops any
                    // fractional part of the setting.
                    c.Next.Operand = (int)Configs.UncommonConfigs.chanceDollUpgrade.Value;

                    //Second hook, chances to retain our minted item are removed!
                    if (c.TryGotoNext(
                        MoveType.After,
                        x => x.MatchLdloc(5)
                    ))
                    {
                        // Popping the value just loaded from local 5 and pushing 0 makes the next
                        // instruction read zero instead of that local, while the local itself is
                        // unchanged.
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

                //Adding extra drops ---------------------------------------------------------------------------
                c = new ILCursor(il);
                // A fresh cursor searches from the start, so the drop edit is found even when the
                // earlier edits failed; the pattern is a branch followed by the sequence that sets
                // chanceDollWin to false.
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchBr(out _),
                    x => x.MatchLdarg(0),
                    x => x.MatchLdcI4(0),
                    x => x.MatchStfld(typeof(ShrineChanceBehavior), "chanceDollWin")
                ))
                {
                    // Stepping back two places the cursor after ldarg.0 and before ldc.i4.0; the
                    // delegate consumes its three arguments and pushes nothing, so the
                    // this-reference already on the stack still feeds the stfld.
                    c.Index -= 2;
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldloc_1);
                    c.Emit(OpCodes.Ldloc_2);
                    // Locals 1 and 2 are passed as the interacting body and its inventory.
                    c.EmitDelegate<Action<ShrineChanceBehavior, CharacterBody, Inventory>>((self, interactorBody, inventory) =>
                    {
                        if (inventory.GetItemCountEffective(DLC2Content.Items.ExtraShrineItem) > 0)
                        {
                            // The roll chance is the doll count times chanceDollScrap as a
                            // percent, adjusted through the body's master. Example: 2 dolls with a
                            // setting of 10 give a 20 percent chance.
                            if (Util.CheckRoll(inventory.GetItemCountEffective(DLC2Content.Items.ExtraShrineItem) * Configs.UncommonConfigs.chanceDollScrap.Value, interactorBody.master))
                            {
                                // Drops one white scrap from dropletOrigin, thrown forward at
                                // speed 20, on top of the shrine's own reward.
                                PickupDropletController.CreatePickupDroplet(new GenericPickupController.CreatePickupInfo
                                {
                                    pickupIndex = PickupCatalog.FindPickupIndex(RoR2Content.Items.ScrapWhite.itemIndex)
                                }, self.dropletOrigin.position, self.dropletOrigin.forward * 20f);
                                Util.PlaySound("Play_ui_artifact_delusion_success", interactorBody.gameObject);
                                // The final true asks EffectManager to transmit the effect to
                                // clients.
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
                    return;
                }
            }

            //Daisy changed -----------------------------------------------------------
            //Each Teleporter Pulse heals bodies in the field for a share of their missing health.
            private bool OnHoldoutInRadius(On.RoR2.HoldoutZoneController.orig_IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody orig, HoldoutZoneController holdoutZoneController, Vector3 origin, float chargingRadiusSqr, CharacterBody characterBody)
            {
                // Runs the original test first and returns its result unchanged; healing is only a
                // side effect for bodies inside the radius.
                bool orig_result = orig(holdoutZoneController, origin, chargingRadiusSqr, characterBody);

                DaisyFieldToken daisyToken = holdoutZoneController.gameObject.GetComponent<DaisyFieldToken>();
                // Only a zone carrying a DaisyFieldToken with healReady set heals; GetComponent
                // returns a single token even when several are attached.
                if (orig_result && daisyToken != null && daisyToken.healReady)
                {
                    if (characterBody.teamComponent)
                    {
                        // Each in-radius body with a team is healed at most once per tick.
                        if (!daisyToken.healedBodies.Add(characterBody))
                            return orig_result;

                        //find out how many items we have total
                        var totalItemCount = 0;

                        // Counts TPHealingNova across every master on the body's team, so one
                        // holder's stacks raise the heal for all allies.
                        foreach (var master in CharacterMaster.readOnlyInstancesList)
                        {
                            if (master.teamIndex == characterBody.teamComponent.teamIndex)
                            {
                                totalItemCount += master.inventory.GetItemCountEffective(RoR2Content.Items.TPHealingNova);
                            }
                        }

                        //Yeah I don't know how to properly assess things that I didn't code myself
                        if (totalItemCount > 0)
                        {
                            // Fraction of missing health to restore, from the base and per-stack
                            // settings at the team total.
                            var healFracMultiplier = Utils.GetStackedStats(Configs.UncommonConfigs.daisyHeal.Value, Configs.UncommonConfigs.daisyHealStack.Value, totalItemCount);
                            if (characterBody.healthComponent)
                            {
                                // Heals a share of missing health, never less than 1. Example:
                                // full health 500, health 300 and a factor of 0.2 give 40; a body
                                // at full health still gets 1.
                                var baseHeal = (characterBody.healthComponent.fullHealth - characterBody.healthComponent.health);
                                float healAmount = baseHeal * healFracMultiplier;

                                if (healAmount < 1f) healAmount = 1f;

                                characterBody.healthComponent.Heal(healAmount, default, true);
                            }
                        }
                    }
                }

                return orig_result;
            }

            /// <summary>
            /// After the pulse radius is copied from the zone's currentRadius, it is overwritten
            /// with baseRadius, so the pulse size ignores any change to the zone's current radius.
            /// </summary>
            public void IL_DaisyNovaEnter(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int destLoc = -1;
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchLdarg(0),               //arg is the pulse instance = effect pulse. Radius is in here.
                    x => x.MatchLdloc(out destLoc),
                    x => x.MatchCallvirt<HoldoutZoneController>("get_currentRadius"),   //holdoutzonecontroller has the radius of the holdout zone we care about
                    x => x.MatchStfld<EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse>("radius")
                ))
                {
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldloc, destLoc);
                    c.EmitDelegate<Action<EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse, HoldoutZoneController>>((self, holdoutZone) =>
                    {
                        self.radius = holdoutZone.baseRadius;
                    });
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }

                //Change the wait between pulses
                if (c.TryGotoNext(
                    MoveType.Before,
                    x => x.MatchLdcR4(0.5f)
                ))
                {
                    // Replaces only the first 0.5 float load found after the radius edit, or after
                    // the method start when that edit failed.
                    c.Next.Operand = 1f;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                    return;
                }

            }

            /// <summary>
            /// Runs the original pulse, then attaches a new DaisyFieldToken to the holdout zone on
            /// every pulse, so each pulse arms OnHoldoutInRadius again; nothing here removes
            /// tokens.
            /// </summary>
            private void OnDaisyPulse(On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_Pulse orig, EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self)
            {
                orig(self);

                DaisyFieldToken daisyToken = self.holdoutZone.gameObject.AddComponent<DaisyFieldToken>();
            }

            //This is specifically for when there is no healing required.
            private void OnDaisyEnter(On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_OnEnter orig, EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self)
            {
                orig(self);

                // Only the server fires the early pulse, and only when the zone carries no token
                // yet.
                if (NetworkServer.active)
                {
                    // A missing holdoutZone skips this, so Pulse is called only when there is a
                    // zone to pulse.
                    if (self.holdoutZone && self.holdoutZone.gameObject.GetComponent<DaisyFieldToken>() == null)
                        self.Pulse();
                }
            }
        }
    }
}
