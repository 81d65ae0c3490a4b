/*
 * Rewrites several legendary items either by inserting new IL into game methods through ILCursor
 * pattern searches or by replacing whole methods through On hooks. The IL patches find a known
 * instruction sequence and then overwrite a local, a constant or a branch, so the rest of the
 * method uses values from LegendaryConfigs. If a sequence isn't found, the patch logs an error and
 * leaves the method as it was. The disc methods share state through two buff counts: kills add
 * LaserTurbineKillCharge stacks, the recharge state turns them into ResonanceDiscBuff stacks, and
 * the damage getter multiplies by those stacks. Several On hooks never call orig, so the vanilla
 * behavior of those methods is dropped entirely.
 */
using BepInEx.Configuration;
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using MonoMod.Cil;
using RoR2;
using RoR2.Orbs;
using System;
using System.Collections.Generic;
using UnityEngine;

namespace GalvoVel.Changes
{
    /// <summary>
    /// Outer container with no members of its own. The hooks are instance methods of the nested
    /// class, so an instance of it is needed to attach them.
    /// </summary>
    public partial class BaseItemChanges
    {
        /// <summary>
        /// Each method matches a MonoMod On or IL hook signature. IL methods edit the target's body
        /// once, when the hook is applied. On methods run on every call of the hooked method.
        /// </summary>
        public partial class LegendaryItemChanges
        {
            // This hook is done to remove the stat bonus of +Crit On Scope
            public void IL_RemoveScopeStats(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                // -1 is only a placeholder. MatchStloc replaces it with the real local index when
                // the pattern matches, and the index is used only inside the success branch.
                int scopeCountLocal = -1;

                // Find Crit on Scope count
                if (c.TryGotoNext(MoveType.After, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                {
                    x => x.MatchLdsfld(typeof(RoR2.DLC1Content.Items), nameof(RoR2.DLC1Content.Items.CritDamage)), // Find +Crit on Scope
                    x => x.MatchCallvirt(typeof(Inventory), nameof(Inventory.GetItemCountEffective)), // Get count
                    x => x.MatchStloc(out scopeCountLocal) // Store count
                }))
                {
                    // Replace the count local with 0 to get rid of stats
                    c.Emit(Mono.Cecil.Cil.OpCodes.Ldc_I4_0);
                    // The cursor sits right after the original store, so this new store overwrites
                    // the count before any later read. Later reads of this local in the method see
                    // 0, while the inventory itself still holds the item.
                    c.Emit(Mono.Cecil.Cil.OpCodes.Stloc, scopeCountLocal);
                }
                else Log.Error(il.Method.Name + " Hook 1 failed!");
            }


            // This hook is done to replace the explosion damage of Behemoth with configurable stacking values.
            public void IL_BehemothProcess(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType moveType = MoveType.After;
                int behemothCountLocal = -1;
                int damageMultiplierLocal = -1;

                // Find Behemoth count
                if (c.TryGotoNext(moveType, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                {
                    x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), nameof(RoR2.RoR2Content.Items.Behemoth)), // Find behemoth
                    x => x.MatchCallvirt(typeof(Inventory), nameof(Inventory.GetItemCountEffective)), // Get count
                    x => x.MatchStloc(out behemothCountLocal) // Store count
                }))
                {
                    // The search continues from the count store, so the first 0.6 constant after
                    // it is taken as the explosion multiplier. With MoveType.After, the cursor
                    // ends just past the store into damageMultiplierLocal.
                    if (c.TryGotoNext(moveType, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                    {
                        x => x.MatchLdcR4(0.6f), // Where the explosion damage is set
                        x => x.MatchStloc(out damageMultiplierLocal) // Save damage multi
                    }))
                    {
                        // The inserted sequence recomputes the multiplier from the stored count
                        // and writes it into the same local. The 0.6 that was just stored is
                        // therefore replaced before anything reads it.
                        c.Emit(Mono.Cecil.Cil.OpCodes.Ldloc, behemothCountLocal);
                        c.EmitDelegate<Func<int, float>>((count) =>
                        {
                            // The config values are read each time the delegate runs, so a changed
                            // setting applies on the next explosion without reapplying the hook.
                            return Modules.Utils.GetStackedStats(LegendaryConfigs.behemothDamage.Value, LegendaryConfigs.behemothDamageStack.Value, count);
                        });
                        c.Emit(Mono.Cecil.Cil.OpCodes.Stloc, damageMultiplierLocal);
                    }
                    else Log.Error(il.Method.Name + " Hook 1 failed!");
                }
                else Log.Error(il.Method.Name + " Hook 1 failed!");
            }

