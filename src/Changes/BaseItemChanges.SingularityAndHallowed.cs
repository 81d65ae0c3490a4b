/*
 * Rebalances several item effects. For the Singularity Band, an On hook fires the black hole
 * itself and puts the ring on cooldown, while an IL hook makes the original ring code skip its own
 * black hole. Initialize runs the Hallowed item changes, and each block only runs when its config
 * switch is on. Each block registers its detours in Main.hooks or Main.ILhooks and rewrites the
 * item's language strings from the current config values. IL edits swap hardcoded constants or
 * cooldown logic in the original methods. The Dream Crucible update replaces the original
 * FixedUpdate outright.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Mono.Cecil;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using UnityEngine;
using UnityEngine.Networking;
using static GalvoVel.Changes.Configs;
using HarmonyLib;
using RoR2;
using RoR2.Audio;
using RoR2.Items;
using RoR2.Projectile;
using UnityEngine.AddressableAssets;
using R2API;
using RoR2BepInExPack.GameAssetPathsBetter;
using Object = UnityEngine.Object;
using GalvoVel.Modules;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class VoidItemChanges
        {
            #region Singularity Band
            private static float? singularityBaseForce;

            /// <summary>
            /// Runs before the original hit processing and always calls orig at the end, so the
            /// rest of the on-hit effects still happen whatever this block decides.
            /// </summary>
            private static void OnProcessSingularityBand(On.RoR2.GlobalEventManager.orig_ProcessHitEnemy orig, GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
            {
                // Only the server spawns the projectile. A hit with zero or negative proc
                // coefficient, a rejected hit, or a hit with no attacker never triggers the band.
                if (damageInfo.procCoefficient != 0f && !damageInfo.rejected && NetworkServer.active && damageInfo.attacker != null && damageInfo.procCoefficient > 0)
                {
                    CharacterBody attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                    if (attackerBody)
                    {
                        CharacterMaster attackerMaster = attackerBody.master;
                        if (attackerMaster)
                        {
                            Inventory inventory = attackerMaster.inventory;
                            if (inventory)
                            {
                                // The ratio compares this hit's damage with the attacker's base
                                // damage. With a threshold of 4, a 500-damage hit from a body with
                                // 100 base damage (ratio 5) triggers, and a 300-damage hit does
                                // not. An existing Rings proc in the chain stops black holes from
                                // chaining into more black holes.
                                if (!damageInfo.procChainMask.HasProc(ProcType.Rings) && (damageInfo.damage / attackerBody.damage) >= VoidConfigs.singularityThreshold.Value && attackerBody.HasBuff(DLC1Content.Buffs.ElementalRingVoidReady))
                                {
                                    int itemCount = inventory.GetItemCount(DLC1Content.Items.ElementalRingVoid);
                                    // Adds twenty cooldown stacks that last 1 s, 2 s and so on up
                                    // to 20 s. One stack expires each second, so the cooldown
                                    // count ticks down from 20 to 0.
                                    attackerBody.RemoveBuff(DLC1Content.Buffs.ElementalRingVoidReady);
                                    for (int i = 1; i <= 20f; i++)
                                    {
                                        attackerBody.AddTimedBuff(DLC1Content.Buffs.ElementalRingVoidCooldown, i);
                                    }
                                    // The Rings flag goes on the mask handed to the projectile, so
                                    // the black hole's own hits fail the HasProc check above.
                                    ProcChainMask procChainMask = damageInfo.procChainMask;
                                    procChainMask.AddProc(ProcType.Rings);
                                    if (itemCount > 0f)
                                    {
                                        GameObject prefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/Projectiles/ElementalRingVoidBlackHole");
                                        if (prefab != null)
                                        {
                                            RadialForce pullForce = prefab.GetComponent<RadialForce>();
                                            ProjectileExplosion singularityExplosion = prefab.GetComponent<ProjectileExplosion>();
                                            if (singularityExplosion != null && pullForce != null)
                                            {
                                                // Utils.GetStackedStats folds the base value and the
                                                // per-stack value together with the item count,
                                                // giving radius and damage coefficient that grow
                                                // with stacks.
                                                float area = Utils.GetStackedStats(VoidConfigs.singularityRadius.Value, VoidConfigs.singularityRadiusStack.Value, itemCount);
                                                float singularityDamage = Utils.GetStackedStats(VoidConfigs.singularityDamage.Value, VoidConfigs.singularityDamageStack.Value, itemCount);

                                                // Visual scale and pull strength follow area / 15.
                                                // For example, area 30 doubles both, and area 7.5
                                                // halves them. These values are written onto the
                                                // loaded prefab, so later spawns start from the last
                                                // values set here.
                                                prefab.transform.localScale = new Vector3(area / 15f, area / 15f, area / 15f);
                                                pullForce.radius = area;
                                                Log.Message(pullForce.forceMagnitude);
                                                if (singularityBaseForce == null)
                                                {
                                                    singularityBaseForce = pullForce.forceMagnitude;
                                                }
                                                pullForce.forceMagnitude = singularityBaseForce.Value * (area / 15f);
                                                singularityExplosion.blastRadius = area;
                                                singularityExplosion.blastProcCoefficient = VoidConfigs.singularityProc.Value;
                                                // Util.OnHitProcDamage combines the triggering hit's
                                                // damage, the attacker's base damage and the stacked
                                                // coefficient into the projectile's damage.
                                                var trueDamage = Util.OnHitProcDamage(damageInfo.damage, attackerBody.damage, singularityDamage);

                                                FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                                                {
                                                    damage = trueDamage,
                                                    crit = damageInfo.crit,
                                                    damageColorIndex = DamageColorIndex.Void,
                                                    position = damageInfo.position,
                                                    procChainMask = procChainMask,
                                                    force = 6000f,
                                                    owner = damageInfo.attacker,
                                                    projectilePrefab = prefab,
                                                    rotation = Quaternion.identity,
                                                    target = null,
                                                };

                                                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }

                orig(self, damageInfo, victim);
            }

            /// <summary>
            /// Finds the brfalse that follows the original HasBuff(ElementalRingVoidReady) test and
            /// reuses its target label.
            /// </summary>
            public void IL_ProcessSingularityBand(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                ILLabel nextInstr = il.DefineLabel();
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdloc(1),
                    x => x.MatchLdsfld(typeof(DLC1Content.Buffs), nameof(DLC1Content.Buffs.ElementalRingVoidReady)),
                    x => x.MatchCallvirt<CharacterBody>("HasBuff"),
                    x => x.MatchBrfalse(out nextInstr)
                ))
                {
                    // Inserting an unconditional branch to that same label right after the test
                    // means the original ring block is always jumped over.
                    // OnProcessSingularityBand then handles the black hole alone.
                    c.Emit(OpCodes.Br, nextInstr);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }
            #endregion

            #region Concussion Band
            /// <summary>
            /// Replaces an ItemDef getter without calling orig. Callers always receive null, so
            /// nothing gets tied to this item through it.
            /// </summary>
            public ItemDef RemoveItemBehaviour(Func<ItemDef> orig)
            {
                return null;
            }
            #endregion
        }

        public partial class HallowedItemChanges
        {
            private Xoroshiro128Plus rng;

            public void Initialize()
            {
                // Every hook in this block goes into Main.hooks, and the tooltip strings are built
                // once from the config values read here.
                if (HallowedConfigs.corpseEnable.Value)
                {
                    MethodInfo start = AccessTools.Method(typeof(BlightZoneController), nameof(BlightZoneController.OnStartClient));
                    Main.hooks.Add(new Hook(start, OnCorpseStart));

                    MethodInfo update = AccessTools.Method(typeof(BlightZoneController), nameof(BlightZoneController.Update));
                    Main.hooks.Add(new Hook(update, OnCorpseUpdate));

                    MethodInfo onDestroy = AccessTools.Method(typeof(BlightZoneController), nameof(BlightZoneController.OnDestroy));
                    Main.hooks.Add(new Hook(onDestroy, OnCorpseDestroy));

                    MethodInfo onSerialize = AccessTools.Method(typeof(BlightZoneController), nameof(BlightZoneController.OnSerialize));
                    Main.hooks.Add(new Hook(onSerialize, OnCorpseSerialize));

                    MethodInfo onDeserialize = AccessTools.Method(typeof(BlightZoneController), nameof(BlightZoneController.OnDeserialize));
                    Main.hooks.Add(new Hook(onDeserialize, OnCorpseDeserialize));

                    MethodInfo updateBlightZones = AccessTools.Method(typeof(HoldoutZoneController), nameof(HoldoutZoneController.UpdateBlightZones));
                    Main.hooks.Add(new Hook(updateBlightZones, OnHoldoutBlight));

                    ItemDef blightZoneDef = Addressables.LoadAssetAsync<ItemDef>(RoR2_DLC4_BlightZone.BlightZone_asset).WaitForCompletion();
                    if (blightZoneDef)
                    {
                        // Appends OnKillEffect to the item's existing tags, which lie in a fixed
                        // array that must be copied out and written back.
                        List<ItemTag> tags = blightZoneDef.tags.ToList();
                        tags.Add(ItemTag.OnKillEffect);
                        blightZoneDef.tags = tags.ToArray();
                    }

                    LanguageAPI.Add("ITEM_BLIGHTZONE_NAME", "Carrion Lily");

                    string stackDuration = Utils.GetStackDesc(HallowedConfigs.corpseDurationStack.Value, "s");
                    string stackDamage = Utils.GetStackDesc(HallowedConfigs.corpseDamageStack.Value * 100f, "%");
                    // The boss line shows the multiplier's excess as a percentage. A
                    // corpseBossMult of 1.5 is shown as a 50% larger area.
                    string corpseDesc = $"Killing an enemy releases <style=cIsDamage>noxious fumes</style> that <style=cIsUtility>expand</style> over the course of <style=cIsUtility>{HallowedConfigs.corpseDuration.Value}s</style>{stackDuration}, rapidly inflicting stacking <style=cIsDamage>Decay</style> that deals <style=cIsDamage>{HallowedConfigs.corpseDamage.Value * 100f}%</style>{stackDamage} damage per second. Bosses release fumes in a <style=cIsUtility>{(HallowedConfigs.corpseBossMult.Value - 1f) * 100f}%</style> larger area.";
                    LanguageAPI.Add("ITEM_BLIGHTZONE_DESC", corpseDesc);

                    // The short sentence is registered under the PICKUP key and the long one under
                    // the DESC key.
                    string corpsePickup = "Killing an enemy releasing an expanding cloud of decay.";
                    LanguageAPI.Add("ITEM_BLIGHTZONE_PICKUP", corpsePickup);
                }

                if (HallowedConfigs.dreamEnable.Value)
                {
                    MethodInfo update = AccessTools.Method(typeof(LowHealthOrbSpawnerBehavior), nameof(LowHealthOrbSpawnerBehavior.FixedUpdate));
                    Main.hooks.Add(new Hook(update, OnDreamUpdate));

                    MethodInfo disable = AccessTools.Method(typeof(LowHealthOrbSpawnerBehavior), nameof(LowHealthOrbSpawnerBehavior.OnDisable));
                    Main.hooks.Add(new Hook(disable, OnDreamDisable));

                    MethodInfo roll = AccessTools.Method(typeof(LowHealthOrbSpawnerBehavior), nameof(LowHealthOrbSpawnerBehavior.GetRollChanceNormalized));
                    Main.hooks.Add(new Hook(roll, OnDreamRoll));

                    string dreamDesc = "<style=cIsUtility>Once per second</style> whenever an item <style=cIsHealing>goes on cooldown or is consumed</style> this item <style=cIsHealing>takes its place</style>, up to a maximum of <style=cIsHealing>1</style> <style=cStack>(+1 per stack)</style> cooldowns/consumptions at a time. This item is <style=cIsHealing>restored at the start of each stage</style> if it was consumed.";
                    // The chance clause and the per-crucible roll note only appear when
                    // dreamChance is below 100. At 100 the text simply says the item always takes
                    // the place.
                    if (HallowedConfigs.dreamChance.Value < 100)
                    {
                        dreamDesc = $"<style=cIsUtility>Once per second</style> whenever an item <style=cIsHealing>goes on cooldown or is consumed</style>, gain a <style=cIsUtility>{HallowedConfigs.dreamChance.Value}% chance</style> for this item to <style=cIsHealing>take its place</style>, up to a maximum of <style=cIsHealing>1</style> <style=cStack>(+1 per stack)</style> cooldowns/consumptions at a time. Activation chance is rolled <style=cIsUtility>once per active dream crucible</style>. This item is <style=cIsHealing>restored at the start of each stage</style> if it was consumed.";
                    }

                    LanguageAPI.Add("ITEM_LOWHEALTHORBSPAWNER_DESC", dreamDesc);
                }

                if (HallowedConfigs.infernalEnable.Value)
                {
                    MethodInfo damageDealtMethod = AccessTools.Method(typeof(CausticPheromonesBehavior), nameof(CausticPheromonesBehavior.OnServerDamageDealt));
                    // IL hook: IL_InfernalDamage replaces the hit count and brand duration
                    // constants in OnServerDamageDealt.
                    Main.ILhooks.Add(new ILHook(damageDealtMethod, IL_InfernalDamage));

                    string durationDesc = Utils.GetStackDesc(HallowedConfigs.infernalDurationStack.Value, "s");
                    string damageStackDesc = Utils.GetStackDesc(HallowedConfigs.infernalDamageStack.Value * 100f, "%");
                    string infernalDesc = $"After hitting an enemy with <style=cIsUtility>skills</style> {HallowedConfigs.infernalHits.Value} times, <style=cIsDamage>stun</style> and <style=cIsDamage>soul-brand</style> that enemy for <style=cIsUtility>{HallowedConfigs.infernalDuration.Value}s</style>{durationDesc}. Soul-branded enemies <style=cIsUtility>draw attention</style> and <style=cIsDamage>have friendly fire enabled</style>, while also taking an additional <style=cIsDamage>{HallowedConfigs.infernalDamage.Value * 100f}%</style>{damageStackDesc} TOTAL damage from all sources. Once soul-branding wears off, the target <style=cIsUtility>cannot be soul-branded again</style> for 15 seconds.";
                    
                    LanguageAPI.Add("ITEM_CAUSTICPHEROMONES_DESC", infernalDesc);
                }

                if (HallowedConfigs.avariceEnable.Value)
                {
                    string avariceDesc = $"Hits that deal <style=cIsDamage>more than 400% damage</style> also turn enemies within <style=cIsUtility>5m <style=cStack>(+5m per stack)</style></style> into <style=cIsDamage>gold</style> for <style=cIsUtility>5s</style>, <style=cIsDamage>immobilizing them</style>. Enemies turned into gold are <style=cIsDamage>instantly killed</style> below <style=cIsHealth>{HallowedConfigs.avariceExecute.Value * 100f}% health</style> and drop <style=cIsUtility>+50% <style=cStack>(+50% per stack)</style></style> more gold in the form of treasures. Recharges every <style=cIsUtility>10 seconds</style>.";
                    LanguageAPI.Add("ITEM_GOLDENGOOSE_DESC", avariceDesc);
                }

                if (HallowedConfigs.spiritEnable.Value)
                {
                    CharacterBody spiritBody = Main.spiritPrefab.GetComponent<CharacterBody>();
                    if (spiritBody != null)
                    {
                        // Regen is tied to max health at both base and per-level values. A
                        // spiritRegen of 0.01 on 200 base health gives 2 health per second.
                        spiritBody.baseRegen = spiritBody.baseMaxHealth * HallowedConfigs.spiritRegen.Value;
                        spiritBody.levelRegen = spiritBody.levelMaxHealth * HallowedConfigs.spiritRegen.Value;
                    }
                }
            }

            #region Midas Hide
            /// <summary>
            /// Finds the first load of some local followed by MidasTouchCooldown and records that
            /// local's index. It then finds the next ble and keeps the instruction after it as the
            /// jump target. Finally it walks back to the same load pair.
            /// </summary>
            public void IL_AvariceProcessHit(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int bodyLocal = -1;
                bool foundCooldownCheck = c.TryGotoNext(MoveType.After,
                        x => x.MatchLdloc(out bodyLocal),
                        x => x.MatchLdsfld(typeof(DLC4Content.Buffs), nameof(DLC4Content.Buffs.MidasTouchCooldown)));

                bool foundBle = c.TryGotoNext(MoveType.After,
                        x => x.MatchBle(out _));

                Instruction afterBle = c.Next;

                bool foundCooldownCheckAgain = c.TryGotoPrev(MoveType.After,
                        x => x.MatchLdloc(bodyLocal),
                        x => x.MatchLdsfld(typeof(DLC4Content.Buffs), nameof(DLC4Content.Buffs.MidasTouchCooldown)));

                // The searches run first and are only checked afterwards. Nothing is emitted
                // unless all three succeeded, so a failed search leaves the method unchanged.
                if (!foundCooldownCheck)
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                    return;
                }
                if (!foundBle)
                {
                    Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    return;
                }
                if (!foundCooldownCheckAgain)
                {
                    Log.Error(il.Method.Name + " Hook 1.3 failed!");
                    return;
                }

                // Steps back over the ldloc and ldsfld pair, so the new code is inserted before
                // the original cooldown code begins.
                c.Index -= 2;
                c.Emit(OpCodes.Ldloc, bodyLocal);
                c.EmitDelegate<Action<CharacterBody>>((body) =>
                {
                    int itemCount = body.inventory.GetItemCountEffective(DLC4Content.Items.GoldenGoose);
                    int i = 0;
                    // The cooldown length, max, is 10 divided by a stacking divisor built from 0.1
                    // and the effective item count. The loop adds stacks lasting 1 s, 2 s and so
                    // on, and the last one is capped at max. With max 7.5 the stacks last 1 to 7 s
                    // plus one of 7.5 s, eight stacks in total.
                    float max = 10f / Utils.ConvertReductionIntoStackingDivision(0.1f, itemCount);
                    while (i < max)
                    {
                        i++;
                        float duration = Mathf.Min(i, max);
                        body.AddTimedBuff(DLC4Content.Buffs.MidasTouchCooldown, duration);
                    }
                });
                // Jumps straight to the instruction after the ble, so the original code from that
                // load up to and including the branch never runs.
                c.Emit(OpCodes.Br, afterBle);
            }
            #endregion

            #region Infernal Eater's Cordyceps
            public void IL_InfernalDamage(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                // The first ldc.r4 10 is taken as the hit count, and its operand is swapped for
                // the config value. The cast is needed because an ldc.r4 operand has to be a
                // float.
                bool foundHitCount = c.TryGotoNext(x => x.MatchLdcR4(10));
                if (!foundHitCount)
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                    return;
                }

                c.Next.Operand = (float)HallowedConfigs.infernalHits.Value;

                // Looks for two consecutive ldc.r4 5 constants. The cursor lands after both, so
                // stepping back two points at the first one.
                bool foundDurations = c.TryGotoNext(MoveType.After, x => x.MatchLdcR4(5), x => x.MatchLdcR4(5));
                if (!foundDurations)
                {
                    Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    return;
                }

                c.Index -= 2;
                // The first 5 becomes the base duration, and after moving one instruction forward
                // the second 5 becomes the per-stack duration.
                c.Next.Operand = HallowedConfigs.infernalDuration.Value;

                c.Index += 1;
                c.Next.Operand = HallowedConfigs.infernalDurationStack.Value;
            }
            #endregion

            #region Dream Crucible
            /// <summary>
            /// Never calls orig, so this method alone drives the buff counts and the restoration
            /// queue each fixed step.
            /// </summary>
            public void OnDreamUpdate(Action<LowHealthOrbSpawnerBehavior> orig, LowHealthOrbSpawnerBehavior self)
            {
                int readyCount = self.body.GetBuffCount(DLC4Content.Buffs.LowHealthOrbSpawnerReady);
                int cooldownCount = self.body.GetBuffCount(DLC4Content.Buffs.LowHealthOrbSpawnerCooldown);
                if (readyCount <= 0 && cooldownCount <= 0)
                {
                    // canStack is set on the shared buff definitions, so it applies to every body
                    // from the first time this branch runs.
                    DLC4Content.Buffs.LowHealthOrbSpawnerReady.canStack = true;
                    DLC4Content.Buffs.LowHealthOrbSpawnerCooldown.canStack = true;
                    self.body.SetBuffCount(DLC4Content.Buffs.LowHealthOrbSpawnerReady.buffIndex, self.stack);
                    readyCount = self.stack;
                    EntitySoundManager.EmitSoundServer(LowHealthOrbSpawnerBehavior.readySound.index, self.gameObject);
                }

                // The ready count is set so that ready plus cooldown equals the item count. For
                // example, with 3 stacks, 1 cooldown and 1 ready, the ready count becomes 2 and a
                // sound plays because it went up.
                if (readyCount + cooldownCount != self.stack)
                {
                    int newReadyCount = self.stack - cooldownCount;
                    if (newReadyCount > readyCount)
                    {
                        EntitySoundManager.EmitSoundServer(LowHealthOrbSpawnerBehavior.readySound.index, self.gameObject);
                    }

                    self.body.SetBuffCount(DLC4Content.Buffs.LowHealthOrbSpawnerReady.buffIndex, newReadyCount);
                }

                // The timer counts down by fixed steps and is only reset after a dequeue. At most
                // one queued restoration is handled per second, and with an empty queue the timer
                // stays at or below zero.
                if (self.timer > 0f)
                {
                    self.timer -= Time.fixedDeltaTime;
                }
                else if (self.restorationQueue.Count > 0)
                {
                    if (self.restorationQueue.TryDequeue(out var restorationInfo))
                    {
                        DreamProcessRestoration(self, in restorationInfo);
                    }
                    self.timer = 1f;
                }
            }
            #endregion
        }
    }
}
