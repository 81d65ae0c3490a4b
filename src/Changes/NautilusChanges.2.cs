/*
 * Reworks two Nautilus items, ObserversEye (optics) and Wellies, by IL-patching the lambdas
 * compiled from their RegisterHooks so those lambdas only forward to the original game method or
 * return early, then supplying replacement hooks. Initialize does this separately for each enabled
 * option and overlays the description and pickup text. With ObserversEye, using equipment consumes
 * the equipment and grants a buff; the count of that buff drives both a collapse chance on hit and
 * a collapse damage multiplier. With Wellies, a per-body WelliesBehaviour recalculates stats when
 * the grounded state flips, OnWelliesStats grants crit damage or crit chance accordingly, and
 * crits weaken and push airborne victims down.
 */
using RoR2;
using RoR2.UI;
using R2API;
using BepInEx;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using Nautilus;
using Nautilus.Items;
using On;
using System;
using UnityEngine;
using UnityEngine.Networking;
using Mono.Cecil.Cil;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;
using RoR2.Navigation;
using RoR2.CharacterAI;
using Nautilus.Items.Void;
using R2API.Utils;
using R2API.Networking;

namespace GalvoVel.Changes
{
    public static class NautilusChanges
    {
        private static ILHook opticsHook1;
        private static ILHook opticsHook2;
        private static ILHook opticsHook3;
        private static ILHook welliesHook;
        /// <summary>
        /// Read once when the class is initialised, so it is null if the Wellies definition does
        /// not exist yet; every hook below checks it before use.
        /// </summary>
        private static ItemDef welliesDef = Nautilus.Items.ItemInit.Wellies.ItemDef;

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            if (Main.opticsEnable.Value)
            {
                // The fixed indices 1 to 3 below depend on the order of the returned lambdas,
                // which the log loop prints. The list must hold at least four entries, or the
                // indexing throws before any hook is made.
                List<MethodInfo> list = Main.GetAnonymousMethods(typeof(Nautilus.Items.ObserversEye), "RegisterHooks");
                foreach (MethodInfo m in list)
                {
                    Log.Message(m);
                }
                MethodInfo method1 = list[1];
                MethodInfo method2 = list[2];
                MethodInfo method3 = list[3];
                if (method1 != null)
                {
                    opticsHook1 = new ILHook(method1, IL_RemoveOpticsMethod1);
                    Log.Message("Success!");
                }
                if (method2 != null)
                {
                    opticsHook2 = new ILHook(method2, IL_RemoveOpticsMethod2);
                    Log.Message("Success!!");
                }
                if (method3 != null)
                {
                    opticsHook3 = new ILHook(method3, IL_RemoveOpticsMethod3);
                    Log.Message("Success!!!");
                }
                // These run on every hit and every damage-over-time infliction and read the optics
                // buff count granted in IL_RemoveOpticsMethod1.
                On.RoR2.DotController.InflictDot_refInflictDotInfo += OnInflictCollapse;
                On.RoR2.GlobalEventManager.OnHitEnemy += OnGlobalHitEnemy;

                string desc = $"Your equipment is <style=cIsHealth>consumed</style> on use, granting <style=cIsVoid>voidtouched power</style> for <style=cIsUtility>{Main.opticsDuration.Value}s</style> <style=cStack>(+{Main.opticsDurationStack.Value}s per stack)</style>. Additionally grants a stacking <style=cIsDamage>{(Main.opticsDamage.Value * 100f)}% collapse damage bonus</style> and <style=cIsDamage>{Main.opticsChance.Value}% chance to collapse</style> on hit for the rest of the stage. <style=cIsVoid>Corrupts all</style> <style=cIsDamage>Functional Couplers</style>.";
                LanguageAPI.AddOverlay("NT_ITEM_OBSERVERSEYE_DESC", desc);

                string pickup = $"Your equipment is consumed on use, granting you power from the void.";
                LanguageAPI.AddOverlay("NT_ITEM_OBSERVERSEYE_PICKUP", pickup);
            }
            if (Main.welliesEnable.Value)
            {
                List<MethodInfo> list = Main.GetAnonymousMethods(typeof(Nautilus.Items.Wellies), "RegisterHooks");
                foreach (MethodInfo m in list)
                {
                    Log.Message(m);
                }
                // Only the first lambda is replaced; per the delegate in IL_RemoveWelliesMethod,
                // it wraps HealthComponent.TakeDamageProcess.
                MethodInfo method1 = list[0];
                if (method1 != null)
                {
                    welliesHook = new ILHook(method1, IL_RemoveWelliesMethod);
                    Log.Message("Success!");
                }
                // OnWelliesStats only takes effect when stats are recalculated. The behaviour
                // added by AddWelliesBehaviour triggers that recalculation on each grounded-state
                // change.
                RecalculateStatsAPI.GetStatCoefficients += OnWelliesStats;
                On.RoR2.GlobalEventManager.ProcessHitEnemy += OnCritWeaken;
                On.RoR2.CharacterBody.OnInventoryChanged += AddWelliesBehaviour;
                // Overlay
                string stackDesc = Main.GetStackDesc(Main.welliesDurationStack.Value, "s");
                // Chance is shown as entered, and damage as a fraction times 100, matching how
                // OnWelliesStats adds them to critAdd and critDamageMultAdd.
                string desc = $"You have <style=cIsDamage>+{Main.welliesChance.Value}% <style=cStack>(+{Main.welliesChance.Value}% per stack)</style> crit chance</style> while <style=cIsUtility>airborne</style>, and <style=cIsDamage>+{Main.welliesDamage.Value * 100f}% <style=cStack>(+{Main.welliesDamage.Value * 100f}% per stack)</style> crit damage</style> while <style=cIsUtility>grounded</style>. Your <style=cIsDamage>critical strikes</style> can <style=cIsHealing>weaken</style> airborne foes for <style=cIsUtility>{Main.welliesDuration.Value}s</style>{stackDesc} and <style=cIsUtility>pull them to the ground</style>. <style=cIsVoid>Corrupts all Hiker's Boots</style>.";
                LanguageAPI.AddOverlay("NT_ITEM_WELLIES_DESC", desc);

                string pickup = $"Increases crit chance while airborne, and crit damage while grounded. Critical strikes drag foes downwards.";
                LanguageAPI.AddOverlay("NT_ITEM_WELLIES_PICKUP", pickup);
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void AddWelliesBehaviour(On.RoR2.CharacterBody.orig_OnInventoryChanged orig, CharacterBody self)
        {
            // Runs on the server or the authoritative client, before the original handler, and
            // passes the current effective Wellies count, which may be zero.
            if ((NetworkServer.active || self.hasEffectiveAuthority) && welliesDef != null)
            {
                self.AddItemBehavior<WelliesBehaviour>(self.inventory.GetItemCountEffective(welliesDef));
            }
            orig.Invoke(self);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBodyUpdate(On.RoR2.CharacterBody.orig_FixedUpdate orig, CharacterBody self)
        {
            // After the original fixed update, forces a stat recalculation on every physics tick
            // for bodies holding Wellies, whereas WelliesBehaviour recalculates only on a
            // grounded-state change.
            orig.Invoke(self);
            if (self.inventory && welliesDef)
            {
                if (self.inventory.GetItemCountEffective(welliesDef) > 0)
                {
                    self.RecalculateStats();
                }
            }

        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnWelliesStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender && sender.inventory)
            {
                // Bodies without a CharacterMotor get no bonus, since the grounded state is read
                // from the motor.
                if (sender.TryGetComponent(out CharacterMotor motor))
                {
                    if (welliesDef)
                    {
                        int count = sender.inventory.GetItemCountEffective(welliesDef);
                        if (count > 0)
                        {
                            // Example: with two stacks, a damage value of 0.2 adds 0.4 to the crit
                            // damage multiplier on the ground, and a chance value of 5 adds 10
                            // crit chance in the air; only one applies at a time.
                            if (motor.isGrounded)
                            {
                                float grounded = count * Main.welliesDamage.Value;
                                args.critDamageMultAdd += grounded;
                            }
                            else
                            {
                                float airborne = count * Main.welliesChance.Value;
                                args.critAdd += airborne;
                            }
                        }
                    }

                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnCritWeaken(On.RoR2.GlobalEventManager.orig_ProcessHitEnemy orig, GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
        {
            // The original hit processing runs first, so weakening is added after the standard
            // on-hit effects.
            orig.Invoke(self, damageInfo, victim);

            CharacterBody attacker = damageInfo.attacker ? damageInfo.attacker.GetComponent<CharacterBody>() : null;
            CharacterBody victimBody = victim ? victim.GetComponent<CharacterBody>() : null;
            // Requires a critical hit with a positive proc coefficient.
            if (damageInfo.crit && welliesDef && attacker && victimBody && attacker.inventory && damageInfo.procCoefficient > 0f)
            {
                int count = attacker.inventory.GetItemCountEffective(welliesDef);
                float weakenForce = Main.welliesForce.Value;
                // Skips victims whose lower-cased name contains "grandparent" or "voidraid", and
                // skips all victims when the configured force is zero or negative.
                if (count > 0 && weakenForce > 0f && !victim.name.ToLower().Contains("grandparent") && !victim.name.ToLower().Contains("voidraid"))
                {
                    float weakenDuration = Main.GetStackedStats(Main.welliesDuration.Value, Main.welliesDurationStack.Value, count);
                    // The first impulse is divided by the victim's mass. The second uses massIsOne
                    // with a hundredth of the force, so heavy victims still receive some downward
                    // velocity.
                    var banana = new PhysForceInfo
                    {
                        force = Vector3.down * weakenForce
                    };
                    var apple = new PhysForceInfo
                    {
                        force = Vector3.down * weakenForce / 100f,
                        massIsOne = true
                    };
                    // Motor-driven victims are affected only while airborne. A grounded victim
                    // falls through to the RigidbodyMotor check and, lacking that motor, gets
                    // nothing.
                    if (victim.TryGetComponent(out CharacterMotor motor) && !motor.isGrounded)
                    {
                        motor.ApplyForceImpulse(ref banana);
                        motor.ApplyForceImpulse(ref apple);
                        victimBody.AddTimedBuff(RoR2Content.Buffs.Weak, weakenDuration);
                        Util.PlaySound("Play_voidBarnacle_m1_chargeUp", victim.gameObject);
                    }
                    else if (victim.TryGetComponent(out RigidbodyMotor motor2))
                    {
                        motor2.ApplyForceImpulse(ref banana);
                        motor2.ApplyForceImpulse(ref apple);
                        victimBody.AddTimedBuff(RoR2Content.Buffs.Weak, weakenDuration);
                        Util.PlaySound("Play_voidBarnacle_m1_chargeUp", victim.gameObject);
                    }
                }

            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnGlobalHitEnemy(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, GlobalEventManager self, DamageInfo damageInfo, GameObject victimObject)
        {
            // Runs before the original, so the FractureOnHit flag added below is already in the
            // proc chain mask when the original handles this hit.
            if (!damageInfo.rejected && damageInfo.damage > 0f)
            {
                if (damageInfo.attacker && damageInfo.attacker.TryGetComponent(out CharacterBody attackerBody) && attackerBody.master)
                {
                    if (victimObject.TryGetComponent(out CharacterBody victimBody) && victimBody.healthComponent)
                    {
                        if (!damageInfo.procChainMask.HasProc(ProcType.FractureOnHit))
                        {
                            int opticsCount = attackerBody.GetBuffCount(Main.OpticsBuff);
                            if (opticsCount > 0)
                            {
                                // Example: a chance of 5 with three optics buffs and proc
                                // coefficient 0.5 gives 7.5, rolled as a percent using the
                                // attacker master's luck.
                                float chance = Main.opticsChance.Value * opticsCount * damageInfo.procCoefficient;
                                if (Util.CheckRoll(chance, attackerBody.master.luck, attackerBody.master))
                                {
                                    global::RoR2.DotController.DotDef dotDef = global::RoR2.DotController.GetDotDef(DotController.DotIndex.Fracture);
                                    // The duration passed is the Fracture dot's own tick interval.
                                    // Recording the proc makes the check above skip any later hit
                                    // that carries this mask.
                                    DotController.InflictDot(victimObject, damageInfo.attacker, damageInfo.inflictedHurtbox, DotController.DotIndex.Fracture, dotDef.interval);
                                    damageInfo.procChainMask.AddProc(ProcType.FractureOnHit);
                                }
                            }
                        }

                    }
                }
            }
            orig.Invoke(self, damageInfo, victimObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnInflictCollapse(On.RoR2.DotController.orig_InflictDot_refInflictDotInfo orig, ref global::RoR2.InflictDotInfo inflictDotInfo)
        {
            // The multiplier is changed through the ref argument before the original runs, so the
            // original inflicts the scaled dot.
            if (inflictDotInfo.attackerObject)
            {
                CharacterBody attackBody = inflictDotInfo.attackerObject.GetComponent<CharacterBody>();
                if (attackBody && attackBody.inventory)
                {
                    if (inflictDotInfo.dotIndex == DotController.DotIndex.Fracture)
                    {
                        int dotCount = attackBody.GetBuffCount(Main.OpticsBuff);
                        // Applies to every Fracture inflicted by this attacker, whatever its
                        // source. Example: two optics buffs at 0.25 each multiply collapse damage
                        // by 1.5.
                        inflictDotInfo.damageMultiplier *= 1f + (dotCount * Main.opticsDamage.Value);
                    }
                }
            }
            orig.Invoke(ref inflictDotInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static RoR2.UI.EquipmentIcon.DisplayData OnGenerateDisplay(On.RoR2.UI.EquipmentIcon.orig_GenerateDisplayData orig, RoR2.UI.EquipmentIcon self)
        {
            RoR2.UI.EquipmentIcon.DisplayData displayData = new RoR2.UI.EquipmentIcon.DisplayData();
            displayData = orig.Invoke(self);
            ItemDef NewOmni = Nautilus.Items.ItemInit.ObserversEye.ItemDef;
            // For the alternate-equipment icon of an inventory holding ObserversEye, the display
            // is forced visible even if the original hid it.
            if (self.targetInventory && self.targetInventory.GetItemCountEffective(NewOmni) > 0)
            {
                if (self.displayAlternateEquipment)
                {
                    displayData.hideEntireDisplay = false;
                }
            }
            return displayData;
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RemoveWelliesMethod(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            // Inserted at the start of the lambda. Arguments 1 to 3 are orig, the HealthComponent
            // and the DamageInfo, after the lambda's instance at 0. The trailing ret means the
            // lambda's own body never runs, so TakeDamageProcess behaves as unhooked.
            c.Emit(OpCodes.Ldarg_1);
            c.Emit(OpCodes.Ldarg_2);
            c.Emit(OpCodes.Ldarg_3);
            c.EmitDelegate<Action<On.RoR2.HealthComponent.orig_TakeDamageProcess, global::RoR2.HealthComponent, global::RoR2.DamageInfo>>((orig, self, damageInfo) =>
            {
                orig.Invoke(self, damageInfo);

            });
            c.Emit(OpCodes.Ret);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RemoveOpticsMethod1(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            // Pushes arguments 0 to 5 in the delegate's order: the ObserversEye instance, orig,
            // the slot, two bytes and the equipment index. The ret afterwards skips the lambda's
            // own body.
            c.Emit(OpCodes.Ldarg_0);
            c.Emit(OpCodes.Ldarg_1);
            c.Emit(OpCodes.Ldarg_2);
            c.Emit(OpCodes.Ldarg_3);
            c.Emit(OpCodes.Ldarg, 4);
            c.Emit(OpCodes.Ldarg, 5);
            c.EmitDelegate<Action<Nautilus.Items.ObserversEye, On.RoR2.EquipmentSlot.orig_OnEquipmentExecuted_byte_byte_EquipmentIndex, global::RoR2.EquipmentSlot, byte, byte, EquipmentIndex>>((item, orig, self, slot, set, index) =>
            {
                // The equipment fires first and is then consumed. The notification is sent before
                // SetEquipmentIndex so it still reads the index being removed.
                orig.Invoke(self, slot, set, index);
                if (self.characterBody && self.inventory)
                {
                    ItemDef NewOmni = Nautilus.Items.ItemInit.ObserversEye.ItemDef;
                    int omniCount = self.inventory.GetItemCountEffective(NewOmni);
                    if (omniCount > 0)
                    {
                        RoR2.CharacterMasterNotificationQueue.SendTransformNotification(self.characterBody.master, self.characterBody.inventory.currentEquipmentIndex, RoR2.EquipmentIndex.None, RoR2.CharacterMasterNotificationQueue.TransformationType.Default);
                        self.characterBody.inventory.SetEquipmentIndex(RoR2.EquipmentIndex.None, true);
                        // The void elite buff lasts the stacked duration. Each use also adds a
                        // 9999 s OpticsBuff, whose count OnGlobalHitEnemy and OnInflictCollapse
                        // read.
                        float totalTime = Main.GetStackedStats(Main.opticsDuration.Value, Main.opticsDurationStack.Value, omniCount);
                        self.characterBody.AddTimedBuff(RoR2.DLC1Content.Buffs.EliteVoid, totalTime);
                        self.characterBody.AddTimedBuff(Main.OpticsBuff, 9999);
                    }
                }
            });
            c.Emit(OpCodes.Ret);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RemoveOpticsMethod2(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType after = MoveType.After;
            MoveType before = MoveType.Before;

            // Returns the value stored in local 0 right after its first store, skipping the rest
            // of the method. If there is no stloc.0, the method is left as is and an error is
            // logged.
            if (c.TryGotoNext(after,
                x => x.MatchStloc(0))
                )
            {
                c.Emit(OpCodes.Ldloc_0);
                c.Emit(OpCodes.Ret);
            }
            else Log.Error(il.Method.Name + " Hook 1 failed!");
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RemoveOpticsMethod3(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            // Forwards orig, the CharacterMaster and the DeployableSlot and returns the original
            // limit unchanged. The store and reload through local 2 require that local to exist
            // with an int-compatible type.
            c.Emit(OpCodes.Ldarg_1);
            c.Emit(OpCodes.Ldarg_2);
            c.Emit(OpCodes.Ldarg_3);
            c.EmitDelegate<Func<On.RoR2.CharacterMaster.orig_GetDeployableSameSlotLimit, global::RoR2.CharacterMaster, global::RoR2.DeployableSlot, int>>((orig, self, slot) =>
            {

                return orig.Invoke(self, slot);
            });
            c.Emit(OpCodes.Stloc_2);
            c.Emit(OpCodes.Ldloc_2);
            c.Emit(OpCodes.Ret);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static float RemoveOpticsMethod2(Func<Nautilus.Items.ObserversEye, RoR2.Inventory, float> orig, Nautilus.Items.ObserversEye self, RoR2.Inventory inv)
        {
            // Returns the delegate's result for the given inventory unchanged.
            return orig.Invoke(self, inv);
        }
    }

    /// <summary>
    /// Added with the body's Wellies stack. On each physics tick it recalculates stats only when
    /// the grounded state differs from the last one seen, so the bonuses switch at landing and
    /// takeoff.
    /// </summary>
    public class WelliesBehaviour : CharacterBody.ItemBehavior
    {
        public CharacterMotor motor;
        /// <summary>
        /// Starts false, so a body that is already grounded when the behaviour is added gets one
        /// recalculation on its first tick.
        /// </summary>
        public bool wasGrounded;

        public void FixedUpdate()
        {
            if (stack > 0 && body != null)
            {
                // The motor is looked up again on every tick; bodies without one are never
                // recalculated here.
                if (body.TryGetComponent(out motor))
                {
                    if (motor.isGrounded != wasGrounded)
                    {
                        wasGrounded = motor.isGrounded;
                        body.RecalculateStats();
                    }
                }
            }
        }
    }
}