            // This hook is done to add new VFX. This is much simpler than adding in the hook of a generic particle system.
            public void OnFrostRelicActivated(On.RoR2.IcicleAuraController.orig_OnIciclesActivated orig, IcicleAuraController self)
            {
                // orig is never called, so the vanilla activation is replaced by just this sound
                // and the particle restart below.
                Util.PlaySound("Play_item_proc_icicle", self.gameObject);
                foreach (ParticleSystem particle in self.auraParticles)
                {
                    ParticleSystem.MainModule mainModule = particle.main;
                    // MainModule writes through to its particle system, so after activation each
                    // aura system plays in a loop.
                    mainModule.loop = true;
                    particle.Play();
                }
            }

            // This hook is done to add Cryo-Threshold
            public void IL_FrostRelicUpdate(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                // Find where damage type is set, then insert after it
                if (c.TryGotoNext(MoveType.After, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                {
                    x => x.MatchStfld(typeof(RoR2.BlastAttack), nameof(RoR2.BlastAttack.damageType)) // Find where damage type is set for the blast attack
                }))
                {
                    // Dup copies the BlastAttack reference that stays on the stack after the
                    // damageType store, so the delegate consumes one copy while the original code
                    // keeps the other. Ldarg_0 supplies the controller as the delegate's second
                    // argument.
                    c.Emit(Mono.Cecil.Cil.OpCodes.Dup);
                    c.Emit(Mono.Cecil.Cil.OpCodes.Ldarg_0);
                    c.EmitDelegate<Action<BlastAttack, IcicleAuraController>>((blastAttack, self) =>
                    {
                        // A 25 percent roll using the owner's master. It is made before the icicle
                        // check, so it runs even when the aura isn't full.
                        if (!Util.CheckRoll(25, self.cachedOwnerInfo.characterBody.master)) return;
                        // Only apply cryo once at max icicles
                        if (self.finalIcicleCount < self.maxIcicleCount) return;

                        // Replaces the whole damage type combo, so whatever type the original code
                        // set for this blast is discarded once both checks pass.
                        blastAttack.damageType = new RoR2.DamageTypeCombo()
                        {
                            damageType = RoR2.DamageType.Generic,
                            damageTypeExtended = (RoR2.DamageTypeExtended)(1 << 17),
                            damageSource = RoR2.DamageSource.NoneSpecified
                        };
                    });
                }
                else Log.Error(il.Method.Name + " Hook 1 failed!");
            }


