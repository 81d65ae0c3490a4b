/*
 * Changes several item effects by patching game methods, under the region names Ignition Tank,
 * Warped Echo, Faraday Spur, barrier raincoat, Multikill and Vulture's Claw. IL manipulators walk
 * a target method with an ILCursor and do one of three things: swap a float constant, overwrite a
 * local, or splice in a delegate and branch past original instructions. On-hooks wrap the original
 * method and change its inputs or its result. Operands swapped in IL take the config value read
 * when the manipulator runs, while delegates and hooks read config on every call. A pattern that
 * is not found logs an error naming the method and hook, and that part of the method is left as it
 * was.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using BepInEx;
using BepInEx.Bootstrap;
using BepInEx.Configuration;
using R2API;
using R2API.Utils;

using RoR2;
using UnityEngine;
using HG;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using static UnityEngine.ParticleSystem;
using static RoR2.UI.HUD;
using UnityEngine.AddressableAssets;
using RoR2.UI;
using Mono.Cecil;
using System.Security.Cryptography;
using RoR2.Items;
using RoR2.Orbs;
using static RoR2.Util;
using static RoR2.Stats.StatDef;
using static RoR2.UI.ItemInventoryDisplay;
using UnityEngine.Networking;
using RoR2.Projectile;
using static RoR2.UI.HealthBar.BarInfo;
using static R2API.ItemDisplayRuleDict;
using MonoMod.RuntimeDetour;
using static R2API.DamageAPI;


namespace GalvoVel.Changes
{
    public partial class Main
    {
        #region Ignition Tank

        /// <summary>
        /// Inserts a burn step just before the first load that follows the store after
        /// get_aimOrigin. Both out-captures write num2, so it ends up holding the local read by the
        /// matched ldloc. That local is passed to the delegate as the attacker's Inventory.
        /// </summary>
        public void IL_ProcessHit(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            MoveType after = MoveType.After;
            MoveType before = MoveType.Before;

           

            int num2 = -1;

            if (c.TryGotoNext(after, 
                         x => x.MatchCallvirt<CharacterBody>("get_aimOrigin"),
                         // stloc.s V_9
                         x => x.MatchStloc(out num2),
                         // This next check will probably be unnecessary but eh
                         // ldloc.s V_9
                         x => x.MatchLdloc(out num2)))
            {
                // The match leaves the cursor after the ldloc; stepping back one puts the new code
                // in front of it, so the original load still runs afterwards.
                c.Index -= 1;
                // The ldloc is remembered as the branch target. The five loads below must follow
                // the delegate's parameter order: local 1 as the attacker body, local 0 as the
                // victim body, argument 1 as the DamageInfo, the captured local as the Inventory,
                // and argument 2 as the victim GameObject.
                Instruction defaultInstruction = c.Next;

                // We at least want char body, damageInfo, and gameobject(attacker i think) 
                c.Emit(OpCodes.Ldloc_1);
                c.Emit(OpCodes.Ldloc_0);
                c.Emit(OpCodes.Ldarg_1);
                c.Emit(OpCodes.Ldloc, num2);
                c.Emit(OpCodes.Ldarg_2);
                // Skips hits that already carry the IgniteOnHit flag and attackers holding
                // AffixRed. Otherwise, with at least one StrengthenBurn and no IgnitionCooldown
                // buff, it applies a Burn dot and then starts the cooldown.
                c.EmitDelegate<Action<CharacterBody, CharacterBody, DamageInfo, Inventory,GameObject>>((characterBody, victimBody, damageInfo, inventory, victim) => 
                {
                    bool okay = true;

                    if (((damageInfo.damageType.damageType & DamageType.IgniteOnHit) > DamageType.Generic
                    || characterBody.HasBuff(RoR2Content.Buffs.AffixRed))) okay = false;
                    

                    if (okay) {
                        int stack_count = inventory.GetItemCountEffective(RoR2.DLC1Content.Items.StrengthenBurn);

                        if (stack_count > 0 && !characterBody.HasBuff(IgnitionCooldown)) {
                            // The burn total is a share of this hit's damage: a 200 damage hit
                            // with the config at 0.5 gives a totalDamage of 100.
                            float burn_damage_percent = Main.ignitionBurnDamage.Value;

                            // Source from orig implementation
                            InflictDotInfo inflictDotInfo = new InflictDotInfo
                            {
                                attackerObject = damageInfo.attacker,
                                victimObject = victim,
                                totalDamage = new float?(damageInfo.damage * burn_damage_percent),
                                damageMultiplier = 1f,
                                dotIndex = DotController.DotIndex.Burn,
                                maxStacksFromAttacker = new uint?(uint.MaxValue),
                                hitHurtBox = damageInfo.inflictedHurtbox
                            };


                            // An attacker with an OilController has upgrade checks run against the
                            // inventory of the owner body found through its ProjectileController.
                            // Without a projectile or owner body, no upgrade check is made.
                            if (damageInfo.attacker.TryGetComponent(out OilController oilController)) { // its probably just oil
                                // modded ignition compat, if someone owns scepter variant i want the dots to be correct
                                var projectile = damageInfo.attacker.GetComponent<ProjectileController>();
                                var projectileOwnerBody = projectile && projectile.owner ? projectile.owner.GetComponent<CharacterBody>() : null;

                                if (projectile && projectileOwnerBody) {
                                    StrengthenBurnUtils.CheckDotForUpgrade(projectileOwnerBody.inventory, ref inflictDotInfo);
                                }
                            }
                            else {
                                StrengthenBurnUtils.CheckDotForUpgrade(inventory, ref inflictDotInfo);
                            }

                            DotController.InflictDot(ref inflictDotInfo);


                            // Base cooldown divided by the stacking factor for the StrengthenBurn
                            // count at the moment of the hit.
                            float buffTime = ignitionCooldownTime.Value / ConvertReductionIntoStackingDivision(ignitionCooldownStack.Value, stack_count);
                            characterBody.AddTimedBuff(IgnitionCooldown, buffTime);
                        }
                    }

                });
                // Jumps to the remembered ldloc, so the original code resumes after the delegate
                // returns.
                c.Emit(OpCodes.Br, defaultInstruction);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
        #endregion

        #region Warped Echo

        /// <summary>
        /// All four hooks share one cursor, and each search starts where the previous successful
        /// match stopped, so the patterns must occur in this order. Hooks 2 and 3 replace the first
        /// 0.9 after hook 1 with 1, and the next 0.75 with the duration read at patch time.
        /// </summary>
        public void IL_WarpedEchoProcess(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType after = MoveType.After;
            MoveType before = MoveType.Before;
            int num2 = -1;

            // Hook 1
            // ldsfld class RoR2.DLC2Content/Items RoR2.DLC2Content::Items
            // ldfld class RoR2.ItemDef RoR2.DLC2Content/Items::DelayedDamage
            // call instance int32 RoR2.Inventory::GetItemCountEffective(class RoR2.ItemDef)
            // ldc.i4.3
            // add
            if (c.TryGotoNext(after,
                x => x.MatchLdsfld(typeof(RoR2.DLC2Content.Items), nameof(RoR2.DLC2Content.Items.DelayedDamage)),
                x => x.MatchCallvirt(out _),
                x => x.MatchAdd(),
                x => x.MatchStloc(out num2)
                )) {

                // Overwrites the local just stored from the item-count sum with a fixed 2, so
                // later reads of that local ignore the item count.
                c.Emit(OpCodes.Ldc_I4_2);
                c.Emit(OpCodes.Stloc, num2);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }

            //////////
            // Hook 2
            if (c.TryGotoNext(before, 
                x => x.MatchLdcR4(0.9f)
                ))
            {
                c.Next.Operand = (float)1f;
            } 
            else
            {
                Log.Error(il.Method.Name + " Hook 2 failed!");
            }

            /////////
            // Hook 3
            if (c.TryGotoNext(before,
                x => x.MatchLdcR4(0.75f)
                ))
            {
                c.Next.Operand = (float)warpedEchoDuration.Value;
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 3 failed!");
            }


            /////
            // Hook 4
            if (c.TryGotoNext(after,
                x => x.MatchLdarg(0),
                x => x.MatchLdfld<HealthComponent>(nameof(HealthComponent.body)),
                x => x.MatchLdsfld(typeof(RoR2.DLC2Content.Buffs), nameof(RoR2.DLC2Content.Buffs.DelayedDamageBuff)),
                x => x.MatchCallOrCallvirt(typeof(CharacterBody), nameof(CharacterBody.RemoveBuff))
                )) {
                // next is the instruction after RemoveBuff. Stepping back four puts the cursor
                // before the ldarg.0, so the emitted code runs and then jumps over the four
                // original instructions.
                Instruction next = c.Next;
                c.Index -= 4;

                c.Emit(OpCodes.Ldarg_0);
                // Takes one stack off through SetBuffCount: 3 becomes 2, and at 0 nothing changes,
                // so the count never goes negative.
                c.EmitDelegate<Action<HealthComponent>>((self) => {
                    int buffCount = self.body.GetBuffCount(RoR2.DLC2Content.Buffs.DelayedDamageBuff);

                    if (buffCount > 0)
                    {
                        buffCount--;
                        self.body.SetBuffCount(RoR2.DLC2Content.Buffs.DelayedDamageBuff.buffIndex, buffCount);
                    }
                });

                c.Emit(OpCodes.Br, next);


            }
            else
            {
                Log.Error(il.Method.Name + " Hook 4 failed!");
            }
        }

        /// <summary>
        /// A positive delay is replaced by the stacked warpedEchoDuration for the body's
        /// DelayedDamage count; a zero or negative delay passes through. BypassArmor is added in
        /// every case before orig runs.
        /// </summary>
        public void OnSecondHalfOfDelayedDamage(On.RoR2.CharacterBody.orig_SecondHalfOfDelayedDamage orig, CharacterBody self, DamageInfo halfDamage, float timeUntilDamage)
        {
            if (timeUntilDamage > 0f)
            {
                int itemCountEffective = self.inventory.GetItemCountEffective(RoR2.DLC2Content.Items.DelayedDamage);

                timeUntilDamage = GetStackedStats(Main.warpedEchoDuration.Value, Main.warpedEchoDurationStack.Value, itemCountEffective); // final value


            }
            halfDamage.damageType |= DamageType.BypassArmor;

            orig(self, halfDamage, timeUntilDamage);
        }

        /// <summary>
        /// Replaces the original update entirely, since orig is never called. On the server it sets
        /// DelayedDamageBuff stacks to the item count times warpedEchoCap, but only while
        /// DelayedDamageDebuff is absent. For example, 3 items with the cap at 1 give 3 stacks. A
        /// missing inventory counts as zero items and takes the removal branch.
        /// </summary>
        public void OnUpdateDelayedDamage(On.RoR2.CharacterBody.orig_UpdateDelayedDamage orig, CharacterBody self, float deltaTime)
        {
            bool active = NetworkServer.active;
            if (!active)
            {
                Debug.LogWarning("[Server] function 'System.Void RoR2.CharacterBody::UpdateDelayedDamage(System.Single)' called on client");

            }
            else { 
            

                    int stacks = self.inventory ? self.inventory.GetItemCountEffective(RoR2.DLC2Content.Items.DelayedDamage) : 0;

                    stacks *= warpedEchoCap.Value; // balance value, default is 1, essentially makes it cap at 1 stack of warpedecho at all times

                    BuffDef delayedDamage = RoR2.DLC2Content.Buffs.DelayedDamageBuff;
                    // Sets canStack on the shared BuffDef each call, which changes it for every
                    // body using this buff.
                    delayedDamage.canStack = true;

                    if (stacks > 0)
                    {
                        int buffCount = self.GetBuffCount(delayedDamage); // count stack of buff

                        if (buffCount != stacks && !self.HasBuff(RoR2.DLC2Content.Buffs.DelayedDamageDebuff))
                        {
                            self.SetBuffCount(delayedDamage.buffIndex, stacks);

                        }


                    }
                    else
                    {
                        self.RemoveBuff(delayedDamage);
                        self.RemoveBuff(RoR2.DLC2Content.Buffs.DelayedDamageDebuff);
                        self.RemoveOldestTimedBuff(RoR2.DLC2Content.Buffs.DelayedDamageDebuff); // nihilism 45 compat
                }
                
            }
        }
        #endregion

        #region Faraday Spur
        /// <summary>
        /// The three fields are static, so they apply to every JumpDamageStrikeBodyBehavior. A cap
        /// of 4 gives maxDistancePerCharge 12 * 0.5 = 6 and 0.04 for both velocities. A cap of 0
        /// makes the distance infinite through float division.
        /// </summary>
        public void UpdateFaradayStats()
        {
            JumpDamageStrikeBodyBehavior.maxDistancePerCharge = 12 * (2f / Main.faradaySpeedJumpCap.Value);
            JumpDamageStrikeBodyBehavior.MoveSpeedVelocityPerCharge = Main.faradaySpeedJumpCap.Value / 100f;
            JumpDamageStrikeBodyBehavior.JumpVelocityPerCharge = Main.faradaySpeedJumpCap.Value / 100f;
        }

        /// <summary>
        /// Ignores orig. Below 25 charges the radius is 0; from there it grows linearly with
        /// charge. A stacked value of 10 gives 0.1 per charge, so 50 charges give 5.
        /// </summary>
        public float OnFaradayGetRadius(On.RoR2.Items.JumpDamageStrikeBodyBehavior.orig_GetRadius orig, JumpDamageStrikeBodyBehavior self, int charge, int stacks) {

            if (charge < 25) {
                return 0;
            }
            float faradayRadiusOffset = GetStackedStats(Main.faradayRadius.Value, Main.faradayRadiusStack.Value, stacks) * 0.01f; // balance value
            float radius = faradayRadiusOffset * charge;



            return radius;
        }



        /// <summary>
        /// Right after the first store to local 2, the delegate recomputes that local from local 0
        /// (passed as buffCount) and the item stack, replacing what was just stored. For example, a
        /// stacked value of 20 and 30 charges give 0.2 * 30 = 6. Every discharge also writes a log
        /// message.
        /// </summary>
        public void IL_FaradayDischarge(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType before = MoveType.Before;
            MoveType after = MoveType.After;

            // Hook 1
            if (c.TryGotoNext(after,
                        x => x.MatchStloc(2)
                ))
            {
                c.Emit(OpCodes.Ldarg_0);
                c.Emit(OpCodes.Ldloc_0);
                c.EmitDelegate<Func<JumpDamageStrikeBodyBehavior, int, float>>((self, buffCount) => {
                    // fix charges.
                    Log.Message(buffCount);

                    float damageCoefficient = GetStackedStats(Main.faradayDamage.Value, Main.faradayDamageStack.Value, self.stack) * 0.01f;  // balance value



                    float discharge = (damageCoefficient * buffCount);
                    return discharge;
                });

                c.Emit(OpCodes.Stloc_2);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        public void IL_FaradayCharge(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType before = MoveType.Before;
            MoveType after = MoveType.After;

            // When HasSuperCyan is set, this hook is skipped and the cursor stays at the start, so
            // hook 2 searches from the top.
            if (!HasSuperCyan) {
                // Hook 1
                // Use fixed delta time as it depends on fixed update
                if (c.TryGotoNext(before,
                    x => x.MatchCallOrCallvirt("UnityEngine.Time", "get_deltaTime")
                    ))
                {
                    // The call is removed and the delegate's return value takes its place on the
                    // stack. Only the first deltaTime read is replaced.
                    c.Remove();

                    c.EmitDelegate<Func<float>>(() => {
                        return Time.fixedDeltaTime;
                    });
                }
                else
                {
                    Log.Error(il.Method.Name + " Faraday Spur fix failed!");
                }
            }
            else Log.Message("SuperCyanTweaks is installed, faraday spur fix cancelled.");

            
            // Hook 2
            // Can just rewrite the entire effect of the method
            if (c.TryGotoNext(after,
                        x => x.MatchStfld<JumpDamageStrikeBodyBehavior>(nameof(JumpDamageStrikeBodyBehavior.distanceTraveled))
                ))
            {
                // Inserted after the store to distanceTraveled, so the original increment still
                // happens and the delegate adds to it.
                c.Emit(OpCodes.Ldarg_0);
                
                c.EmitDelegate<Action<JumpDamageStrikeBodyBehavior>>((self) => {

                    // Refreshes the static per-charge values every tick, so config changes apply
                    // without patching again.
                    UpdateFaradayStats();



                    // With moveSpeed 7 and fixedDeltaTime 0.02 the base step is 0.14. A
                    // faradayCharge of 2 makes charge 0.14, and flat_charge becomes 0.28 times the
                    // stacked per-item value.
                    float charge = self.body.moveSpeed * Time.fixedDeltaTime * (Main.faradayCharge.Value - 1); // default implementation
                    float flat_charge = ((self.body.moveSpeed * Time.fixedDeltaTime) + charge) * GetStackedStats(0f, Main.faradayChargeStack.Value, self.stack); // my implementation

                    
                    self.distanceTraveled += charge; // default implementation as a flat value instead of stacking
                    self.distanceTraveled += flat_charge; // my version now
                    
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 2 failed!");
            }
        }

        #endregion


        #region barrier raincoat
        /// <summary>
        /// orig's result is kept unless the body holds the item, the Immune buff and the cooldown
        /// buff with raincoatEnable on; then decay is 0. This is the window OnRaincoatOverride
        /// opens. A missing body or inventory keeps orig's value.
        /// </summary>
        public float OnGetBarrierDecayRate(On.RoR2.HealthComponent.orig_GetBarrierDecayRate orig, HealthComponent self)
        {
            var decay = orig(self);

            var body = self.body;
            if (!body) return decay;
            var inventory = body.inventory;
            if (!inventory) return decay;

            if (inventory.GetItemCountEffective(RoR2.DLC1Content.Items.ImmuneToDebuff) > 0 && body.HasBuff(RoR2.RoR2Content.Buffs.Immune) && body.HasBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffCooldown) && Main.raincoatEnable.Value) return 0f;


            return decay;
        }

        /// <summary>
        /// Replaces the original FixedUpdate; clients do nothing. isProtected is cleared every
        /// tick. Ready is granted whenever neither Ready nor the cooldown buff is present, so it
        /// returns on the first tick after the cooldown expires.
        /// </summary>
        public void OnRaincoatUpdate(On.RoR2.Items.ImmuneToDebuffBehavior.orig_FixedUpdate orig, RoR2.Items.ImmuneToDebuffBehavior self)
        {
            if (!(NetworkServer.active))
            {
                return;
            }
            
            self.isProtected = false;

            var hasCD = self.body.HasBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffCooldown);

            var hasImmune = self.body.HasBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffReady);

            if (!hasCD && !hasImmune) self.body.AddBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffReady);

            if (hasImmune && hasCD) self.body.RemoveBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffReady); // removes raincoat if cooldown buff is applied through the skills, getting in the way of barriers.
        }

        /// <summary>
        /// Grants a barrier in place of the original override and returns false on every path, even
        /// after the barrier is given. It needs ImmuneToDebuffBehavior, its health component and
        /// the Ready buff. Ready is removed first, so the cooldown branch runs unless another Ready
        /// stack remains.
        /// </summary>
        public bool OnRaincoatOverride(On.RoR2.Items.ImmuneToDebuffBehavior.orig_TryApplyOverride orig, RoR2.CharacterBody body)
        {
            // a barrier instead of immunity
            CharacterBody component = body.AsValidOrNull();
            ImmuneToDebuffBehavior immuneToDebuffBehavior = component ? component.GetComponent<ImmuneToDebuffBehavior>() : null;


            if (immuneToDebuffBehavior)
            {
                if (body.HasBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffReady) && immuneToDebuffBehavior.healthComponent) { // apply barrier if off cooldown

                    immuneToDebuffBehavior.healthComponent.AddBarrier(Main.raincoatBarrier.Value * immuneToDebuffBehavior.healthComponent.fullCombinedHealth);

                    // We do it to prevent any part of the debuff/dot to function.
                    body.RemoveBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffReady);

                    // effect but play manually
                    EffectManager.SimpleImpactEffect(Addressables.LoadAssetAsync<GameObject>("RoR2/DLC1/ImmuneToDebuff/ImmuneToDebuffEffect.prefab").WaitForCompletion(), body.corePosition, Vector3.up, true);

                    if (!body.HasBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffReady) && body.inventory)
                    {
                        var stack_count = body.inventory.GetItemCountEffective(RoR2.DLC1Content.Items.ImmuneToDebuff);

                        // Cooldown is divided by the stacking factor for the item count, then
                        // raincoatDuration is added to it. That same raincoatDuration is the
                        // Immune time, so while both buffs overlap, barrier decay is 0. For
                        // example, 0.1 raincoatBarrier on 600 combined health gives 60 barrier.
                        float buffDuration = Main.raincoatCooldownTime.Value / ConvertReductionIntoStackingDivision(Main.raincoatCooldownStack.Value, stack_count);

                        body.AddTimedBuff(RoR2.DLC1Content.Buffs.ImmuneToDebuffCooldown, buffDuration + Main.raincoatDuration.Value); // add some immunity frames to make up for character getting hurt
                        body.AddTimedBuff(RoR2.RoR2Content.Buffs.Immune, Main.raincoatDuration.Value);  
                    }
                }
            }

            return false;
        }
        #endregion

        #region Multikill
        /// <summary>
        /// Replaces the original calculation. The first item gives multikillDamage per buff, and
        /// each further item adds multikillDamageStack. Base 0.03, stack 0.01, 3 items and 5 buffs
        /// give 5 * (0.03 + 0.02) = 0.25.
        /// </summary>
        public float OnMultikillStats(Func<CharacterBody, int, int, float> orig, CharacterBody self, int itemCount, int buffCount)
        {

            float damageOffset = itemCount > 1 ? multikillDamageStack.Value * (itemCount - 1) : 0;

            return buffCount * (Main.multikillDamage.Value + damageOffset);
        }
        /// <summary>
        /// The searches nest, so each constant is looked for only after the previous match. After
        /// the IncreaseDamageBuff load, 0.01 becomes the per-stack value and then 0.035 becomes the
        /// base, both read once at patch time.
        /// </summary>
        public void IL_MultikillStats(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            MoveType before = MoveType.Before;

            if (c.TryGotoNext(before,
                x => x.MatchLdsfld(typeof(RoR2.DLC2Content.Buffs), nameof(RoR2.DLC2Content.Buffs.IncreaseDamageBuff))
                ))
            {
                if (c.TryGotoNext(before,
                    x => x.MatchLdcR4(0.01f)))
                {
                    c.Next.Operand = (float)multikillDamageStack.Value;


                    if (c.TryGotoNext(before,
                        x => x.MatchLdcR4(0.035f)))
                    {
                        c.Next.Operand = (float)multikillDamage.Value;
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
        /// Swaps the first 7 constant for multikillDuration, read once when the manipulator runs.
        /// </summary>
        public void IL_MultikillTimer(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType before = MoveType.Before;

            // Hook 1
            if (c.TryGotoNext(before,
                x => x.MatchLdcR4(7f)
                ))
            {
                c.Next.Operand = (float)multikillDuration.Value;
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
        #endregion




        #region Vulture's Claw
        /// <summary>
        /// Runs on the server only, for elite victims whose killer's master holds HeadHunter. It
        /// heals first, so an early return in the drop checks does not undo the heal. For example,
        /// 300 health and 100 shield at vultureHealPercent 0.1 heal 40.
        /// </summary>
        private void OnEliteDeath(DamageReport report)
        {
            if (!NetworkServer.active) return; // Only runs on server

            var victimBody = report.victimBody;
            if (!victimBody.isElite) return; // Little bit of light code optimisation as it can run very very often

            var attackerBody = report.attackerBody;
            var attackerMaster = report.attackerMaster;
            var inventory = attackerMaster ? attackerMaster.inventory : null;

            if (!inventory) return; // Sanity Check
            if (!attackerBody) return;
            var headHunterCount = inventory.GetItemCountEffective(RoR2.RoR2Content.Items.HeadHunter);
            if (headHunterCount <= 0) return;


            float healing = (attackerBody.maxHealth + attackerBody.maxShield) * vultureHealPercent.Value;

            attackerBody.healthComponent.Heal(healing, report.damageInfo.procChainMask, true);


            EquipmentIndex elite_equip = EquipmentIndex.None;
            EquipmentDef elite_equip_def = null;
            if (victimBody.equipmentSlot)
            {
                elite_equip = victimBody.equipmentSlot.equipmentIndex;
                elite_equip_def = EquipmentCatalog.GetEquipmentDef(elite_equip);
                if (!elite_equip_def) return; // no EquipmentDef found

                if (elite_equip.Equals(EquipmentCatalog.FindEquipmentIndex("EliteVoidEquipment"))) return; // void sinkhole breaks.
                // Percentage chance scaled by item count, so 2 stacks at 5 give 10. It is rolled
                // through Util.CheckRoll with the attacker master, and a success drops the
                // equipment at the victim's core with an upward velocity of 20.
                float chance = headHunterCount * vultureDropChance.Value;

                if (Util.CheckRoll(chance,attackerMaster))
                {
                    PickupDropletController.CreatePickupDroplet(PickupCatalog.FindPickupIndex(elite_equip), report.victimBody.corePosition, Vector3.up * 20f);
                }
            }
        }

        /// <summary>
        /// Neutralises the original handling so OnEliteDeath can take over. The stored HeadHunter
        /// count is set to 0 right after it is computed, and the next 3 and 5 float constants
        /// become 0.
        /// </summary>
        public void IL_EliteDeath(ILContext il)
        {
            // we want to load it with item count before 0 check so we just grab before ldloc.s 10.
            /*
             * ldloc.s 10
             * ldc.i4.0
             * ble.s             
             * ldc.i4.3
             * br                
             * ldc.i4.0
            */

            ILCursor c = new ILCursor(il);
            // Hook 1
            MoveType before = MoveType.Before;
            MoveType after = MoveType.After;

            int num33 = -1;
            if (c.TryGotoNext(after,
                x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), nameof(RoR2.RoR2Content.Items.HeadHunter)),
                x => x.MatchCallvirt(out _),
                x => x.MatchStloc(out num33)
                )) {

                // The branch targets the instruction that originally followed the store, so the
                // method continues with the local holding 0.
                Instruction next = c.Next;
                c.Emit(OpCodes.Ldc_I4, 0);
                c.Emit(OpCodes.Stloc, num33);
                c.Emit(OpCodes.Br, next); // instruction loaded

                if (c.TryGotoNext(before,
                x => x.MatchLdcR4(3f) // This is the chance used for the vanilla roll
                ))
                {
                    c.Next.Operand = (float)0f;
                    if (c.TryGotoNext(before,
                        x => x.MatchLdcR4(5f) // This is the chance used for the void roll
                        ))
                    {
                        c.Next.Operand = (float)0f;
                        // we use this individually in OnEliteDeath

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

        #endregion



    }
}
