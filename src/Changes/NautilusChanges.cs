/*
 * Rebalances two items from other content packs by replacing their hooks with new logic and
 * rewriting their description text. For each item enabled in the void configs, Initialize finds
 * the lambdas inside that item's RegisterHooks, replaces chosen ones with IL hooks, subscribes new
 * game hooks and overlays the language tokens. Using equipment with Observer's Eye goes through
 * IL_RemoveOpticsMethod1, which removes the equipment and adds an OpticsBuff stack.
 * OnGlobalHitEnemy then rolls collapse from those stacks, and OnInflictCollapse scales every
 * collapse the holder inflicts. Wellies bonuses come from OnWelliesStats, kept current by
 * WelliesBehaviour, while OnCritWeaken handles the crit pull-down; all of them read the shared
 * welliesDef.
 */
using GalvoVel.Modules;
using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using MonoMod;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using RoR2;
using RoR2.UI;
using R2API;
using On;
using MonoMod.RuntimeDetour;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using System.Security;
using System.Security.Permissions;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using System.Runtime.CompilerServices;
using HarmonyLib;
using RoR2.Networking;
using Nautilus.Items;

namespace GalvoVel.Changes
{
    public static class NautilusChanges
    {
        /// <summary>
        /// Sets everything up once. Each item's hooks and text are installed only when its enable
        /// config is true, and config values are copied into the description strings here, so later
        /// config changes leave the text as it was.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            if (Configs.VoidConfigs.opticsEnable.Value)
            {
                // Hooks pick their targets by position in the list returned by
                // Utils.GetAnonymousMethods. Entries 1 to 3 must exist, or the indexing throws
                // before any optics hook is made; the null checks below only cover entries that
                // are present but null.
                List<MethodInfo> anonMethods = Utils.GetAnonymousMethods(typeof(ObserversEye), "RegisterHooks");
                foreach(var method in anonMethods)
                {
                    // Logging every found method shows which entry each index below picks.
                    Log.Message(method);
                }
                MethodInfo opticsLambda1 = anonMethods[1];
                MethodInfo opticsLambda2 = anonMethods[2];
                MethodInfo opticsLambda3 = anonMethods[3];
                if (opticsLambda1 != null)
                {
                    // Storing the ILHook in a static field keeps the rewrite referenced for the
                    // rest of the process.
                    opticsHook1 = new ILHook(opticsLambda1, IL_RemoveOpticsMethod1);
                    Log.Message("Success!");
                }
                if (opticsLambda2 != null)
                {
                    opticsHook2 = new ILHook(opticsLambda2, IL_RemoveOpticsMethod2);
                    Log.Message("Success!!");
                }
                if (opticsLambda3 != null)
                {
                    opticsHook3 = new ILHook(opticsLambda3, IL_RemoveOpticsMethod3);
                    Log.Message("Success!!!");
                }
                // Both hooks are subscribed whenever optics is enabled, but they only change
                // anything for bodies that carry Buffs.OpticsBuff stacks.
                On.RoR2.DotController.InflictDot_refInflictDotInfo += OnInflictCollapse;
                On.RoR2.GlobalEventManager.OnHitEnemy += OnGlobalHitEnemy;

                // opticsDamage is a fraction and is shown times 100, while opticsChance is already
                // a percent. For example, opticsDamage 0.15 displays as 15%, and opticsChance 5
                // displays as 5%.
                string opticsDesc = string.Format($"Your equipment is <style=cIsHealth>consumed</style> on use, granting <style=cIsVoid>voidtouched power</style> for <style=cIsUtility>{Configs.VoidConfigs.opticsDuration.Value}s</style> <style=cStack>(+{Configs.VoidConfigs.opticsDurationStack.Value}s per stack)</style>. " +
                    $"Additionally grants a stacking <style=cIsDamage>{Configs.VoidConfigs.opticsDamage.Value * 100}% collapse damage bonus</style> and <style=cIsDamage>{Configs.VoidConfigs.opticsChance.Value}% chance to collapse</style> on hit for the rest of the stage. <style=cIsVoid>Corrupts all</style> <style=cIsDamage>Functional Couplers</style>.");
                // The overlay replaces the text shown for the item's existing token rather than
                // adding a new token.
                LanguageAPI.AddOverlay("NT_ITEM_OBSERVERSEYE_DESC", opticsDesc);
                string opticsPickupDesc = string.Format($"Your equipment is consumed on use, granting you power from the void.", Array.Empty<object>());
                LanguageAPI.AddOverlay("NT_ITEM_OBSERVERSEYE_PICKUP", opticsPickupDesc);
            }
            if (Configs.VoidConfigs.welliesEnable.Value)
            {
                List<MethodInfo> anonMethods = Utils.GetAnonymousMethods(typeof(Wellies), "RegisterHooks");
                foreach (var method in anonMethods)
                {
                    Log.Message(method);
                }
                // Only the first lambda of Wellies.RegisterHooks is replaced, so that list must
                // not be empty.
                MethodInfo welliesLambda = anonMethods[0];
                if (welliesLambda != null)
                {
                    welliesHook = new ILHook(welliesLambda, IL_RemoveWelliesMethod);
                    Log.Message("Success!");
                }
                // Three hooks work together: the stat bonus, the crit pull-down, and attaching
                // WelliesBehaviour so the stat bonus is recalculated whenever the grounded state
                // flips.
                RecalculateStatsAPI.GetStatCoefficients += OnWelliesStats;
                On.RoR2.GlobalEventManager.ProcessHitEnemy += OnCritWeaken;
                On.RoR2.CharacterBody.OnInventoryChanged += AddWelliesBehaviour;

                string stackDesc = Utils.GetStackDesc(Configs.VoidConfigs.welliesDurationStack.Value, "s");
                // The per-stack figures equal the base figures, which matches the linear count
                // times value in OnWelliesStats. For example, welliesChance 10 with 3 stacks gives
                // +30% crit chance while airborne.
                string welliesDesc = string.Format($"You have <style=cIsDamage>+{Configs.VoidConfigs.welliesChance.Value}% <style=cStack>(+{Configs.VoidConfigs.welliesChance.Value}% per stack)</style> crit chance</style> while <style=cIsUtility>airborne</style>, " +
                    $"and <style=cIsDamage>+{Configs.VoidConfigs.welliesDamage.Value * 100}% <style=cStack>(+{Configs.VoidConfigs.welliesDamage.Value * 100}% per stack)</style> crit damage</style> while <style=cIsUtility>grounded</style>. " +
                    $"Your <style=cIsDamage>critical strikes</style> can <style=cIsHealing>weaken</style> airborne foes for <style=cIsUtility>{Configs.VoidConfigs.welliesDuration.Value}s</style>{stackDesc} and <style=cIsUtility>pull them to the ground</style>. <style=cIsVoid>Corrupts all Hiker's Boots</style>.");
                LanguageAPI.AddOverlay("NT_ITEM_WELLIES_DESC", welliesDesc);
                string welliesPickUpDesc = string.Format($"Increases crit chance while airborne, and crit damage while grounded. Critical strikes drag foes downwards.", Array.Empty<object>());
                LanguageAPI.AddOverlay("NT_ITEM_WELLIES_PICKUP", welliesPickUpDesc);
            }
        }