            // This hook is done so that Happiest Mask no longer spawns ghosts on kill
            public void IL_RemoveMaskKill(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                int maskCountLocal = -1;

                // Find Happiest Mask count
                if (c.TryGotoNext(MoveType.After, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                {
                    x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), nameof(RoR2.RoR2Content.Items.GhostOnKill)), // Find Happiest Mask
                    x => x.MatchCallvirt(typeof(Inventory), nameof(Inventory.GetItemCountEffective)), // Get count
                    x => x.MatchStloc(out maskCountLocal) // Store count
                }))
                {
                    // Replace the count local with 0 to get rid of stats
                    c.Emit(Mono.Cecil.Cil.OpCodes.Ldc_I4_0);
                    // The stored count becomes 0 right after it is written, so later reads of this
                    // local in the method see no mask.
                    c.Emit(Mono.Cecil.Cil.OpCodes.Stloc, maskCountLocal);
                }
                else Log.Error(il.Method.Name + " Hook 1 failed!");
            }

            /// <summary>
            /// Replaces the vanilla pet handler without calling orig, so the heals and the
            /// interactibility change here are the entire effect of petting.
            /// </summary>
            public void OnOrphanPet(On.RoR2.FriendUnitController.orig_PetFriendUnit orig, FriendUnitController self, RoR2.Interactor interactor)
            {
                // The configured cooldown is written into the skill definition on every pet,
                // before the readiness check, so a changed value applies at the next interaction.
                if (self.genericSkill) self.genericSkill.skillDef.baseRechargeInterval = LegendaryConfigs.orphanCooldown.Value;
                // The heals and the interactibility change happen only when the skill actually
                // fires. While the skill is recharging, petting does nothing.
                if (self.genericSkill != null && self.genericSkill.ExecuteIfReady())
                {
                    // Move the heal call here
                    CharacterBody friend = self.GetComponent<CharacterBody>();
                    CharacterBody player = interactor.gameObject.GetComponent<CharacterBody>();

                    if (friend && friend.healthComponent)
                    {
                        // The friend unit and the petting player each heal the same configured
                        // fraction of full health, with an empty proc chain mask.
                        friend.healthComponent.HealFraction(LegendaryConfigs.orphanHeal.Value, new RoR2.ProcChainMask());
                    }
                    if (player && player.healthComponent)
                    {
                        player.healthComponent.HealFraction(LegendaryConfigs.orphanHeal.Value, new RoR2.ProcChainMask());
                    }

                    self.SetInteractibility(false);
                }
                
            }

            /// <summary>
            /// Rewrites the static aura coefficients every time the boost is calculated, with
            /// knockback at 2.5 times the charge coefficient. For example, an orphanDamage of 4
            /// gives 10 and 4. With orphanVelocity on, the boost is fixed at 1 and no longer
            /// depends on speed.
            /// </summary>
            public float OnOrphanCalculate(On.EntityStates.FriendUnit.KineticAura.orig_GetDamageBoostFromSpeed orig, EntityStates.FriendUnit.KineticAura self)
            {
                EntityStates.FriendUnit.KineticAura.knockbackDamageCoefficient = LegendaryConfigs.orphanDamage.Value * 2.5f;
                EntityStates.FriendUnit.KineticAura.chargeDamageCoefficient = LegendaryConfigs.orphanDamage.Value;
                if (LegendaryConfigs.orphanVelocity.Value) return 1;
                else return orig(self);
            }

            /// <summary>
            /// Passes straight through to orig with no change.
            /// </summary>
            public void OnOrphanLovesYou(On.EntityStates.FriendUnit.FriendUnitLovesYou.orig_OnEnter orig, EntityStates.FriendUnit.FriendUnitLovesYou self)
            {
                orig(self);
            }

            /// <summary>
            /// Ignores orig and decides for each item. Null and hidden items, tier 13 items, and
            /// items tagged 37, 20 or 13 return false. Every other item returns true.
            /// </summary>
            public bool OnOrphanInherit(On.RoR2.Items.PhysicsProjectileBehavior.orig_isMovementItem orig, RoR2.Items.PhysicsProjectileBehavior self, RoR2.ItemIndex index)
            {
                ItemDef itemDef = ItemCatalog.GetItemDef(index);
                if (itemDef == null) return false;
                if (itemDef.hidden) return false;
                if (itemDef.tier == (ItemTier)13) return false;
                if (itemDef.ContainsTag((ItemTag)37)) return false;
                if (itemDef.ContainsTag((ItemTag)20)) return false;
                if (itemDef.ContainsTag((ItemTag)13)) return false;
                return true;
            }

            public void IL_AegisHeal(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                // This first search only anchors the cursor at the barrierOnOverHeal read. The
                // constant patched next is the first 0.5 after that point.
                if (c.TryGotoNext(MoveType.After, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                {
                    x => x.MatchLdarg(0), // Load health component
                    x => x.MatchLdflda(out _), // Select item counts
                    x => x.MatchLdfld(typeof(HealthComponent.ItemCounts), nameof(HealthComponent.ItemCounts.barrierOnOverHeal)) // Select barrier count                    
                }))
                {
                    // No MoveType is given here, so the cursor stops before the match and c.Next
                    // is the ldc.r4 instruction itself.
                    if (c.TryGotoNext(new Func<Mono.Cecil.Cil.Instruction, bool>[]
                    {
                        x => x.MatchLdcR4(0.5f)
                    }))
                    {
                        // Changes the loaded constant from 0.5 to 0. The operand must stay a float
                        // for ldc.r4 to be valid.
                        c.Next.Operand = 0f;
                    }
                    else Log.Error(il.Method.Name + " Hook 1.2 failed!");
                }
                else Log.Error(il.Method.Name + " Hook 1.1 failed!");
            }

            public void IL_JusticeStats(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                if (c.TryGotoNext(MoveType.After, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                {
                    x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Buffs), nameof(RoR2.RoR2Content.Buffs.Pulverized)) // Get buff count
                }))
                {
                    // Finds the first 60 after the Pulverized reference. As in the barrier hook,
                    // c.Next is that constant.
                    if (c.TryGotoNext(new Func<Mono.Cecil.Cil.Instruction, bool>[]
                    {
                        x => x.MatchLdcR4(60f)
                    }))
                    {
                        // The config value is baked into the IL when the hook is applied, so a
                        // later config change takes effect only when the hook is reapplied. ldc.r4
                        // needs this value to be a float.
                        c.Next.Operand = LegendaryConfigs.justiceArmor.Value;
                    }
                    else Log.Error(il.Method.Name + " Hook 1.2 failed!");
                }
                else Log.Error(il.Method.Name + " Hook 1.1 failed!");
            }

            public void IL_JusticeDamage(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType moveType = MoveType.After;
                if (c.TryGotoNext(moveType, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                {
                    x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Buffs), nameof(RoR2.RoR2Content.Buffs.PulverizeBuildup)), // Get buff count
                    x => x.MatchCallvirt(typeof(CharacterBody), nameof(CharacterBody.ClearTimedBuffs))
                }))
                {
                    if (c.TryGotoNext(moveType, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                    {
                        x => x.MatchCallvirt(typeof(CharacterBody), nameof(CharacterBody.AddTimedBuff))
                    }))
                    {
                        // With MoveType.After, c.Next is the instruction after the AddTimedBuff
                        // call. It becomes the jump target that skips the original code.
                        Mono.Cecil.Cil.Instruction skipTarget = c.Next;

                        // Moves the cursor back to just after the ClearTimedBuffs call, where the
                        // stretch to be replaced begins.
                        if (c.TryGotoPrev(moveType, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                        {
                            x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Buffs), nameof(RoR2.RoR2Content.Buffs.PulverizeBuildup)), // Get buff count
                            x => x.MatchCallvirt(typeof(CharacterBody), nameof(CharacterBody.ClearTimedBuffs))
                        }))
                        {
                            // Argument 0 is the HealthComponent instance and argument 1 is the
                            // incoming DamageInfo, matching the delegate's parameters in order.
                            c.Emit(Mono.Cecil.Cil.OpCodes.Ldarg_0);
                            c.Emit(Mono.Cecil.Cil.OpCodes.Ldarg_1);
                            c.EmitDelegate<Action<HealthComponent, DamageInfo>>((self, damageInfo) =>
                            {
                                CharacterBody attacker = damageInfo.attacker.GetComponent<CharacterBody>();
                                // Just in case it hasn't already done early exit above
                                if (attacker != null && attacker.inventory != null)
                                {
                                    int itemCount = attacker.inventory.GetItemCountEffective(RoR2.RoR2Content.Items.ArmorReductionOnHit);
                                    DamageInfo justiceDamageInfo = new DamageInfo
                                    {
                                        attacker = attacker.gameObject,
                                        position = self.transform.position,
                                        damage = attacker.damage * Modules.Utils.GetStackedStats(LegendaryConfigs.justiceDamage.Value, LegendaryConfigs.justiceDamageStack.Value, itemCount),
                                        procCoefficient = 0f,
                                        crit = damageInfo.crit,
                                        damageColorIndex = RoR2.DamageColorIndex.Item,
                                        procChainMask = damageInfo.procChainMask,
                                        damageType = new RoR2.DamageTypeCombo
                                        {
                                            damageType = RoR2.DamageType.NonLethal,
                                            damageTypeExtended = RoR2.DamageTypeExtended.Generic,
                                            damageSource = RoR2.DamageSource.NoneSpecified
                                        }
                                    };
                                    self.TakeDamage(justiceDamageInfo);
                                    // Applies Pulverized to the damaged body for 8 seconds, in
                                    // place of the AddTimedBuff call that the branch below skips.
                                    self.body.AddTimedBuff(RoR2.RoR2Content.Buffs.Pulverized, 8f);
                                }
                            });
                            // Jumps over the original instructions up to and including
                            // AddTimedBuff, so only the delegate's buff and damage run.
                            c.Emit(Mono.Cecil.Cil.OpCodes.Br, skipTarget);
                        }
                        else Log.Error(il.Method.Name + " Hook 1.3 failed!");
                    }
                    else Log.Error(il.Method.Name + " Hook 1.2 failed!");
                }
                else Log.Error(il.Method.Name + " Hook 1.1 failed!");
            }

            public void IL_ProcessMeatHook(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                MoveType moveType = MoveType.After;
                // Placeholder label. MatchBle replaces it with the branch's own target.
                ILLabel bleTarget = c.DefineLabel();
                if (c.TryGotoNext(moveType, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                {
                    x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), nameof(RoR2.RoR2Content.Items.BounceNearby))
                }))
                {
                    // The first ble after the BounceNearby load is taken as the item-count check.
                    // The cursor lands right after it, on the fall-through path, which runs when
                    // the count is greater than the compared value.
                    if (c.TryGotoNext(moveType, new Func<Mono.Cecil.Cil.Instruction, bool>[]
                    {
                        x => x.MatchBle(out bleTarget)
                    }))
                    {
                        // Only the DamageInfo (argument 1) is passed. The attacker's body and
                        // inventory are looked up again inside the delegate.
                        c.Emit(Mono.Cecil.Cil.OpCodes.Ldarg_1);
                        c.EmitDelegate<Action<DamageInfo>>((damageInfo) =>
                        {
                            CharacterBody attacker = damageInfo.attacker.GetComponent<CharacterBody>();
                            // Just in case it hasn't already done early exit above
                            if (attacker != null && attacker.inventory != null && attacker.teamComponent != null)
                            {
                                // Damage that already came from a bounce carries the BounceNearby
                                // flag, so it cannot start another round of bounces.
                                if (damageInfo.procChainMask.HasProc(RoR2.ProcType.BounceNearby)) return;
                                // 15 percent chance, rolled through the attacker's master.
                                if (!Util.CheckRoll(15, attacker.master)) return;
                                TeamIndex teamIndex = attacker.teamComponent.teamIndex;
                                int itemCount = attacker.inventory.GetItemCountEffective(RoR2.RoR2Content.Items.BounceNearby);
                                List<HurtBox> hurtBoxes = HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection();
                                // Grows by 5 per stack, so 1 stack gives 10 and 3 stacks give 20.
                                // It is passed to SearchForTargets after the fixed 30f.
                                int range = 5 + itemCount * 5;
                                BullseyeSearch bullseyeSearch = new BullseyeSearch();
                                List<HealthComponent> excludedTargets = HG.CollectionPool<HealthComponent, List<HealthComponent>>.RentCollection();
                                // The attacker's own health component goes into the exclusion
                                // list, so the attacker is not picked as a target.
                                if (attacker.healthComponent)
                                {
                                    excludedTargets.Add(attacker.healthComponent);
                                }
                                BounceOrb.SearchForTargets(bullseyeSearch, teamIndex, damageInfo.position, 30f, range, hurtBoxes, excludedTargets);
                                // The exclusion list is needed only for the search, so it goes
                                // back to the pool at once. hurtBoxes stays rented until the orbs
                                // are built.
                                HG.CollectionPool<HealthComponent, List<HealthComponent>>.ReturnCollection(excludedTargets);
                                // One new list is shared as bouncedObjects by every orb from this
                                // hit.
                                List<HealthComponent> bouncedObjects = new List<HealthComponent>();
                                float damageCoefficient = Modules.Utils.GetStackedStats(LegendaryConfigs.meathookDamage.Value, LegendaryConfigs.meathookDamageStack.Value, itemCount);
                                // Turns the stacked coefficient into a damage value through
                                // OnHitProcDamage, using both the hit's damage and the attacker's
                                // damage stat.
                                float procDamage = Util.OnHitProcDamage(damageInfo.damage, attacker.damage, damageCoefficient);
                                for (int i = 0; i < hurtBoxes.Count; i++)
                                {
                                    HurtBox hurtBox = hurtBoxes[i];
                                    if (hurtBox)
                                    {
                                        // Start bounce
                                        BounceOrb bounce = new BounceOrb();
                                        bounce.origin = attacker.corePosition;
                                        bounce.damageValue = procDamage;
                                        bounce.isCrit = damageInfo.crit;
                                        bounce.teamIndex = teamIndex;
                                        bounce.attacker = damageInfo.attacker;
                                        bounce.procChainMask = damageInfo.procChainMask;
                                        // Flagging the orb's mask makes its hits fail the proc
                                        // check above, which stops chain reactions.
                                        bounce.procChainMask.AddProc(RoR2.ProcType.BounceNearby);
                                        bounce.procCoefficient = 0.33f;
                                        bounce.damageColorIndex = RoR2.DamageColorIndex.Item;
                                        bounce.bouncedObjects = bouncedObjects;
                                        bounce.target = hurtBox;
                                        OrbManager.instance.AddOrb(bounce);
                                    }
                                }
                                // Returned after the loop, because each orb keeps only its own
                                // HurtBox and not the list.
                                HG.CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(hurtBoxes);
                            }
                        });
                        // Jumps to the ble target, skipping the original fall-through code up to
                        // that label, so only the delegate's bounces run.
                        c.Emit(Mono.Cecil.Cil.OpCodes.Br, bleTarget);
                    }
                    else Log.Error(il.Method.Name + " Hook 1.2 failed!");
                }
                else Log.Error(il.Method.Name + " Hook 1.1 failed!");
            }

            /// <summary>
            /// Falls back to orig only when there is no owner body or the body has no
            /// InputBankTest.
            /// </summary>
            public Ray OnDiscGetAimRay(On.EntityStates.LaserTurbine.LaserTurbineBaseState.orig_GetAimRay orig, EntityStates.LaserTurbine.LaserTurbineBaseState self)
            {
                if (self.ownerBody)
                {
                    InputBankTest inputBank = self.ownerBody.GetComponent<InputBankTest>();
                    if (inputBank)
                    {
                        return new Ray(inputBank.aimOrigin, inputBank.aimDirection);
                    }
                }
                return orig(self);
            }

            /// <summary>
            /// orig is never called. Damage is the stacked multiplier (base 1) times the owner's
            /// damage times the ResonanceDiscBuff stack count. With zero stacks the result is 0,
            /// and with no owner body it stays 1.
            /// </summary>
            public float OnDiscGetDamage(On.EntityStates.LaserTurbine.LaserTurbineBaseState.orig_GetDamage orig, EntityStates.LaserTurbine.LaserTurbineBaseState self)
            {
                float damage = 1f;
                if (self.ownerBody)
                {
                    if (self.ownerBody.inventory)
                    {
                        damage = Modules.Utils.GetStackedStats(1f, LegendaryConfigs.discDamageStack.Value, self.ownerBody.inventory.GetItemCountEffective(RoR2.RoR2Content.Items.LaserTurbine));
                    }
                    damage *= self.ownerBody.damage;
                    damage *= self.ownerBody.GetBuffCount(Modules.Buffs.ResonanceDiscBuff);
                }
                return damage;
            }

            // This hook is done to always have it find a target after entering the aim state.
            public void OnDiscAimEnter(On.EntityStates.LaserTurbine.AimState.orig_OnEnter orig, EntityStates.LaserTurbine.AimState self)
            {
                orig(self);
                // Set after orig runs, so this flag overrides whatever the original target search
                // found.
                self.foundTarget = true;
            }

            /// <summary>
            /// Replaces RechargeState.OnEnter without calling orig, so the component lookups the
            /// state relies on are done here, before the charge is spent.
            /// </summary>
            public void OnDiscRechargeEnter(On.EntityStates.LaserTurbine.RechargeState.orig_OnEnter orig, EntityStates.LaserTurbine.RechargeState self)
            {
                self.genericOwnership = self.GetComponent<GenericOwnership>();
                self.simpleLeash = self.GetComponent<SimpleLeash>();
                self.simpleRotateToDirection = self.GetComponent<SimpleRotateToDirection>();
                self.laserTurbineController = self.GetComponent<LaserTurbineController>();
                self.laserTurbineController.ExpendCharge();
                // Clears the disc stacks at the start of each recharge, so GetDamage returns 0
                // until new stacks are granted.
                self.ownerBody.SetBuffCount(Modules.Buffs.ResonanceDiscBuff.buffIndex, 0);
                // Make main beam cast instantly
                EntityStates.LaserTurbine.ReadyState.baseDuration = 1f;
                EntityStates.LaserTurbine.ChargeMainBeamState.baseDuration = 0f;
                // Scale up damage
                EntityStates.LaserTurbine.FireMainBeamState.mainBeamDamageCoefficient = LegendaryConfigs.discImpactDamage.Value;
                // The configured blast damage is split evenly across the four bombs. For example,
                // a value of 8 gives 2 per bomb.
                EntityStates.LaserTurbine.FireMainBeamState.secondBombDamageCoefficient = LegendaryConfigs.discBlastDamage.Value / 4f; // 4 second bombs
                // A readyTime of zero means the countdown hasn't started. FixedUpdate starts it on
                // the first kill charge.
                if (self.isAuthority)
                {
                    self.startTime = Run.FixedTimeStamp.now;
                    self.readyTime = Run.FixedTimeStamp.zero;
                }
            }

            /// <summary>
            /// orig is skipped, so fixedAge is advanced here by hand. Only the authority checks
            /// readiness, and only once at least one kill charge exists.
            /// </summary>
            public void OnDiscRechargeUpdate(On.EntityStates.LaserTurbine.RechargeState.orig_FixedUpdate orig, EntityStates.LaserTurbine.RechargeState self)
            {
                self.fixedAge += self.GetDeltaTime();
                if (self.isAuthority && self.ownerBody.HasBuff(RoR2.RoR2Content.Buffs.LaserTurbineKillCharge))
                {
                    if (self.readyTime == Run.FixedTimeStamp.zero)
                    {
                        // The countdown starts at the first kill charge. With a discDuration of
                        // 10, the disc becomes ready 10 seconds later even if the charge target
                        // isn't met.
                        self.readyTime = Run.FixedTimeStamp.now + LegendaryConfigs.discDuration.Value;
                    }
                    // One stack is assumed when the body has no inventory.
                    int itemCount = self.ownerBody.inventory != null ? self.ownerBody.inventory.GetItemCountEffective(RoR2.RoR2Content.Items.LaserTurbine) : 1;
                    int targetCount = Modules.Utils.GetStackedStatsInt(LegendaryConfigs.discCharge.Value, LegendaryConfigs.discChargeStack.Value, itemCount);

                    if (self.readyTime.hasPassed || self.ownerBody.GetBuffCount(RoR2.RoR2Content.Buffs.LaserTurbineKillCharge) >= targetCount)
                    {
                        // Ready!
                        self.ownerBody.SetBuffCount(Modules.Buffs.ResonanceDiscBuff.buffIndex, self.ownerBody.GetBuffCount(RoR2.RoR2Content.Buffs.LaserTurbineKillCharge));
                        
                        if (self.ownerBody.GetBuffCount(Modules.Buffs.ResonanceDiscBuff) <= 0)
                        {
                            self.ownerBody.AddBuff(Modules.Buffs.ResonanceDiscBuff);
                        }
                        self.laserTurbineController.ExpendCharge();
                        // Spawn vfx
                        EffectData vfx = new EffectData()
                        {
                            origin = self.transform.position,
                            start = self.transform.position,
                            scale = 1f
                        };
                        EffectManager.SpawnEffect(Main.discChargeEffect, vfx, true);
                        // Moves straight to ReadyState, bypassing AimState.
                        self.outer.SetNextState(new EntityStates.LaserTurbine.ReadyState()); // Don't aim
                    }
                }
            }

            
            // This hook is done to add kill charges scaled by item count while the disc buff is not active
            public void OnDiscKill(On.RoR2.LaserTurbineController.orig_OnOwnerKilledOtherServer orig, LaserTurbineController self)
            {
                // orig is never called. Charges are granted only while no disc stacks are held, so
                // kills during an active disc add nothing.
                if (self.cachedOwnerBody && !self.cachedOwnerBody.HasBuff(Modules.Buffs.ResonanceDiscBuff))
                {
                    int itemCount = self.cachedOwnerBody.inventory != null ? self.cachedOwnerBody.inventory.GetItemCountEffective(RoR2.RoR2Content.Items.LaserTurbine) : 1;
                    int targetCount = Modules.Utils.GetStackedStatsInt(LegendaryConfigs.discCharge.Value, LegendaryConfigs.discChargeStack.Value, itemCount);
                    // Each kill adds one 60-second charge. targetCount is passed as the stack
                    // limit, the same count that RechargeState compares against to decide
                    // readiness.
                    self.cachedOwnerBody.AddTimedBuff(RoR2.RoR2Content.Buffs.LaserTurbineKillCharge, 60f, targetCount);
                }
            }
        }
    }
}
