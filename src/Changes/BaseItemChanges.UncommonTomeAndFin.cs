/*
 * Rebalances several items by hooking game methods with MonoMod. On hooks replace or wrap whole
 * methods, and IL hooks splice delegates into existing bodies at matched instruction patterns. The
 * knockback fin works in stages inside one damage-processing body: an early delegate rolls and
 * tags the DamageInfo with breachingFinProc, and later splices read that tag to set a flag, scale
 * the damage multiplier, clamp a local and skip a block. When a pattern is not found, each IL hook
 * logs an error and leaves the rest of its target unpatched. Delegates read UncommonConfigs values
 * at call time, but IL_TomeDeath copies its value into the IL when the hook is applied.
 */
using System;
using On;
using GalvoVel.Modules;
using System.Linq.Expressions;
using Mono.Cecil.Cil;
using RoR2;
using UnityEngine;
using Mono.Cecil;
using RoR2.Networking;
using RoR2.Items;
using UnityEngine.Networking;
using UnityEngine.Events;
using UnityEngine.AddressableAssets;
using EntityStates;
using R2API;
using HG;
using RoR2.Orbs;
using MonoMod.Cil;
using static GalvoVel.Changes.Configs;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class UncommonItemChanges
        {
            /// <summary>
            /// Replaces the generator's FixedUpdate outright. orig is never called, so the only
            /// per-tick behaviour left is removing the generator object on the server once its
            /// holdout zone is gone or fully charged. Ticks with no elapsed time skip the check.
            /// </summary>
            private void OnDaisyUpdate(On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_FixedUpdate orig, EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self)
            {
                if (NetworkServer.active && self.GetDeltaTime() > 0)
                {
                    // A destroyed zone compares false in Unity, so a missing zone and a charge at
                    // or above 1 both end the generator.
                    if (!self.holdoutZone || self.holdoutZone.charge >= 1f)
                    {
                        EntityState.Destroy(self.outer.gameObject);
                    }
                }
            }

            /// <summary>
            /// Ignores both arguments and always reports a full fraction of 1, whatever the pulse
            /// count.
            /// </summary>
            private float OnCalculateDaisyFraction(On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_CalculateNextPulseFraction orig, int pulseCount, float previousPulseFraction)
            {
                //return the full pulse fraction
                return 1f;
            }

            /// <summary>
            /// Wards with a DaisyFieldToken child follow the linked zone's current radius every
            /// frame, dropping to 0 when there is no zone controller. Wards without the token keep
            /// their own radius. The radius is set before orig, so this frame's update already uses
            /// it.
            /// </summary>
            private void OnDaisyWardUpdate(On.RoR2.HealingWard.orig_Update orig, RoR2.HealingWard self)
            {
                var daisyToken = self.GetComponentInChildren<DaisyFieldToken>();

                if (daisyToken != null)
                {
                    if (daisyToken.zoneController != null)
                    {
                        self.Networkradius = daisyToken.zoneController.currentRadius;
                    }
                    else
                    {
                        self.Networkradius = 0f;
                    }
                }
                orig(self);
            }

            /// <summary>
            /// Wards with a DaisyFieldToken skip orig, so HealOccupants does nothing for them, and
            /// every other ward heals as before.
            /// </summary>
            private void OnDaisyWardHeal(On.RoR2.HealingWard.orig_HealOccupants orig, RoR2.HealingWard self)
            {
                var daisyToken = self.GetComponentInChildren<DaisyFieldToken>();

                if (daisyToken != null)
                {
                     
                }
                else
                {
                    Log.Message("Bye!");
                    orig(self);
                }
            }

            /// <summary>
            /// Replaces the first 4 constant after the BonusGoldPackOnKill item load with
            /// tomeChance. The config value is written into the IL when the hook is applied, so
            /// later changes to it are not seen by this method.
            /// </summary>
            public void IL_TomeDeath(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                ILLabel afterChance = il.DefineLabel();

                // MoveType.After leaves the cursor just past the item load, so the constant search
                // starts there and cannot match an earlier 4.
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), nameof(RoR2.RoR2Content.Items.BonusGoldPackOnKill))
                    ))
                {
                    if (c.TryGotoNext(
                            x => x.MatchLdcR4(4f)
                        ))
                    {
                        c.Next.Operand = UncommonConfigs.tomeChance.Value;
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
            /// Rolls once per interaction for a money pack at the interacted object. The percent
            /// chance is tomeChance times the interactor's effective item count, so 5 with 3 items
            /// gives 15. Interactors without a CharacterBody or inventory get nothing.
            /// </summary>
            private void OnTomeInteraction(RoR2.Interactor interactor, RoR2.IInteractable interactable, GameObject interactableObject)
            {
                CharacterBody interactorBody = interactor.gameObject.GetComponent<CharacterBody>();
                if (interactorBody != null && interactorBody.inventory != null && interactableObject.transform != null)
                {
                    UnityEngine.Vector3 spawnPosition = interactableObject.transform.position;
                    // Raises the spawn point 1.5 units above the object's pivot.
                    spawnPosition.y += 1.5f;
                    int itemCount = interactorBody.inventory.GetItemCountEffective(RoR2.RoR2Content.Items.BonusGoldPackOnKill);
                    if (itemCount > 0 && Util.CheckRoll(UncommonConfigs.tomeChance.Value * itemCount, interactorBody.master))
                    {
                        GameObject moneyPack = UnityEngine.Object.Instantiate<GameObject>(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/BonusMoneyPack"), spawnPosition, UnityEngine.Random.rotation);
                        // Sets the pack's TeamFilter to the interactor's team. Prefabs without a
                        // TeamFilter keep their default.
                        TeamFilter teamFilter = moneyPack.GetComponent<TeamFilter>();
                        if (teamFilter)
                        {
                            teamFilter.teamIndex = interactorBody.teamComponent.teamIndex;
                        }
                        // The pack is replicated to clients only through NetworkServer.Spawn,
                        // which needs an active server.
                        NetworkServer.Spawn(moneyPack);
                    }
                }
            }

            /// <summary>
            /// When the last Cloak stack ends on a body holding Phasing, this grants
            /// StealthDamageBuff for stealthWindow seconds, and the duration does not grow with
            /// stacks. orig runs afterwards either way, so the removal itself is unchanged.
            /// </summary>
            private void OnStealthLost(On.RoR2.CharacterBody.orig_OnBuffFinalStackLost orig, RoR2.CharacterBody self, RoR2.BuffDef buffDef)
            {
                if (buffDef == RoR2Content.Buffs.Cloak)
                {
                    if (self.inventory != null && self.inventory.GetItemCountEffective(RoR2.RoR2Content.Items.Phasing) > 0)
                    {
                        self.AddTimedBuff(GalvoVel.Modules.Buffs.StealthDamageBuff, UncommonConfigs.stealthWindow.Value);
                    }
                }
                orig(self, buffDef);
            }

            /// <summary>
            /// Redirects the SlowOnHit branch. The original code between the item's count check and
            /// its branch target is skipped, and the victim gets Slow60 for chronoDuration seconds
            /// instead.
            /// </summary>
            public void IL_ChronoProcessHit(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                ILLabel afterChronobauble = il.DefineLabel();

                //find chronobauble
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), nameof(RoR2.RoR2Content.Items.SlowOnHit))
                    ))
                {
                    //find the bre (branch less than or equal) for later
                    if (c.TryGotoNext(MoveType.After,
                            x => x.MatchBle(out afterChronobauble)
                        ))
                    {
                        //load arg 2 to get the victim
                        c.Emit(OpCodes.Ldarg_2);
                        // Inserted right after the ble, so it runs only on the fall-through path
                        // where the ble did not jump. The duration is a flat config value and is
                        // not scaled by item count.
                        c.EmitDelegate<Action<GameObject>>((victim) =>
                        {
                            // Victims without a CharacterBody are skipped silently.
                            CharacterBody body = victim.GetComponent<CharacterBody>();
                            if (body != null)
                            {
                                body.AddTimedBuff(RoR2Content.Buffs.Slow60, UncommonConfigs.chronoDuration.Value);
                            }
                        });
                        // Jumping to the ble's own target skips the original instructions that
                        // followed it, so only the slow above applies on this path.
                        c.Emit(OpCodes.Br, afterChronobauble);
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
            /// orig is never called, so the behaviour's own FixedUpdate does not run while this
            /// hook is installed.
            /// </summary>
            private void OnPhasingBodyUpdate(On.RoR2.Items.PhasingBodyBehavior.orig_FixedUpdate orig, RoR2.Items.PhasingBodyBehavior self)
            {
                if (self.body.healthComponent.alive)
                {
                }
            }

            /// <summary>
            /// Patches damage processing in four ordered stages that share one cursor and two
            /// captured locals. Each stage searches forward from where the previous one stopped,
            /// except stage three, which steps back before the backstab check. The breachingFinProc
            /// tag set in stage one is what every later stage checks.
            /// </summary>
            public void IL_FinProcessDamage(ILContext il)
            {
                var c = new ILCursor(il);

                // AfterLabel moves any labels on the matched ldloc.0 onto the inserted code, so
                // branches that jumped to that instruction also run the roll.
                if (c.TryGotoNext(MoveType.AfterLabel,
                    x => x.MatchLdloc(0),
                    x => x.MatchLdfld(out _),
                    x => x.MatchLdfld<DamageInfo>(nameof(DamageInfo.damageType)),
                    x => x.MatchLdcI4(2)
                    ))
                {
                    // Argument 0 is the HealthComponent being damaged and argument 1 is the
                    // DamageInfo, matching the delegate's parameters.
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
                                if (itemCount > 0)
                                {
                                    // Rolls finChance once per qualifying hit regardless of stack
                                    // count. Hits with procCoefficient 0, or without an attacker
                                    // body, never get the tag.
                                    if (Util.CheckRoll(UncommonConfigs.finChance.Value, attackerBody.master))
                                    {
                                        DamageAPI.AddModdedDamageType(damageInfo, DamageTypes.breachingFinProc);
                                    }
                                }
                            }
                        }
                    });
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                // Stage two: after the damageType test against 64, the next stored local is
                // captured and ORed with the fin tag. A tagged hit always leaves it true, while
                // untagged hits keep the original value.
                var damageTypeFlagLoc = 0;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdfld<DamageInfo>(nameof(DamageInfo.damageType)),
                    x => x.MatchLdcI4(64)
                    ))
                {
                    if (c.TryGotoNext(MoveType.After,
                    x => x.MatchStloc(out damageTypeFlagLoc)
                    ))
                    {
                        c.Emit(OpCodes.Ldarg, 1);
                        c.Emit(OpCodes.Ldloc, damageTypeFlagLoc);
                        // Takes the DamageInfo and the just-stored bool, and writes the result
                        // back into the same local.
                        c.EmitDelegate<Func<DamageInfo, bool, bool>>((damageInfo, hasDamageTypeFlag) =>
                        {
                            if (DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.breachingFinProc) || hasDamageTypeFlag)
                            {
                                return true;
                            }
                            return false;
                        });
                        c.Emit(OpCodes.Stloc, damageTypeFlagLoc);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 2.2 failed!");
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2.1 failed!");
                }
                // Stage three captures the multiplier local from the pattern that multiplies it by
                // an expression built from 1, 0.75 and a converted local. The fin factor is then
                // inserted before the canPerformBackstab check that precedes that pattern.
                var multiplierLoc = 0;
                if (c.TryGotoNext(
                    MoveType.After,
                    x => x.MatchBle(out _),
                    x => x.MatchLdloc(out multiplierLoc),
                    x => x.MatchLdcR4(1),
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
                        // Returns 1 for untagged hits, so the multiply below leaves the multiplier
                        // unchanged. Tagged hits from an attacker with N fins return 1 + N ×
                        // finDamage, so 2 fins at 0.1 give 1.2.
                        c.EmitDelegate<Func<HealthComponent, DamageInfo, float>>((self, damageInfo) =>
                        {
                            float damageMult = 1f;
                            CharacterBody victimBody = self.body;
                            CharacterBody attackerBody = damageInfo.attacker ? damageInfo.attacker.GetComponent<CharacterBody>() : null;
                            if (attackerBody != null && attackerBody.inventory != null && victimBody != null && damageInfo.procCoefficient > 0f)
                            {
                                CharacterMotor characterMotor = victimBody.GetComponent<CharacterMotor>();
                                Rigidbody rigidbody = victimBody.GetComponent<Rigidbody>();
                                int itemCount = attackerBody.inventory.GetItemCountEffective(DLC2Content.Items.KnockBackHitEnemies);
                                if (itemCount > 0 && DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.breachingFinProc))
                                {
                                    // Knockup- or knockback-immune bodies, bosses and bodies still
                                    // holding FinKnockbackImmunity are not pushed, but the effect,
                                    // damage colour and damage bonus below still apply.
                                    if (!victimBody.bodyFlags.HasFlag(CharacterBody.BodyFlags.IgnoreKnockup)
                                        && !victimBody.bodyFlags.HasFlag(CharacterBody.BodyFlags.IgnoreKnockback)
                                        && !victimBody.isBoss
                                        && !victimBody.HasBuff(GalvoVel.Modules.Buffs.FinKnockbackImmunity))
                                    {
                                        // The 1.5 second immunity limits each victim to one push
                                        // per window, however many tagged hits land.
                                        victimBody.AddTimedBuff(GalvoVel.Modules.Buffs.FinKnockbackImmunity, 1.5f);
                                        if (characterMotor != null)
                                        {
                                            Log.Message(characterMotor.mass);
                                            Ray aimRay = attackerBody.inputBank.GetAimRay();
                                            Vector3 direction = aimRay.direction;
                                            // Dropping the vertical part keeps the push
                                            // horizontal. An aim straight up or down normalizes to
                                            // a zero vector, leaving only the vertical force.
                                            direction.y = 0f;
                                            // Force scales with the hit's damage relative to the
                                            // attacker's base damage. With finForce 20 and
                                            // finForceScale 10, a hit for 3× base damage gives 20
                                            // + 10 × 3 = 50.
                                            float force = UncommonConfigs.finForce.Value + UncommonConfigs.finForceScale.Value * (damageInfo.damage / attackerBody.damage);
                                            // Mass divided by 100 gives the multiplier, capped at
                                            // 7.5 from mass 750 up. A mass of 200 turns 50 into
                                            // 100.
                                            force *= Mathf.Min(characterMotor.mass / 100f, 7.5f);
                                            // Grounded targets are shoved along the aim with 40%
                                            // of the force upward. Airborne targets get 30%
                                            // sideways and the full force downward.
                                            if (characterMotor.isGrounded)
                                            {
                                                Vector3 horizontalForce = direction.normalized * force;
                                                Vector3 verticalForce = Vector3.up * force * 0.4f;
                                                characterMotor.ApplyForce(horizontalForce + verticalForce, false, false);
                                            }
                                            else
                                            {
                                                Vector3 horizontalForce = direction.normalized * force * 0.3f;
                                                Vector3 verticalForce = Vector3.down * force;
                                                characterMotor.ApplyForce(horizontalForce + verticalForce, false, false);
                                            }
                                        }
                                        else if (rigidbody != null)
                                        {
                                            // Rigidbody targets are pushed only when they also
                                            // have a RigidbodyMotor. They always get the airborne
                                            // vector, applied as an impulse.
                                            RigidbodyMotor rigidbodyMotor = rigidbody.GetComponent<RigidbodyMotor>();
                                            if (rigidbodyMotor != null)
                                            {
                                                Log.Message(rigidbodyMotor.mass);
                                                Ray aimRay = attackerBody.inputBank.GetAimRay();
                                                Vector3 direction = aimRay.direction;
                                                direction.y = 0f;
                                                float force = UncommonConfigs.finForce.Value + UncommonConfigs.finForceScale.Value * (damageInfo.damage / attackerBody.damage);
                                                force *= Mathf.Min(rigidbodyMotor.mass / 100f, 7.5f);
                                                Vector3 horizontalForce = direction.normalized * force * 0.3f;
                                                Vector3 verticalForce = Vector3.down * force;
                                                rigidbody.AddForce(horizontalForce + verticalForce, ForceMode.Impulse);
                                            }
                                        }
                                    }
                                    // Every tagged hit gets the fin effect, sized by the victim's
                                    // radius, and the fin's damage colour.
                                    float effectScale = victimBody.radius;
                                    EffectManager.SpawnEffect(CharacterBody.CommonAssets.knockbackFinEffect, new EffectData
                                    {
                                        origin = self.body.gameObject.transform.position,
                                        scale = effectScale
                                    }, true);
                                    damageInfo.damageColorIndex = DamageColorIndex.KnockBackHitEnemies;
                                    damageMult += itemCount * UncommonConfigs.finDamage.Value;
                                }
                            }
                            return damageMult;
                        });
                        // Multiplies the returned factor into the multiplier local: factor, then
                        // local, then mul, then store back.
                        c.Emit(OpCodes.Ldloc, multiplierLoc);
                        c.Emit(OpCodes.Mul);
                        c.Emit(OpCodes.Stloc, multiplierLoc);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 3.2 failed!");
                    }
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 3.1 failed!");
                }
                // Stage four first captures the brtrue target as afterBloodshot. After the armor
                // read that follows it, the value stored by the next div, sub, stloc sequence is
                // raised to at least 1 for tagged hits, so 0.6 becomes 1 while 1.3 is kept.
                int armorLoc = 0;
                var afterBloodshot = il.DefineLabel();
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchBrtrue(out afterBloodshot),
                    x => x.MatchLdarg(0),
                    x => x.MatchLdfld<HealthComponent>(nameof(HealthComponent.body)),
                    x => x.MatchCallvirt<CharacterBody>("get_armor")
                    ))
                {
                    if (c.TryGotoNext(MoveType.After,
                       x => x.MatchDiv(),
                       x => x.MatchSub(),
                       x => x.MatchStloc(out armorLoc)
                       ))
                    {
                        c.Emit(OpCodes.Ldarg, 1);
                        c.Emit(OpCodes.Ldloc, armorLoc);
                        c.EmitDelegate<Func<DamageInfo, float, float>>((damageInfo, multiplier) =>
                        {
                            if (DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.breachingFinProc))
                            {
                                return Mathf.Max(multiplier, 1);
                            }
                            return multiplier;
                        });
                        c.Emit(OpCodes.Stloc, armorLoc);

                        // Matches the next store to the multiplier local captured in stage three.
                        // If that stage found nothing, multiplierLoc is still 0 and this matches
                        // local 0.
                        if(c.TryGotoNext(MoveType.After,
                        x => x.MatchStloc(multiplierLoc)
                        ))
                        {
                            c.Emit(OpCodes.Ldarg, 1);
                            // Tagged hits branch straight to afterBloodshot, skipping the
                            // instructions between this store and that label. Untagged hits fall
                            // through to them.
                            c.EmitDelegate<Func<DamageInfo,bool>>((damageInfo) => 
                            { 
                                if (DamageAPI.HasModdedDamageType(damageInfo, DamageTypes.breachingFinProc))
                                {
                                    return true;
                                }
                                return false;
                            });
                            c.Emit(OpCodes.Brtrue,afterBloodshot);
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
            /// <summary>
            /// Has an empty body and never calls orig, so KnockbackFinBodyBehavior's FixedUpdate
            /// does nothing while this hook is installed.
            /// </summary>
            public void OnRemoveFinBehaviour(On.RoR2.KnockbackFinBodyBehavior.orig_FixedUpdate orig, RoR2.KnockbackFinBodyBehavior self)
            {

            }

            /// <summary>
            /// Skips the AddItemBehavior call for KnockBackHitEnemies, so the body never gets that
            /// behaviour through this path.
            /// </summary>
            public void IL_RemoveFinBehaviour(ILContext il)
            {
                var c = new ILCursor(il);

                if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdarg(0),
                x => x.MatchLdarg(0),
                x => x.MatchCall<CharacterBody>("get_inventory"),
                x => x.MatchLdsfld(typeof(DLC2Content.Items), nameof(DLC2Content.Items.KnockBackHitEnemies)),
                x => x.MatchCallvirt<Inventory>(nameof(Inventory.GetItemCountEffective)),
                x => x.MatchCall(typeof(CharacterBody), nameof(CharacterBody.AddItemBehavior)),
                x => x.MatchPop()
                ))
                {
                    Instruction skipInstruction = c.Next;
                    // The match is seven instructions long, and stepping back puts the cursor at
                    // its first ldarg.0. The emitted branch then jumps over all seven to the
                    // instruction after pop, so nothing is left on the stack.
                    c.Index -= 7;
                    c.Emit(OpCodes.Br, skipInstruction);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            /// <summary>
            /// Sets the 1.5 constant after the DeathMark buff check to 1. It then multiplies the
            /// captured multiplier local by a factor that counts the victim's debuffs and active
            /// damage-over-time effects.
            /// </summary>
            public void IL_DeathMarkProcessDamage(ILContext il)
            {
                var c = new ILCursor(il);

                var damageMultLoc = 0;
                if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdsfld(typeof(RoR2Content.Buffs), nameof(RoR2Content.Buffs.DeathMark))
                ))
                {
                    if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdloc(out damageMultLoc),
                    x => x.MatchLdcR4(1.5f)
                    ))
                    {
                        // After the match, the cursor sits past the 1.5 constant. Stepping back
                        // one makes that constant Next, so its operand can be overwritten.
                        c.Index -= 1;
                        c.Next.Operand = 1f;

                        if (c.TryGotoNext(MoveType.After,
                        x => x.MatchLdcI4((int)DamageColorIndex.DeathMark),
                        x => x.MatchStfld(typeof(DamageInfo), nameof(DamageInfo.damageColorIndex))
                        ))
                        {
                            // Inserted after damageColorIndex is set to DeathMark, so the factor
                            // is applied on the same path as that colour.
                            c.Emit(OpCodes.Ldarg, 0);
                            c.EmitDelegate<Func<HealthComponent, float>>((self) =>
                            {
                                CharacterBody body = self.body;
                                int debuffCount = 0;
                                // Each debuff counts once however many stacks it has, since only
                                // HasBuff is checked.
                                foreach (BuffIndex buffIndex in BuffCatalog.debuffBuffIndices)
                                {
                                    if (body.HasBuff(buffIndex))
                                    {
                                        debuffCount++;
                                    }
                                    
                                }
                                DotController dotController = DotController.FindDotController(body.gameObject);
                                if (dotController)
                                {
                                    // Each active DoT index from Bleed up to 13 adds one more.
                                    for (DotController.DotIndex dotIndex = DotController.DotIndex.Bleed; (int)dotIndex < 14; dotIndex++)
                                    {
                                        if (dotController.HasDotActive(dotIndex))
                                        {
                                            debuffCount++;
                                        }
                                    }
                                }
                                // Capped at 10. With markDamage 0.1, 3 debuffs plus 2 DoTs give
                                // 1.5, and a count of 12 gives 2.0.
                                debuffCount = Math.Min(debuffCount, 10);
                                return 1f + debuffCount * UncommonConfigs.markDamage.Value;
                            });
                            c.Emit(OpCodes.Ldloc, damageMultLoc);
                            c.Emit(OpCodes.Mul);
                            c.Emit(OpCodes.Stloc, damageMultLoc);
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
        }
    }
}