        /// <summary>
        /// Read once when the class is initialized and never reassigned. If the item has no ItemDef
        /// at that moment, every Wellies hook in this class does nothing.
        /// </summary>
        private static ItemDef welliesDef = ItemInit.Wellies.ItemDef;

        /// <summary>
        /// On the server and on the body's authority: the count is passed as the behaviour's stack,
        /// and this runs before the original inventory handling.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void AddWelliesBehaviour(On.RoR2.CharacterBody.orig_OnInventoryChanged orig, RoR2.CharacterBody self)
        {
            if ((NetworkServer.active || self.hasEffectiveAuthority) && welliesDef != null)
            {
                self.AddItemBehavior<WelliesBehaviour>(self.inventory.GetItemCountEffective(welliesDef));
            }
            orig.Invoke(self);
        }

        /// <summary>
        /// After the original fixed update, recalculates stats on every tick for any body holding
        /// Wellies.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBodyUpdate(On.RoR2.CharacterBody.orig_FixedUpdate orig, RoR2.CharacterBody self)
        {
            orig.Invoke(self);
            if (self.inventory && welliesDef && self.inventory.GetItemCountEffective(welliesDef) > 0)
            {
                self.RecalculateStats();
            }
        }

        /// <summary>
        /// Each recalculation grants either crit damage or crit chance, never both, depending on
        /// whether the body is grounded at that moment. Bodies without a CharacterMotor get
        /// neither. Example: welliesDamage 0.2 with 2 stacks on the ground adds 0.4 to the crit
        /// damage multiplier.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnWelliesStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            if (sender && sender.inventory && sender.TryGetComponent<CharacterMotor>(out var motor) && welliesDef)
            {
                int count = sender.inventory.GetItemCountEffective(welliesDef);
                if (count > 0)
                {
                    if (motor.isGrounded)
                    {
                        args.critDamageMultAdd += count * Configs.VoidConfigs.welliesDamage.Value;
                    } else
                    {
                        args.critAdd += count * Configs.VoidConfigs.welliesChance.Value;
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnCritWeaken(On.RoR2.GlobalEventManager.orig_ProcessHitEnemy orig, RoR2.GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
        {
            // The original hit processing runs first, and the pull-down is applied afterwards.
            // Only critical hits with a proc coefficient above zero qualify.
            orig.Invoke(self, damageInfo, victim);
            var attacker = damageInfo.attacker ? damageInfo.attacker.GetComponent<CharacterBody>() : null;
            var victimBody = victim ? victim.GetComponent<CharacterBody>() : null;
            if (damageInfo.crit && welliesDef && attacker && victimBody && attacker.inventory && damageInfo.procCoefficient > 0f)
            {
                int count = attacker.inventory.GetItemCountEffective(welliesDef);
                float force = Configs.VoidConfigs.welliesForce.Value;
                // A force config of 0 or less turns off the pull, the buff and the sound together.
                // Victims whose object name, lowercased, contains "grandparent" or "voidraid" are
                // always skipped.
                if (count > 0 && force > 0f && !victimBody.name.ToLower().Contains("grandparent") && !victimBody.name.ToLower().Contains("voidraid"))
                {
                    // Weak lasts for a time computed by Utils.GetStackedStats from the base
                    // duration, the per-stack duration and the attacker's stack count.
                    float duration = Utils.GetStackedStats(Configs.VoidConfigs.welliesDuration.Value, Configs.VoidConfigs.welliesDurationStack.Value, count);
                    // Two impulses are applied: the full configured force, and a second one at one
                    // hundredth of it with massIsOne set.
                    PhysForceInfo physForceInfo = new()
                    {
                        force = Vector3.down * force
                    };
                    PhysForceInfo massIsOneForceInfo = new()
                    {
                        force = Vector3.down * force / 100f,
                        massIsOne = true
                    };
                    // An airborne CharacterMotor takes the pull. Otherwise, including a grounded
                    // CharacterMotor, the victim is tried as a RigidbodyMotor. Victims matching
                    // neither branch get no force, no Weak and no sound.
                    if (victimBody.TryGetComponent<CharacterMotor>(out var charMotor) && !charMotor.isGrounded)
                    {
                        charMotor.ApplyForceImpulse(ref physForceInfo);
                        charMotor.ApplyForceImpulse(ref massIsOneForceInfo);
                        victimBody.AddTimedBuff(RoR2Content.Buffs.Weak, duration);
                        Util.PlaySound("Play_voidBarnacle_m1_chargeUp", victimBody.gameObject);
                    } else if (victimBody.TryGetComponent<RigidbodyMotor>(out var rigMotor))
                    {
                        rigMotor.ApplyForceImpulse(ref physForceInfo);
                        rigMotor.ApplyForceImpulse(ref massIsOneForceInfo);
                        victimBody.AddTimedBuff(RoR2Content.Buffs.Weak, duration);
                        Util.PlaySound("Play_voidBarnacle_m1_chargeUp", victimBody.gameObject);
                    }
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnGlobalHitEnemy(On.RoR2.GlobalEventManager.orig_OnHitEnemy orig, RoR2.GlobalEventManager self, DamageInfo damageInfo, GameObject victimObject)
        {
            // Every condition must hold before any roll: the hit was not rejected, it dealt
            // damage, the attacker has a body and master, and the victim has a body with a health
            // component.
            if (!damageInfo.rejected && damageInfo.damage > 0.0f && damageInfo.attacker && damageInfo.attacker.TryGetComponent<CharacterBody>(out var attackerBody) && attackerBody.master && victimObject.TryGetComponent<CharacterBody>(out var victimBody) && victimBody.healthComponent)
            {
                // LightningStrikeOnHit in the proc chain is the guard here: a hit that already
                // carries it never rolls, and a successful roll adds it, so one proc chain
                // collapses at most once.
                if (!damageInfo.procChainMask.HasProc(ProcType.LightningStrikeOnHit))
                {
                    int OpticsStacks = attackerBody.GetBuffCount(Buffs.OpticsBuff);
                    if (OpticsStacks > 0)
                    {
                        // The chance is a percent scaled by stacks and proc coefficient. Example:
                        // opticsChance 5, 2 stacks and coefficient 0.5 give a 5% roll, adjusted by
                        // the master's luck.
                        float collapseChance = Configs.VoidConfigs.opticsChance.Value * OpticsStacks * damageInfo.procCoefficient;
                        if (Util.CheckRoll(collapseChance, attackerBody.master.luck, attackerBody.master))
                        {
                            DotController.DotDef dotDef = DotController.GetDotDef(DotController.DotIndex.Fracture);
                            // Inflicts Fracture with its own tick interval as the duration and a
                            // damage multiplier of 1; OnInflictCollapse then scales that
                            // multiplier.
                            DotController.InflictDot(victimObject, damageInfo.attacker, damageInfo.inflictedHurtbox, DotController.DotIndex.Fracture, dotDef.interval, 1f);
                            damageInfo.procChainMask.AddProc(ProcType.LightningStrikeOnHit);
                        }
                    }
                }
            }
            // The original runs after the roll, so it sees the proc flag added above.
            orig.Invoke(self, damageInfo, victimObject);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnInflictCollapse(On.RoR2.DotController.orig_InflictDot_refInflictDotInfo orig, ref InflictDotInfo inflictDotInfo)
        {
            // Applies to every Fracture inflicted by an attacker with an inventory, whatever the
            // source. Example: opticsDamage 0.1 with 3 OpticsBuff stacks multiplies by 1.3, and 0
            // stacks leaves the value unchanged.
            if (inflictDotInfo.attackerObject)
            {
                CharacterBody attackerBody = inflictDotInfo.attackerObject.GetComponent<CharacterBody>();
                if (attackerBody && attackerBody.inventory && inflictDotInfo.dotIndex == DotController.DotIndex.Fracture)
                {
                    int OpticsStacks = attackerBody.GetBuffCount(Buffs.OpticsBuff);
                    inflictDotInfo.damageMultiplier *= 1 + (OpticsStacks * Configs.VoidConfigs.opticsDamage.Value);
                }
            }
            orig.Invoke(ref inflictDotInfo);
        }

        // Observers Eye

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static EquipmentIcon.DisplayData OnGenerateDisplay(On.RoR2.UI.EquipmentIcon.orig_GenerateDisplayData orig, RoR2.UI.EquipmentIcon self)
        {
            // Starts from the original display data. For a target inventory holding Observer's
            // Eye, the alternate equipment display is forced visible.
            var display = new EquipmentIcon.DisplayData();
            display = orig.Invoke(self);
            var opticsDef = ItemInit.ObserversEye.ItemDef;
            if (self.targetInventory && self.targetInventory.GetItemCountEffective(opticsDef) > 0)
            {
                if (self.displayAlternateEquipment)
                {
                    display.hideEntireDisplay = false;
                }
            }
            return display;
        }

        /// <summary>
        /// Emits at the very start of the lambda and ends with a return, so the lambda's own body
        /// never runs. Argument 0 is the lambda's instance; arguments 1 to 3 are orig, self and
        /// damageInfo, which are passed straight to orig.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RemoveWelliesMethod(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            c.Emit(OpCodes.Ldarg_1);
            c.Emit(OpCodes.Ldarg_2);
            c.Emit(OpCodes.Ldarg_3);
            c.EmitDelegate<Action<On.RoR2.HealthComponent.orig_TakeDamageProcess, RoR2.HealthComponent, DamageInfo>>((orig, self, damageInfo) =>
            {
                orig.Invoke(self, damageInfo);
            });
            c.Emit(OpCodes.Ret);
        }

        /// <summary>
        /// Replaces the lambda's body. Argument 0 is the ObserversEye instance and arguments 1 to 5
        /// map in order to orig, self, slot, set and index, so the delegate's parameter order must
        /// match.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RemoveOpticsMethod1(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            c.Emit(OpCodes.Ldarg_0);
            c.Emit(OpCodes.Ldarg_1);
            c.Emit(OpCodes.Ldarg_2);
            c.Emit(OpCodes.Ldarg_3);
            c.Emit(OpCodes.Ldarg, 4);
            c.Emit(OpCodes.Ldarg, 5);
            c.EmitDelegate<Action<ObserversEye, On.RoR2.EquipmentSlot.orig_OnEquipmentExecuted_byte_byte_EquipmentIndex, EquipmentSlot, byte, byte, EquipmentIndex>>((item, orig, self, slot, set, index) =>
            {
                // The equipment runs normally first; only after that is it removed.
                orig.Invoke(self, slot, set, index);
                if (self.characterBody && self.inventory)
                {
                    var opticsDef = ItemInit.ObserversEye.ItemDef;
                    int opticsCount = self.inventory.GetItemCountEffective(opticsDef);
                    if (opticsCount > 0)
                    {
                        // The notification reads currentEquipmentIndex before it is set to None,
                        // so this order keeps the consumed equipment visible in the message.
                        CharacterMasterNotificationQueue.SendTransformNotification(self.characterBody.master, self.characterBody.inventory.currentEquipmentIndex, EquipmentIndex.None, CharacterMasterNotificationQueue.TransformationType.Default);
                        self.characterBody.inventory.SetEquipmentIndex(EquipmentIndex.None, true);
                        float duration = Utils.GetStackedStats(Configs.VoidConfigs.opticsDuration.Value, Configs.VoidConfigs.opticsDurationStack.Value, opticsCount);
                        // The timed void elite buff gives the power. Each use also adds an
                        // OpticsBuff lasting 9999 s, whose count drives both collapse hooks.
                        self.characterBody.AddTimedBuff(DLC1Content.Buffs.EliteVoid, duration);
                        self.characterBody.AddTimedBuff(Buffs.OpticsBuff, 9999.0f);
                    }
                }
            });
            c.Emit(OpCodes.Ret);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RemoveOpticsMethod2(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            // Stops the method just after the first store to local 0, so nothing after that point
            // runs. If no such store exists, only an error is logged and the method is left
            // unchanged.
            if (c.TryGotoNext(MoveType.After, x => x.MatchStloc(0)))
            {
                c.Emit(OpCodes.Ldloc_0);
                c.Emit(OpCodes.Ret);
            } else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
    
        
        /// <summary>
        /// Replaces the lambda's body with a plain call to orig. The result goes through local 2,
        /// so the target method must have a local in that slot that can hold an int.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_RemoveOpticsMethod3(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            c.Emit(OpCodes.Ldarg_1);
            c.Emit(OpCodes.Ldarg_2);
            c.Emit(OpCodes.Ldarg_3);
            c.EmitDelegate<Func<On.RoR2.CharacterMaster.orig_GetDeployableSameSlotLimit, RoR2.CharacterMaster, DeployableSlot, int>>((orig, self, slot) =>
            {
                return orig.Invoke(self, slot);
            });
            c.Emit(OpCodes.Stloc_2);
            c.Emit(OpCodes.Ldloc_2);
            c.Emit(OpCodes.Ret);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static float RemoveOpticsMethod2(Func<ObserversEye, Inventory, float> orig, ObserversEye self, Inventory inv)
        {
            return orig.Invoke(self, inv);
        }

        /// <summary>
        /// These hold the ILHook instances created in Initialize. Each stays null if its target
        /// entry was null or its item was disabled.
        /// </summary>
        private static MonoMod.RuntimeDetour.ILHook opticsHook1;
        private static MonoMod.RuntimeDetour.ILHook opticsHook2;
        private static MonoMod.RuntimeDetour.ILHook opticsHook3;

        private static MonoMod.RuntimeDetour.ILHook welliesHook;
    }
    /// <summary>
    /// Recalculates stats only when the grounded state changes, instead of on every tick.
    /// wasGrounded starts false, so a body that is grounded on its first tick triggers one
    /// recalculation.
    /// </summary>
    public class WelliesBehaviour : CharacterBody.ItemBehavior
    {
        public CharacterMotor motor;
        public bool wasGrounded;

        public void FixedUpdate()
        {
            // The motor field is looked up again on every tick, and a body without a
            // CharacterMotor is skipped.
            if (stack > 0 && body != null && body.TryGetComponent<CharacterMotor>(out motor))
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
