/*
 * Rebalances five void items by patching game methods at runtime and replacing their description
 * text with values read from the config. Initialize must run once; each item's hooks and texts are
 * registered only when that item's enable option is set. Most patches are IL edits. Each one finds
 * the item's stack count where the method stores it in a local, then swaps constants or overwrites
 * locals after that point. Each step is tried only if the previous match succeeded, and a failed
 * match logs which step failed and leaves the method as far as it was edited. Horizon Lens pairs
 * an IL edit that zeroes the original roll with an On-hook that performs its own roll.
 */
using System;
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using static GalvoVel.Modules.Buffs;
using RoR2;
using RoR2.Orbs;
using UnityEngine;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using EntityStates.VagrantNovaItem;
using RoR2.Items;
using MonoMod.RuntimeDetour;
using RoR2.ExpansionManagement;
using EntityStates.GoldGat;
using EntityStates.TitanMonster;
using static MonoMod.Cil.RuntimeILReferenceBag.FastDelegateInvokers;
using R2API;
using RoR2.Projectile;
using RoR2.CharacterAI;
using EntityStates.VoidMegaCrab.Weapon;
using EntityStates.Missions.Goldshores;
using MonoMod.Utils;
using Mono.Cecil;
using EntityStates.Mage.Weapon;
using static UnityEngine.SendMouseEvents;
using UnityEngine.Networking;
using Unity.Jobs;
using RoR2.Hologram;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class VoidItemChanges
        {
            Xoroshiro128Plus rng;
            public void Initialize()
            {
                #region HORIZON LENS
                if (VoidConfigs.seerEnable.Value)
                {
                    if (Main.seerHitPrefab != null)
                    {
                        // Removes the prefab's fake-number child so the eradicate effect spawned
                        // by OnSeerProcessHit shows without it. This runs only when the prefab
                        // exists.
                        UnityEngine.Object.Destroy(Main.seerHitPrefab.transform.Find("FakeDamageNumbers").gameObject);
                    }
                    On.RoR2.GlobalEventManager.ProcessHitEnemy += OnSeerProcessHit;
                    // Both hooks are needed: this edit zeroes the original chance, and the On-hook
                    // replaces it with the configured roll.
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_SeerDamageProcess;

                    // Text fields read config values when Initialize runs, so later config changes
                    // do not update them.
                    string lensDesc = $"Gain a <style=cIsDamage>{VoidConfigs.seerChance.Value}%</style> <style=cStack>(+{VoidConfigs.seerChanceStack.Value}% per stack)</style> chance on hit to <style=cIsVoid>eradicate</style> enemies for <style=cIsDamage>9999%</style> base damage. <style=cIsVoid>Corrupts all Lens-Maker's Glasses</style>.";
                    LanguageAPI.Add("ITEM_CRITGLASSESVOID_DESC", lensDesc);
                    string lensPickup = $"Small chance on hit to <style=cIsVoid>eradicate</style> enemies for 9999% damage. <style=cIsVoid>Corrupts all Lens-Maker's Glasses</style>.";
                    LanguageAPI.Add("ITEM_CRITGLASSESVOID_PICKUP", lensPickup);
                }
                #endregion HORIZON LENS

                #region SINGULARITY BAND
                if (VoidConfigs.singularityEnable.Value)
                {
                    On.RoR2.GlobalEventManager.ProcessHitEnemy += OnProcessSingularityBand;
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessSingularityBand;

                    string singularityDesc = $"Hits that deal <style=cIsDamage>more than {VoidConfigs.singularityThreshold.Value * 100}% damage</style> also fire a black hole that <style=cIsUtility>draws in enemies within {VoidConfigs.singularityRadius.Value}m</style>{Utils.GetStackDesc(VoidConfigs.singularityRadiusStack.Value, "m")}. Lasts for <style=cIsUtility>5s</style> before collapsing, dealing <style=cIsDamage>{VoidConfigs.singularityDamage.Value * 100}%</style> <style=cStack>(+{VoidConfigs.singularityDamageStack.Value * 100}% per stack)</style> TOTAL damage. Recharges every <style=cIsUtility>20</style> seconds. <style=cIsVoid>Corrupts all Runald's and Kjaro's Bands</style>.";
                    LanguageAPI.Add("ITEM_ELEMENTALRINGVOID_DESC", singularityDesc);
                }
                #endregion SINGULARITY BAND

                #region SAFER SPACES
                if (VoidConfigs.saferEnable.Value)
                {
                    IL.RoR2.HealthComponent.TakeDamageProcess += IL_ProcessSaferSpaces;
                    string bearDesc = $"<style=cIsHealing>Blocks</style> incoming damage once. Recharges after <style=cIsUtility>{VoidConfigs.saferCooldown.Value} seconds</style> <style=cStack>(-{VoidConfigs.saferCooldownStack.Value * 100}% per stack)</style>. <style=cIsVoid>Corrupts all Tougher Times</style>.";
                    LanguageAPI.Add("ITEM_BEARVOID_DESC", bearDesc);
                }
                #endregion SAFER SPACES
                #region BUSTLING FUNGUS
                if (VoidConfigs.wungusEnable.Value)
                {
                    IL.RoR2.MushroomVoidBehavior.FixedUpdate += IL_WungusHeal;
                    // The per-stack figure reuses the base heal value because IL_WungusHeal heals
                    // linearly with stack count.
                    string mushroomDesc = $"<style=cIsHealing>Heals</style> for <style=cIsHealing>{VoidConfigs.wungusHeal.Value * 100}%</style> <style=cStack>(+{VoidConfigs.wungusHeal.Value * 100}% per stack)</style> of your <style=cIsHealing>health</style> every second <style=cIsUtility>while sprinting</style>. <style=cIsVoid>Corrupts all Bustling Fungi</style>.";
                    LanguageAPI.Add("ITEM_MUSHROOMVOID_DESC", mushroomDesc);
                }
                #endregion BUSTLING FUNGUS

                #region SHRIMP SIGN
                if (VoidConfigs.shrimpEnable.Value)
                {
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessShrimp;
                    string missileDesc = $"Gain a <style=cIsHealing>shield</style> equal to <style=cIsHealing>{VoidConfigs.shrimpShield.Value * 100}%</style>{Utils.GetStackDesc(VoidConfigs.shrimpShieldStack.Value * 100, "%")} of your maximum health. While you have a <style=cIsHealing>shield</style>, hitting an enemy fires a missile that deals <style=cIsDamage>{VoidConfigs.shrimpDamage.Value * 100}%</style> <style=cStack>(+{VoidConfigs.shrimpDamageStack.Value * 100}% per stack)</style> TOTAL damage. <style=cIsVoid>Corrupts all AtG Missile Mk. 1s</style>.";
                    LanguageAPI.Add("ITEM_MISSILEVOID_DESC", missileDesc);
                }
                #endregion SHRIMP SIGN

                #region POLYLUTE
                if (VoidConfigs.polyluteEnable.Value)
                {
                    IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_ProcessPolylute;
                    string lightningDesc = $"<style=cIsDamage>25%</style> chance to fire <style=cIsDamage>lightning</style> for <style=cIsDamage>{VoidConfigs.polyluteDamage.Value * 100}%</style> TOTAL damage up to <style=cIsDamage>3 <style=cStack>(+{VoidConfigs.polyluteHitStack.Value} per stack)</style></style> times. <style=cIsVoid>Corrupts all Ukuleles</style>.";
                    LanguageAPI.Add("ITEM_CHAINLIGHTNINGVOID_DESC", lightningDesc);
                }
                #endregion POLYLUTE
            }

            /// <summary>
            /// Retunes the block item's recharge: the base cooldown constant and the per-stack
            /// multiplier are replaced, and the stack count read later in the method is lowered by
            /// one.
            /// </summary>
            public void IL_ProcessSaferSpaces(ILContext il)
            {
                ILCursor c = new ILCursor(il);

                int bearVoidCountLocal = -1;
                if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdsfld(typeof(DLC1Content.Items), nameof(DLC1Content.Items.BearVoid)),
                x => x.MatchCallvirt<Inventory>(nameof(Inventory.GetItemCountEffective)),
                x => x.MatchStloc(out bearVoidCountLocal)))
                {
                    // Overwrites the count local, so every later read in this method sees one less
                    // than the effective stack count; three stacks read as two.
                    c.Emit(OpCodes.Ldloc, bearVoidCountLocal);
                    c.EmitDelegate<Func<int, int>>((itemCount) =>
                    {
                        return itemCount - 1;
                    });
                    c.Emit(OpCodes.Stloc, bearVoidCountLocal);

                    if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdsfld(typeof(DLC1Content.Buffs), nameof(DLC1Content.Buffs.BearVoidCooldown)),
                    x => x.MatchLdcR4(15f)))
                    {
                        // MoveType.After leaves the cursor past the matched constant. Stepping
                        // back one makes it the next instruction so its operand can be replaced in
                        // place.
                        c.Index -= 1;
                        c.Next.Operand = VoidConfigs.saferCooldown.Value;

                        if (c.TryGotoNext(MoveType.After,
                        x => x.MatchLdcR4(0.9f)))
                        {
                            c.Index -= 1;
                            // The multiplier becomes one minus the per-stack reduction. A
                            // reduction of 0.1 gives 0.9, and 0.25 gives 0.75.
                            c.Next.Operand = 1f - VoidConfigs.saferCooldownStack.Value;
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
            }

            /// <summary>
            /// Changes the void lightning's damage constant and strike count. The local that the
            /// first match captures holds the item stack count.
            /// </summary>
            public void IL_ProcessPolylute(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int polyluteCountLocal = -1;
                int orbLocal = -1;
                if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdloc(out _),
                x => x.MatchLdsfld(typeof(DLC1Content.Items), nameof(DLC1Content.Items.ChainLightningVoid)),
                x => x.MatchCallvirt<Inventory>(nameof(Inventory.GetItemCountEffective)),
                x => x.MatchStloc(out polyluteCountLocal)))
                {
                    if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdcR4(0.6f)))
                    {
                        c.Index -= 1;
                        // The first 0.6 after the count is read is replaced by the configured
                        // damage value.
                        c.Next.Operand = VoidConfigs.polyluteDamage.Value;

                        // Matches the original assignment of 3 × count to the orb's strike total,
                        // capturing the orb's local from the same pattern so the new code can
                        // reach it.
                        if (c.TryGotoNext(MoveType.After,
                        x => x.MatchLdloc(out orbLocal),
                        x => x.MatchLdcI4(3),
                        x => x.MatchLdloc(polyluteCountLocal),
                        x => x.MatchMul(),
                        x => x.MatchStfld<VoidLightningOrb>(nameof(VoidLightningOrb.totalStrikes))))
                        {
                            c.Emit(OpCodes.Ldloc, polyluteCountLocal);
                            // The orb is passed by address to match the ILRef delegate's ref
                            // parameter.
                            c.Emit(OpCodes.Ldloca, orbLocal);

                            c.EmitDelegate<ILRef<int, VoidLightningOrb>>((int itemCount, ref VoidLightningOrb orb) =>
                            {
                                // The original total is overwritten with 3 plus the truncated
                                // per-stack bonus. With a bonus of 2 and three stacks this gives 3
                                // + 4 = 7 instead of 9, and a bonus of 1.5 with two stacks gives 3
                                // + 1 = 4.
                                orb.totalStrikes = 3 + (int)(VoidConfigs.polyluteHitStack.Value * (itemCount - 1));
                            });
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
            }

            /// <summary>
            /// Replaces the fungus's HealFraction call with a configured heal. New code is inserted
            /// before the call's argument loads, and it then jumps past the original call and the
            /// pop of its result.
            /// </summary>
            public void IL_WungusHeal(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                if (c.TryGotoNext(MoveType.After,
                x => x.MatchCallvirt<HealthComponent>(nameof(HealthComponent.HealFraction)),
                x => x.MatchPop()))
                {
                    // Keeps the instruction after the discarded result as the jump target, so
                    // execution resumes where the original call would have finished.
                    Instruction afterPop = c.Next;
                    // Moves back to the nearest load of this.healthComponent, which starts the
                    // original call's arguments, and inserts the new code in front of it.
                    if (c.TryGotoPrev(x => x.MatchLdarg(0),
                    x => x.MatchLdfld<MushroomVoidBehavior>(nameof(MushroomVoidBehavior.healthComponent))))
                    {
                        c.Emit(OpCodes.Ldarg_0);
                        c.EmitDelegate<Action<MushroomVoidBehavior>>((self) =>
                        {
                            // Each period heals wungusHeal × period length × stack. Over one
                            // second this comes to wungusHeal × stack, e.g. 0.02 with three stacks
                            // is 6% of health, matching the description's per-second text.
                            self.healthComponent.HealFraction(VoidConfigs.wungusHeal.Value * MushroomVoidBehavior.healPeriodSeconds * self.stack, default);
                        });
                        // Without this branch the original HealFraction would also run and heal a
                        // second time.
                        c.Emit(OpCodes.Br, afterPop);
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
            }

            /// <summary>
            /// Overwrites the value that the hit handler computes as 0.4 × missile stack count with
            /// the configured stacked value that the description gives as missile damage.
            /// </summary>
            public void IL_ProcessShrimp(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int missileCountLocal = -1;
                int missileDamageLocal = -1;
                if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdloc(out _),
                x => x.MatchLdsfld(typeof(DLC1Content.Items), nameof(DLC1Content.Items.MissileVoid)),
                x => x.MatchCallvirt<Inventory>(nameof(Inventory.GetItemCountEffective)),
                x => x.MatchStloc(out missileCountLocal)))
                {
                    // The match needs the exact original arithmetic, 0.4 times the count converted
                    // to float and stored. The cursor is left just after the store.
                    if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdcR4(0.4f),
                    x => x.MatchLdloc(missileCountLocal),
                    x => x.MatchConvR4(),
                    x => x.MatchMul(),
                    x => x.MatchStloc(out missileDamageLocal)))
                    {
                        c.Emit(OpCodes.Ldloc, missileCountLocal);
                        c.EmitDelegate<Func<int, float>>((itemCount) =>
                        {
                            // The new value is written to the same local straight after the
                            // original store, so the 0.4 × count result is never read.
                            return Utils.GetStackedStats(VoidConfigs.shrimpDamage.Value, VoidConfigs.shrimpDamageStack.Value, itemCount);
                        });
                        c.Emit(OpCodes.Stloc, missileDamageLocal);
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
            }

            /// <summary>
            /// Zeroes the first local stored after the lens item is loaded in TakeDamageProcess, so
            /// the original code that reads it sees zero.
            /// </summary>
            public void IL_SeerDamageProcess(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int oldChance = -1;
                if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdsfld(typeof(DLC1Content.Items), nameof(DLC1Content.Items.CritGlassesVoid))))
                {
                    if (c.TryGotoNext(MoveType.After,
                    x => x.MatchStloc(out oldChance)))
                    {
                        // An integer zero is stored into the captured local, and the rest of the
                        // method continues unchanged.
                        c.Emit(OpCodes.Ldc_I4_0);
                        c.Emit(OpCodes.Stloc, oldChance);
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
            }

            /// <summary>
            /// Runs the original hit processing first, then may add a separate eradicate hit from
            /// the attacker to the victim.
            /// </summary>
            public void OnSeerProcessHit(On.RoR2.GlobalEventManager.orig_ProcessHitEnemy orig, GlobalEventManager self, DamageInfo info, GameObject victim)
            {
                orig(self, info, victim);
                CharacterBody enemybody = victim.GetComponent<CharacterBody>();
                if (info.attacker)
                {
                    CharacterBody attackerbody = info.attacker.GetComponent<CharacterBody>();
                    // The extra hit is applied only when the victim is alive, the hit has a
                    // positive proc coefficient and was not rejected, and the attacker has a body,
                    // a master and an inventory.
                    if (enemybody != null && enemybody.healthComponent && enemybody.healthComponent.alive && attackerbody != null && info.procCoefficient > 0 && !info.rejected)
                    {
                        CharacterMaster attackingMaster = attackerbody.master;
                        if (attackingMaster != null)
                        {
                            Inventory inventory = attackingMaster.inventory;
                            if (inventory != null)
                            {
                                int seerItemCount = inventory.GetItemCountEffective(DLC1Content.Items.CritGlassesVoid);
                                if (seerItemCount > 0)
                                {
                                    // The chance comes from the configured base and per-stack
                                    // values for the attacker's stack count. The roll is passed
                                    // the master for its luck.
                                    float realSeerChance = Utils.GetStackedStats(VoidConfigs.seerChance.Value, VoidConfigs.seerChanceStack.Value, seerItemCount);
                                    // A hit whose proc chain already contains proc type 26 skips
                                    // the roll and always triggers.
                                    if (info.procChainMask.HasProc((ProcType)26) || Util.CheckRoll(realSeerChance, attackingMaster))
                                    {
                                        DamageInfo seerInfo = new DamageInfo();
                                        // The factor 99.99 gives the 9999% of base damage named in
                                        // the description. For example, a base damage of 12 deals
                                        // 1199.88.
                                        seerInfo.damage = attackerbody.damage * 99.99f;
                                        seerInfo.damageColorIndex = DamageColorIndex.Void;
                                        seerInfo.damageType = DamageType.Generic;
                                        seerInfo.attacker = info.attacker;
                                        seerInfo.crit = false;
                                        seerInfo.force = Vector3.zero;
                                        seerInfo.inflictor = info.inflictor;
                                        seerInfo.position = info.position;
                                        seerInfo.procChainMask = info.procChainMask;
                                        // The proc coefficient is zero, so the eradicate hit
                                        // carries no proc weight.
                                        seerInfo.procCoefficient = 0f;

                                        enemybody.healthComponent.TakeDamage(seerInfo);
                                        // The effect is spawned with network transmission enabled
                                        // and scaled to the victim's radius.
                                        EffectManager.SpawnEffect(Main.seerHitPrefab, new EffectData
                                        {
                                            origin = enemybody.corePosition,
                                            scale = enemybody ? enemybody.radius : 1f
                                        }, true);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }
    }
}
