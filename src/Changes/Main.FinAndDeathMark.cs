/*
 * Reworks several RoR2 combat items through IL and On hooks on the shared Main class; each IL
 * manipulator uses one ILCursor to find instruction patterns and insert delegates that read config
 * entries such as chronoDuration, stealthDamage, finChance and markDamage. When a pattern is not
 * found, the manipulator logs an error naming the method and the stage number and skips that
 * stage. A failed TryGotoNext leaves the cursor where it was, so later stages still search from
 * the last successful match. The damage hooks work by multiplying a captured multiplier local in
 * place. The fin changes are split: IL_FinProcessDamage tags a hit with the breachingFinProc
 * modded damage type on a roll, and its later stages read that tag, while IL_RemoveFinBehaviour
 * stops the stock KnockBackHitEnemies behavior from being attached.
 */
using BepInEx;
using RoR2;
using RoR2.Items;
using System;
using BepInEx.Configuration;
using UnityEngine.Networking;
using HarmonyLib;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using UnityEngine;
using System.Linq;
using GalvoVel.Modules;
using On;
using KinematicCharacterController;
using R2API;


namespace GalvoVel.Changes
{
    public partial class Main
    {
        /// <summary>
        /// Replaces the body of the SlowOnHit branch in the patched hit method with a Slow60 debuff
        /// whose length comes from config.
        /// </summary>
        public void IL_ChronoProcessHit(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            ILLabel logic = il.DefineLabel();
            if (c.TryGotoNext(
                MoveType.After,
                x => x.MatchLdsfld(typeof(RoR2Content.Items), "SlowOnHit")))
            {
                // The ble that follows the SlowOnHit load captures its jump target into logic,
                // replacing the label defined above. The inserted code sits on the fall-through
                // side of that branch.
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchBle(out logic)))
                {
                    // Argument 2 is taken as the victim GameObject. A victim without a
                    // CharacterBody gets no debuff, and no exception is raised.
                    c.Emit(OpCodes.Ldarg_2);
                    c.EmitDelegate<System.Action<GameObject>>((victim) =>
                    {
                        CharacterBody body = victim.GetComponent<CharacterBody>();
                        if (body != null)
                        {
                            body.AddTimedBuff(RoR2Content.Buffs.Slow60, chronoDuration.Value);
                        };
                    });
                    // Jumping to the ble target skips the original instructions that lay between
                    // the branch and its target, so only the Slow60 buff above is applied.
                    c.Emit(OpCodes.Br, logic);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                };
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            };
        }

        /// <summary>
        /// Scales a damage local by a bonus for attackers that hold Phasing while cloaked or buffed
        /// with StealthDamageBuff.
        /// </summary>
        public void IL_StealthProcessDamage(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            int attackerLoc = -1;
            // attackerLoc is the local that stores the product right after friendlyFireScaling is
            // multiplied. The inserted code later multiplies that same local.
            if (c.TryGotoNext(
                MoveType.After,
                x => x.MatchLdfld<TeamDef>("friendlyFireScaling"),
                x => x.MatchMul(),
                x => x.MatchStloc(out attackerLoc)))
            {
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchCallvirt<CharacterMaster>("get_inventory"),
                    x => x.MatchCall<UnityEngine.Object>("op_Implicit"),
                    x => x.MatchBrfalse(out _)
                    ))
                {
                    // After MoveAfterLabels, branches that targeted this point land on the
                    // inserted code, so every path reaching it gets the multiplier.
                    c.MoveAfterLabels();
                    Instruction logic = c.Next;
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    // Worked example: with stealthDamage 0.5 and two Phasing stacks on a cloaked
                    // attacker, the result is 1 + 0.5 × 2 = 2, which doubles the local. With no
                    // attacker, no inventory, no stacks or no stealth state it returns 1 and
                    // leaves the value unchanged.
                    c.EmitDelegate<Func<HealthComponent, DamageInfo, float>>((self, damageInfo) =>
                    {
                        float multiplier = 1f;
                        if (damageInfo.attacker != null)
                        {
                            CharacterBody attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                            if (attackerBody != null && attackerBody.inventory != null)
                            {
                                int itemCount = attackerBody.inventory.GetItemCountEffective(RoR2Content.Items.Phasing);
                                if (itemCount > 0 && (attackerBody.hasCloakBuff || attackerBody.HasBuff(StealthDamageBuff)))
                                {
                                    multiplier += stealthDamage.Value * itemCount;
                                    damageInfo.damageColorIndex = (DamageColorIndex)10;
                                };
                            };
                        };

                        return multiplier;
                    });
                    c.Emit(OpCodes.Ldloc, attackerLoc);
                    c.Emit(OpCodes.Mul);
                    c.Emit(OpCodes.Stloc, attackerLoc);
                    // logic was the instruction after the insertion point, so execution continues
                    // where the original code resumed.
                    c.Emit(OpCodes.Br, logic);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                };
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            };
        }


        private void OnPhasingBodyUpdate(On.RoR2.Items.PhasingBodyBehavior.orig_FixedUpdate orig, PhasingBodyBehavior self)
        {
            if (!self.body.healthComponent.alive)
            {

            }
        }

        /// <summary>
        /// Runs four dependent stages on one forward-moving cursor: roll and tag the hit, force a
        /// damageType-derived flag on, multiply the damage multiplier and apply knockback, then
        /// neutralize an armor-derived factor and branch past code for tagged hits. Stage 4 needs
        /// the local captured in stage 3.
        /// </summary>
        public void IL_FinProcessDamage(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            // AfterLabel places the roll ahead of this damageType test, including on paths that
            // jump here, so the tag exists before every later stage reads it.
            if (c.TryGotoNext(
                MoveType.AfterLabel,
                x => x.MatchLdloc(0),
                x => x.MatchLdfld(out _),
                x => x.MatchLdfld<DamageInfo>("damageType"),
                x => x.MatchLdcI4(2)
                ))
            {
                c.Emit(OpCodes.Ldarg, 0);
                c.Emit(OpCodes.Ldarg, 1);
                c.EmitDelegate<Action<HealthComponent, DamageInfo>>((self, damageInfo) =>
                {
                    CharacterBody victimBody = self.body;
                    if (damageInfo.attacker != null)
                    {
                        CharacterBody attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                        if (attackerBody != null && attackerBody.inventory != null && victimBody != null && damageInfo.procCoefficient > 0f)
                        {
                            int itemCount = attackerBody.inventory.GetItemCountEffective(DLC2Content.Items.KnockBackHitEnemies);
                            // The roll uses finChance as a percentage with the attacker's master
                            // for luck. It is not scaled by item count or proc coefficient, and
                            // the stack count only has to be above zero.
                            if (itemCount > 0 && Util.CheckRoll(finChance.Value, attackerBody.master))
                            {
                                DamageAPI.AddModdedDamageType(damageInfo, DamageTypes.breachingFinProc);
                            };
                        };
                    };
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1.1 failed!");
            };
            int damageTypeLoc = -1;
            // The stloc after the damageType test against 64 gives the bool local that the next
            // delegate overwrites.
            if (c.TryGotoNext(
                MoveType.After,
                x => x.MatchLdfld<DamageInfo>("damageType"),
                x => x.MatchLdcI4(64)
                ))
            {
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchStloc(out damageTypeLoc)))
                {
                    c.Emit(OpCodes.Ldarg, 1);
                    c.Emit(OpCodes.Ldloc, damageTypeLoc);
                    // The original flag is kept, and it is also set to true for any hit tagged in
                    // stage 1.
                    c.EmitDelegate<Func<DamageInfo, bool, bool>>((damageInfo, flag) =>
                    {
                        if (DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.breachingFinProc) || flag)
                        {
                            return true;
                        }
                        else return false;
                    });
                    c.Emit(OpCodes.Stloc, damageTypeLoc);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2.2 failed!");
                };
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 2.1 failed!");
            };
            int damageMultiplierLoc = -1;
            ILLabel nextInstr = il.DefineLabel();
            // Matches the multiplier computation that follows a ble in order to capture
            // damageMultiplierLoc. The cursor then steps back, so the insertion lands before the
            // canPerformBackstab check and not at this match.
            if (c.TryGotoNext(
                MoveType.After,
                x => x.MatchBle(out _),
                x => x.MatchLdloc(out damageMultiplierLoc),
                x => x.MatchLdcR4(1.0f),
                x => x.MatchLdcR4(0.75f),
                x => x.MatchLdloc(out _),
                x => x.MatchConvR4(),
                x => x.MatchMul()
                ))
            {
                if (c.TryGotoPrev(
                MoveType.Before,
                x => x.MatchLdloc(0),
                x => x.MatchLdfld(out _),
                x => x.MatchCallvirt<CharacterBody>("get_canPerformBackstab")
                ))
                {
                    c.Emit(OpCodes.Ldarg, 0);
                    c.Emit(OpCodes.Ldarg, 1);
                    // Runs only for tagged hits with an attacker holding KnockBackHitEnemies and
                    // procCoefficient above zero. It pushes the victim, spawns the fin effect and
                    // returns the damage factor.
                    c.EmitDelegate<Func<HealthComponent, DamageInfo, float>>((self, damageInfo) =>
                    {
                        float multiplier = 1f;
                        CharacterBody victimBody = self.body;
                        CharacterBody attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                        if (attackerBody != null && attackerBody.inventory != null && victimBody != null && damageInfo.procCoefficient > 0f)
                        {
                            CharacterMotor victimMotor = victimBody.GetComponent<CharacterMotor>();
                            Rigidbody victimRb = victimBody.GetComponent<Rigidbody>();
                            int itemCount = attackerBody.inventory.GetItemCountEffective(DLC2Content.Items.KnockBackHitEnemies);
                            if (itemCount > 0 && DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.breachingFinProc))
                            {
                                // Victims with either of these body flags get no knockback, but
                                // they still get the effect, the damage color and the damage bonus
                                // below.
                                if (!victimBody.bodyFlags.HasFlag((CharacterBody.BodyFlags)16384)
                                    && !victimBody.bodyFlags.HasFlag((CharacterBody.BodyFlags)65536))
                                {
                                    if (victimMotor != null)
                                    {
                                        Log.Message(victimMotor.mass);
                                        Ray aimRay = attackerBody.inputBank.GetAimRay();
                                        Vector3 direction = aimRay.direction;
                                        direction.y = 0f;
                                        // Force grows with the hit's damage relative to the
                                        // attacker's damage stat, then scales with victim mass
                                        // capped at ×10. Example: finForce 1000, finForceScale
                                        // 500, damage 30 and attacker damage 12 give 1000 + 500 ×
                                        // 2.5 = 2250. A mass of 300 makes that 6750, and a mass of
                                        // 2000 hits the cap at 22500.
                                        float finalForce = finForce.Value + (finForceScale.Value * (damageInfo.damage / attackerBody.damage ));
                                        finalForce *= Math.Min(victimMotor.mass / 100f, 10f);
                                        // Grounded victims are launched along the flattened aim
                                        // with 40% extra upward force. Airborne victims get 30%
                                        // horizontal and full downward force, which slams them
                                        // down.
                                        if (victimMotor.isGrounded)
                                        {
                                            // If the attacker aims straight up or down, the
                                            // flattened direction has zero length. Its normalized
                                            // value is then zero, so only the vertical part is
                                            // applied.
                                            Vector3 horizontalForce = direction.normalized * finalForce;
                                            Vector3 verticalForce = Vector3.up * finalForce * .4f;
                                            victimMotor.ApplyForce(horizontalForce + verticalForce);
                                        }
                                        else
                                        {
                                            Vector3 horizontalForce = direction.normalized * finalForce * .3f;
                                            Vector3 verticalForce = Vector3.down * finalForce;
                                            victimMotor.ApplyForce(horizontalForce + verticalForce);
                                        }
                                    }
                                    else if (victimRb != null)
                                    {
                                        // Bodies without a CharacterMotor use their RigidbodyMotor
                                        // mass and always get the downward, airborne-style push as
                                        // an impulse.
                                        RigidbodyMotor rigidbodyMotor = victimRb.GetComponent<RigidbodyMotor>();
                                        if (rigidbodyMotor != null)
                                        {
                                            Log.Message(rigidbodyMotor.mass);
                                            Ray aimRay = attackerBody.inputBank.GetAimRay();
                                            Vector3 direction = aimRay.direction;
                                            direction.y = 0f;
                                            float finalForce = finForce.Value + (finForceScale.Value * (damageInfo.damage / attackerBody.damage ));
                                            finalForce *= Math.Min(rigidbodyMotor.mass / 100f, 10f);
                                            Vector3 horizontalForce = direction.normalized * finalForce * .3f;
                                            Vector3 verticalForce = Vector3.down * finalForce;
                                            victimRb.AddForce(horizontalForce + verticalForce, ForceMode.Impulse);
                                        }
                                    }

                                }
                                float modelRadius = 1f;
                                switch (self.body.hullClassification)
                                {
                                    case HullClassification.Human:
                                        modelRadius = 1f;
                                        break;
                                    case HullClassification.Golem:
                                        modelRadius = 5f;
                                        break;
                                    case HullClassification.BeetleQueen:
                                        modelRadius = 10f;
                                        break;
                                }
                                modelRadius = victimBody.radius;
                                // The knockbackFinEffect is scaled to the victim's radius and
                                // transmitted to clients through the final argument.
                                EffectManager.SpawnEffect(CharacterBody.CommonAssets.knockbackFinEffect, new EffectData
                                {
                                    origin = self.body.gameObject.transform.position,
                                    scale = modelRadius
                                }, true);
                                damageInfo.damageColorIndex = (DamageColorIndex)14;
                                // Example: with finDamage 0.25 and three stacks, the returned
                                // factor is 1.75.
                                multiplier += (float)itemCount * finDamage.Value;
                            };
                        }
                        return multiplier;
                    });
                    c.Emit(OpCodes.Ldloc, damageMultiplierLoc);
                    c.Emit(OpCodes.Mul);
                    c.Emit(OpCodes.Stloc, damageMultiplierLoc);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 3.2 failed!");
                }
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 3.1 failed!");
            };
            int localsMeleeBaseLoc = -1;
            // The matched brtrue's target is stored in nextInstr. This is where tagged hits are
            // later sent. The following armor read leads to the factor that gets clamped.
            if (c.TryGotoNext(
                        MoveType.After,
                        x => x.MatchBrtrue(out nextInstr),
                        x => x.MatchLdarg(0),
                        x => x.MatchLdfld<HealthComponent>("body"),
                        x => x.MatchCallvirt<CharacterBody>("get_armor")))
            {
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchDiv(),
                    x => x.MatchSub(),
                    x => x.MatchStloc(out localsMeleeBaseLoc)
                    ))
                {
                    c.Emit(OpCodes.Ldarg, 1);
                    c.Emit(OpCodes.Ldloc, localsMeleeBaseLoc);
                    // For tagged hits, an armor-derived factor below 1 is raised to 1, so it no
                    // longer reduces damage, while values above 1 are kept.
                    c.EmitDelegate<Func<DamageInfo, float, float>>((damageInfo,multiplier) =>
                    {
                        if (DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.breachingFinProc))
                        {
                            return Mathf.Max(multiplier, 1f);
                        }
                        else return multiplier;
                    });
                    c.Emit(OpCodes.Stloc, localsMeleeBaseLoc);
                    // If stage 3 failed, damageMultiplierLoc is still -1. No stloc matches it, and
                    // this stage logs 4.3 instead.
                    if (c.TryGotoNext(
                        MoveType.After,
                        x => x.MatchStloc(damageMultiplierLoc)))
                    {
                        c.Emit(OpCodes.Ldarg, 1);
                        c.EmitDelegate<Func<DamageInfo, bool>>((damageInfo) =>
                        {
                            if (DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.breachingFinProc))
                            {
                                return true;
                            }
                            else return false;
                        });
                        // Tagged hits jump to nextInstr, skipping the original instructions
                        // between this store and that label.
                        c.Emit(OpCodes.Brtrue, nextInstr);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 4.3 failed!");
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 4.2 failed!");
                }
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 4.1 failed!");
            }
        }
        public void OnRemoveFinBehaviour(On.RoR2.KnockbackFinBodyBehavior.orig_FixedUpdate orig, KnockbackFinBodyBehavior self)
        {

        }

        /// <summary>
        /// Stops the stock KnockBackHitEnemies item behavior from being added to a CharacterBody.
        /// This keeps the vanilla fin effect off while the hooks above supply their own.
        /// </summary>
        public void IL_RemoveFinBehaviour(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            if (c.TryGotoNext(
                MoveType.After,
                x => x.MatchLdarg(0),
                x => x.MatchLdarg(0),
                x => x.MatchCall<CharacterBody>("get_inventory"),
                x => x.MatchLdsfld(typeof(DLC2Content.Items), "KnockBackHitEnemies"),
                x => x.MatchCallvirt<Inventory>("GetItemCountEffective"),
                x => x.MatchCall<CharacterBody>("AddItemBehavior"),
                x => x.MatchPop()))
            {
                var removeItemBehaviorLogic = c.Next;
                // Stepping back over the seven matched instructions puts the branch at their
                // start. The whole AddItemBehavior call, including its pop, is skipped, so the
                // stack stays balanced.
                c.Index -= 7;
                c.Emit(OpCodes.Br, removeItemBehaviorLogic);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            };
        }

        /// <summary>
        /// Removes the flat DeathMark damage multiplier and replaces it with one that grows with
        /// the number of distinct debuffs and DOTs on the victim.
        /// </summary>
        public void IL_DeathMarkProcessDamage(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            int damageMultiplierLoc = -1;
            if (c.TryGotoNext(
                MoveType.After,
                x => x.MatchLdsfld(typeof(RoR2Content.Buffs), "DeathMark")))
            {
                if (c.TryGotoNext(
                        MoveType.After,
                        x => x.MatchLdloc(out damageMultiplierLoc),
                        x => x.MatchLdcR4(1.5f)))
                {
                    // The cursor steps back onto the ldc.r4 1.5. Setting it to 1 turns the
                    // original multiply into a no-op.
                    c.Index -= 1;
                    c.Next.Operand = 1f;
                    // The new factor is inserted right after the damage color index 7 store that
                    // follows the DeathMark check.
                    if (c.TryGotoNext(
                        MoveType.After,
                        x => x.MatchLdcI4(7),
                        x => x.MatchStfld<DamageInfo>("damageColorIndex")))
                    {
                        c.Emit(OpCodes.Ldarg_0);
                        c.EmitDelegate<Func<HealthComponent, float>>((self) =>
                        {
                            CharacterBody victimBody = self.body;
                            int num = 0;
                            // Each debuff counts once, whatever its stack count, and each DOT
                            // index from Bleed up to Count counts once if it is active.
                            foreach (BuffIndex buffIndex in BuffCatalog.debuffBuffIndices)
                            {
                                if (victimBody.HasBuff(buffIndex))
                                {
                                    num++;
                                }
                            }
                            DotController dotController = DotController.FindDotController(victimBody.gameObject);
                            if (dotController)
                            {
                                for (DotController.DotIndex dotIndex = DotController.DotIndex.Bleed; dotIndex < DotController.DotIndex.Count; dotIndex++)
                                {
                                    if (dotController.HasDotActive(dotIndex))
                                    {
                                        num++;
                                    }
                                }
                            }
                            // Example: 3 debuffs and 2 DOTs with markDamage 0.1 give 1.5. Fourteen
                            // effects are capped at 10, giving 2.0.
                            num = Math.Min(num, 10);
                            float multiplier = 1f + ((float)num * markDamage.Value);
                            return multiplier;
                        });
                    c.Emit(OpCodes.Ldloc, damageMultiplierLoc);
                    c.Emit(OpCodes.Mul);
                    c.Emit(OpCodes.Stloc, damageMultiplierLoc);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 3 failed!");
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                };
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            };
        }
        /// <summary>
        /// After the stock ProcDeathMark call, adds a separate chance-based DeathMark application
        /// whose duration scales with item stacks.
        /// </summary>
        public void IL_DeathMarkProcessHit(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            int procLoc = -1;
            if (c.TryGotoNext(
                MoveType.After,
                x => x.MatchLdloc(out procLoc),
                x => x.MatchCall(typeof(GlobalEventManager), "ProcDeathMark")))
            {
                c.Emit(OpCodes.Ldarg_1);
                c.Emit(OpCodes.Ldarg_2);
                c.EmitDelegate<Action<DamageInfo, GameObject>>((damageInfo, victim) =>
                {
                    CharacterBody attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                    CharacterBody victimBody = victim.GetComponent<CharacterBody>();
                    if (attackerBody != null && victimBody != null)
                    {
                        int itemCount = attackerBody.inventory.GetItemCountEffective(RoR2Content.Items.DeathMark);
                        // The chance is scaled by proc coefficient. For example, markChance 10
                        // with a coefficient of 0.5 gives a 5% roll, influenced by the attacker
                        // master's luck.
                        if (itemCount > 0 && RoR2.Util.CheckRoll(markChance.Value * damageInfo.procCoefficient, attackerBody.master))
                        {
                            float stackDuration = GetStackedStats(markDuration.Value, markDurationStack.Value, itemCount);
                            // A fresh mark is added with the stacked duration. An existing mark is
                            // only refreshed to that duration, so repeated procs never create a
                            // second DeathMark instance.
                            if (!victimBody.HasBuff(RoR2Content.Buffs.DeathMark))
                            {
                                victimBody.AddTimedBuff(RoR2Content.Buffs.DeathMark, stackDuration);
                            } else
                            {
                                victimBody.SetTimedBuffDurationIfPresent(RoR2Content.Buffs.DeathMark, stackDuration, true);
                            };
                        };
                    };
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            };
        }
        private void OnProcDeathMark(On.RoR2.GlobalEventManager.orig_ProcDeathMark orig, GameObject victim, CharacterBody victimBody, CharacterMaster attackerMaster)
        {
        }
        private void ModifyAmmoPack()
        {
            DumpComponents(ammoPack);
        }
    };
};
