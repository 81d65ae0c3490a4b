/*
 * Rebalances several common items by patching game methods in two ways. IL manipulators either
 * overwrite a freshly stored item-count local with zero, so the vanilla effect sees no stacks, or
 * swap a literal constant for a configured value. On hooks wrap or fully replace vanilla pickup,
 * stat and spawn logic. Each IL patch moves an ILCursor forward from a field load that identifies
 * the item, and logs an error instead of emitting anything when a pattern is not found. The sticky
 * bomb guard and its marking step share one modded proc flag, and the warbanner hooks share
 * Main.warbannerInstances: teleporter charging adds tracked banners and trims the oldest past a
 * stacked cap, and each stage start empties the list.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Networking;
using GalvoVel.Modules;
using Mono.Cecil;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RoR2.ContentManagement;

using static GalvoVel.Changes.Configs.CommonConfigs;
using static GalvoVel.Modules.Utils;
using BepInEx.Logging;
using BepInEx;
using BepInEx.Configuration;
using RoR2.Orbs;
using MonoMod.RuntimeDetour;
using RoR2.Projectile;
using Nautilus;
using RoR2.Skills;
using RoR2.ConVar;
using EntityStates;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class CommonItemChanges
        {
            #region Crowbar
            #region Hook 1 - Remove passive effect
            /// <summary>
            /// Zeroes the crowbar count local right after vanilla stores it, so every later read of
            /// that local behaves as if no crowbars were held. If either search fails, nothing is
            /// emitted and the method stays unchanged.
            /// </summary>
            public void IL_CrowbarDamage(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                // With MoveType.After, each successful match leaves the cursor just past the
                // matched instruction, so the stloc search starts behind the item field load and
                // the emitted instructions land right after the store.
                MoveType moveType = MoveType.After;

                #region Remove effect
                #region Hook 1.1
                // Patches the crowbar damage to remove the innate effect while still letting vanilla handle the stack count
                int crowbarCountLoc = -1;
                // The first stloc after the item field load is treated as the store of the item
                // count, and its local index is captured into crowbarCountLoc for the overwrite.
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "Crowbar")))
                {
                    #region Hook 1.2
                    // Patches the crowbar damage to remove the innate effect
                    if (c.TryGotoNext(moveType,
                        x => x.MatchStloc(out crowbarCountLoc)))
                    {
                        // Pushing zero and storing it into the same local replaces the count
                        // before any later instruction can read it.
                        c.Emit(OpCodes.Ldc_I4_0);
                        c.Emit(OpCodes.Stloc, crowbarCountLoc);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                    #endregion
                }
                else
                {
                    // Only logged; the IL is left as found, so the vanilla effect stays active.
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
                #endregion
            }
            #endregion
            #endregion

            #region Cautious Slug
            #region Hook 1 - Remove innate effect from recalc stats
            /// <summary>
            /// Uses the same zero-count technique as the crowbar patch, applied to the
            /// HealWhileSafe count inside the stat recalculation.
            /// </summary>
            public void IL_SlugRecalcStats(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Disable slug health bonus
                #region Hook 1.1
                // Patches the slug health bonus count such that its effect is never applied
                int slugCountLoc = -1;
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "HealWhileSafe")))
                {
                    #region Hook 1.2
                    // Patches the slug health bonus count
                    if (c.TryGotoNext(moveType,
                        x => x.MatchStloc(out slugCountLoc)))
                    {
                        // Storing zero here means the health bonus branch sees zero stacks no
                        // matter how many slugs are held.
                        c.Emit(OpCodes.Ldc_I4_0);
                        c.Emit(OpCodes.Stloc, slugCountLoc);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                    #endregion
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
                #endregion
            }
            #endregion
            #endregion

            #region Sticky Bomb
            #region Hook 1 - Make sticky bomb only proc from direct damage
            /// <summary>
            /// Enforces two rules. Damage already tagged with the modded sticky proc cannot trigger
            /// another sticky bomb, and the sticky proc this method does create gets that tag.
            /// </summary>
            public void IL_StickyProcess(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Guard sticky bomb from indirect explosions
                #region Hook 1.1
                // Patches the sticky bomb damage event to limit it to direct damage
                int stickyCountLoc = -1;
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "StickyBomb")))
                {
                    #region Hook 1.2
                    // Patches the sticky bomb damage event to limit it to direct damage
                    if (c.TryGotoNext(moveType,
                        x => x.MatchStloc(out stickyCountLoc)))
                    {
                        // count = 0 if damage was caused by sticky bomb
                        c.Emit(OpCodes.Ldarg_1); // DamageInfo
                        c.Emit(OpCodes.Ldloc, stickyCountLoc); // count
                        c.EmitDelegate<Func<DamageInfo, int, int>>((damageInfo, count) =>
                        {
                            // For example, a hit carrying stickyBombProc with a count of 3 yields
                            // 0, so no bomb is rolled, while an untagged hit keeps its 3.
                            if (damageInfo.procChainMask.HasModdedProc(ProcTypes.stickyBombProc))
                                return 0;
                            return count;
                        });
                        // Writes the filtered count back into the same local, so the vanilla
                        // chance and damage code read it instead of the raw count.
                        c.Emit(OpCodes.Stloc, stickyCountLoc);

                        #region Remove extra damage stat
                        #region Hook 1.3
                        // Patches the sticky bomb proc to use a custom damage fraction
                        if (c.TryGotoNext(
                            x => x.MatchLdcR4(1.8f)))
                        {
                            // TryGotoNext without a move type leaves the cursor before the match,
                            // so c.Next is the ldc.r4 itself and only its operand changes. If this
                            // search fails, the count guard above has already been emitted and
                            // still applies.
                            c.Next.Operand = stickyDamage.Value;

                            #region Hook 1.4
                            // Patches the sticky bomb proc to add the modded proc
                            if (c.TryGotoNext(moveType,
                                x => x.MatchStloc(out _)))
                            {
                                // After the first stloc following the constant, the current
                                // damageInfo's procChainMask gets the modded proc, so any later
                                // damage carrying this mask returns a count of 0 in the guard
                                // above.
                                c.Emit(OpCodes.Ldarg_1); // DamageInfo
                                c.EmitDelegate<Action<DamageInfo>>((damageInfo) =>
                                {
                                    damageInfo.procChainMask.AddModdedProc(ProcTypes.stickyBombProc);
                                });
                            }
                            else
                            {
                                Log.Error(il.Method.Name + " Hook 1.4 failed!");
                            }
                            #endregion
                        }
                        else
                        {
                            Log.Error(il.Method.Name + " Hook 1.3 failed!");
                        }
                        #endregion
                        #endregion
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                    #endregion
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
                #endregion
            }
            #endregion
            #endregion

            #region Gasoline
            #region Hook 1 - Alter Gasoline to impose a fixed burn rate
            /// <summary>
            /// Replaces the first 1.5f constant in the method with the configured gasoline value.
            /// </summary>
            public void IL_ProcGasoline(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Hook 1 - Impose fixed rate
                // Patches gasoline to have a fixed burn rate
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdcR4(1.5f)))
                {
                    // This needs to go before
                    c.Index -= 1;
                    // Because the match used MoveType.After, the line above steps back one so
                    // c.Next is the matched ldc.r4. Without that step the operand swap would hit
                    // whatever instruction followed the constant.
                    c.Next.Operand = gasolineDamage.Value;
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
                #endregion
            }
            #endregion
            #endregion

            #region Personal Shield Generator
            #region Hook 1 - Remove innate effect from recalc stats
            /// <summary>
            /// Applies the same zero-count technique to the PersonalShield count during stat
            /// recalculation, so the shield bonus is never applied.
            /// </summary>
            public void IL_PSGRecalcStats(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Disable shield bonus
                #region Hook 1.1
                // Patches the shield bonus count such that its effect is never applied
                int shieldCountLoc = -1;
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "PersonalShield")))
                {
                    #region Hook 1.2
                    // Patches the shield bonus count
                    if (c.TryGotoNext(moveType,
                        x => x.MatchStloc(out shieldCountLoc)))
                    {
                        c.Emit(OpCodes.Ldc_I4_0);
                        c.Emit(OpCodes.Stloc, shieldCountLoc);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                    #endregion
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
                #endregion
            }
            #endregion
            #endregion

            #region Delicate Watch
            #region Hook 1 - Change the Delicate Watch damage bonus
            /// <summary>
            /// Uses the FragileDamageBonus field load only as an anchor; the first 0.2f constant
            /// after it gets the configured watch damage as its operand.
            /// </summary>
            public void IL_WatchDamage(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Hook 1.1
                // Patches delicate watch to use a custom damage bonus
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(DLC1Content.Items), "FragileDamageBonus")))
                {
                    // The default move type leaves the cursor before the constant, so c.Next is
                    // the constant rather than the instruction after it.
                    if (c.TryGotoNext(
                        x => x.MatchLdcR4(0.2f)))
                    {
                        c.Next.Operand = watchDamage.Value;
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
                #endregion
            }
            #endregion
            #endregion 

            #region Elixir
            #region Hook 1 - Refill Elixir on pickup and give a small heal
            /// <summary>
            /// Runs the vanilla grant first, then, if the granted pickup is the usable elixir item,
            /// optionally heals and refills. The heal is a fraction of fullCombinedHealth flagged
            /// as non-regen; for example, elixirHeal 0.1 on 500 combined health heals 50.
            /// </summary>
            private void OnAttemptGrantElixir(On.RoR2.ItemDef.orig_AttemptGrant orig, ref PickupDef.GrantContext context)
            {
                orig(ref context);
                // Resolves the picked-up item through the controller's pickup. A missing
                // controller, pickup or def collapses to ItemIndex.None, which never equals the
                // elixir index, so unrelated grants fall through untouched.
                ItemIndex itemIndex = context.controller?.pickup ? PickupCatalog.GetPickupDef(context.controller.pickup.pickupIndex)?.itemIndex ?? ItemIndex.None : ItemIndex.None;
                if (itemIndex == DLC1Content.Items.HealingPotion.itemIndex)
                {
                    if (context.body)
                    {
                        if (context.body.healthComponent)
                        {
                            if (elixirPickup.Value)
                            {
                                context.body.healthComponent.Heal(context.body.healthComponent.fullCombinedHealth * elixirHeal.Value, default, true);
                            }
                        }
                        if (context.body.inventory)
                        {
                            if (elixirRefill.Value)
                            {
                                Inventory.ItemTransformation.TryTransformResult tryTransformResult;
                                // Builds a single-step transformation from the consumed elixir
                                // back to a usable one. maxToTransform of 1 restores at most one
                                // consumed elixir per pickup, and the result is not inspected.
                                Inventory.ItemTransformation transformation = default;
                                transformation.originalItemIndex = DLC1Content.Items.HealingPotionConsumed.itemIndex;
                                transformation.newItemIndex = DLC1Content.Items.HealingPotion.itemIndex;
                                transformation.maxToTransform = 1;
                                transformation.transformationType = default;
                                transformation.TryTransform(context.body.inventory, out tryTransformResult);
                            }
                        }
                    }
                }
            }
            #endregion
            #endregion

            #region Medkit
            #region Hook 1 - Allow Medkit to be obtained by drones
            /// <summary>
            /// Lets an allied minion touching a medkit also heal its owner's body, then always
            /// calls the vanilla handler with the same arguments.
            /// </summary>
            public void OnHealthPickupTrigger(On.RoR2.HealthPickup.orig_OnTriggerStay orig, HealthPickup self, Collider other)
            {
                // Only the server applies the owner heal, only while the pickup is alive, and only
                // for a collider on the pickup's team; every other case goes straight to orig.
                if (NetworkServer.active && self.alive && TeamComponent.GetObjectTeam(other.gameObject) == self.teamFilter.teamIndex)
                {
                    CharacterBody body = other.GetComponent<CharacterBody>();
                    if ((bool)body && (bool)body.master)
                    {
                        // A body without a master, or a master with no owning master, skips the
                        // owner heal entirely.
                        MinionOwnership minion = body.master.minionOwnership;
                        if ((bool)minion && (bool)minion.ownerMaster)
                        {
                            // Heals owner
                            CharacterBody owner = minion.ownerMaster.GetBody();
                            if ((bool)owner)
                            {
                                owner.OnPickup(CharacterBody.PickupClass.Minor);
                                HealthComponent ownerHealth = owner.healthComponent;
                                if ((bool)owner)
                                {
                                    // The owner heal is flat plus a fraction of fullHealth. With
                                    // flatHealing 20, fractionalHealing 0.05 and fullHealth 400,
                                    // it heals 40, and the pickup effect is networked at the
                                    // pickup's position.
                                    owner.healthComponent.Heal(self.flatHealing + (ownerHealth.fullHealth) * self.fractionalHealing, default(ProcChainMask), nonRegen: true);
                                    EffectManager.SpawnEffect(self.pickupEffect, new EffectData
                                    {
                                        origin = self.transform.position
                                    }, transmit: true);
                                }
                            }
                        }
                    }
                }
                // Called after the owner heal in every case, so the touching body still gets
                // vanilla handling.
                orig(self, other);
            }
            #endregion
            #endregion

            #region Roll of Pennies
            #region Hook 1 - Always skip the gold on hurt effect
            /// <summary>
            /// Forces the goldOnHurt branch to be skipped by jumping to the same target the vanilla
            /// ble would use.
            /// </summary>
            public void IL_PenniesDamage(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType after = MoveType.After;
                
                #region Skip gold on hurt
                #region Hook 1.1
                // Replaces the jump condition to a direct jump
                ILLabel label = c.DefineLabel();
                // The five-instruction pattern loads the goldOnHurt count and branches past the
                // effect when the count is not above zero, and MatchBle captures that target into
                // label. Without a move type the cursor stays before the ldarg.0, so the br
                // emitted there runs first and the original check and effect become unreachable.
                if (c.TryGotoNext(
                    x => x.MatchLdarg(0),
                    x => x.MatchLdflda<HealthComponent>("itemCounts"),
                    x => x.MatchLdfld<HealthComponent.ItemCounts>("goldOnHurt"),
                    x => x.MatchLdcI4(0),
                    x => x.MatchBle(out label)))
                {
                    // jump past the effect unconditionally
                    c.Emit(OpCodes.Br, label);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
                #endregion
            }
            #endregion
            #endregion

            #region Eclipse
            #region Hook 1 - Implement barrier effect and make it happen for every cooldown entity
            /// <summary>
            /// Adds a heal per restock scaled by the skill's cooldown, then zeroes the
            /// BarrierOnCooldown count so the vanilla barrier code sees none.
            /// </summary>
            public void IL_EcliteCooldown(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Hook 1.1
                // Patches eclipse to heal per restock and disables its innate effect

                int ecliteCountLoc = -1;
                // All three instructions must match in order. The cursor ends after the stloc, so
                // the delegate receives the real count before it is cleared.
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(DLC3Content.Items), "BarrierOnCooldown"),
                    x => x.MatchCallvirt(typeof(Inventory), "GetItemCountEffective"),
                    x => x.MatchStloc(out ecliteCountLoc)))
                {
                    c.Emit(OpCodes.Ldarg_0); // CharacterBody
                    c.Emit(OpCodes.Ldarg_1); // GenericSkill
                    c.Emit(OpCodes.Ldarg_2); // Restocks
                    c.Emit(OpCodes.Ldloc, ecliteCountLoc); // Item count
                    c.EmitDelegate<Action<CharacterBody, GenericSkill, int, int>>((self, skill, restocks, itemCount) =>
                    {
                        // Zero stacks means no effect and no heal, and even with stacks only the
                        // server spawns the effect and heals.
                        if (itemCount > 0)
                        {
                            if (NetworkServer.active)
                            {
                                EffectManager.SimpleEffect(CharacterBody.CommonAssets.barrierOnCooldownPrefab, self.corePosition, Quaternion.identity, true);
                                // The stacked heal is scaled by base cooldown per stock. For
                                // instance, a stacked value of 0.02 with baseRechargeInterval 8
                                // and rechargeStock 1 gives 0.16, and two restocks at once heal
                                // 0.32 of max health via HealFraction. The stacked value itself
                                // comes from Utils.GetStackedStats.
                                float healFraction = GalvoVel.Modules.Utils.GetStackedStats(ecliteHeal.Value, ecliteHealStack.Value, itemCount) * skill.baseRechargeInterval / skill.rechargeStock;
                                self.healthComponent.HealFraction(healFraction * restocks, default);
                            }
                        }
                    });
                    // Clearing the count after the delegate keeps the vanilla effect off, while
                    // the delegate still used the true count.
                    c.Emit(OpCodes.Ldc_I4_0);
                    c.Emit(OpCodes.Stloc, ecliteCountLoc);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
            }
            #endregion
            #endregion

            #region Warped Echo
            #region Hook 1 - Make Health Bar Display Accurate
            /// <summary>
            /// Hides the echo segment of the health bar whenever the body lacks the
            /// DelayedDamageDebuff. With the debuff, or with no body, the vanilla values are
            /// returned unchanged.
            /// </summary>
            public HealthComponent.HealthBarValues OnGetWarpedEchoValues(On.RoR2.HealthComponent.orig_GetHealthBarValues orig, HealthComponent self)
            {
                HealthComponent.HealthBarValues values = orig(self);
                if (self.body && !self.body.HasBuff(DLC2Content.Buffs.DelayedDamageDebuff)) 
                {
                    values.echoFraction = 0;
                }
                return values;
            }
            #endregion
            #endregion

            #region Elusive Antlers
            #region Hook 1 - Remove slow effect and add speed effect
            /// <summary>
            /// Uses the ElusiveAntlersBuff field load as an anchor, then searches backward for a
            /// 0.12f constant and sets it to zero, leaving the rest of the buff handling in place.
            /// </summary>
            public void IL_AntlersRecalcStats(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Hook 1.1
                // Patches antlers to remove the slow, but leave the particle system buff
                int num = -1;
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(DLC2Content.Buffs), "ElusiveAntlersBuff")))
                {
                    #region Hook 1.2
                    // Patches antlers to remove the slow, but leave the particle system buff
                    if (c.TryGotoPrev(
                        x => x.MatchLdcR4(0.12f)))
                    {
                        // TryGotoPrev with the default move type lands before the constant, so
                        // this zeroes the constant that precedes the buff load, not one after it.
                        c.Next.Operand = 0f;
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                    #endregion
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
            }
            #endregion

            #region Hook 2 - Make Antlers last fewer stacks if stacking
            /// <summary>
            /// Replaces the vanilla shard pickup entirely. orig is never called, so the sound,
            /// buff, effect, destruction and pickup event below are the whole behaviour.
            /// </summary>
            private void OnAntlersPickup(System.Action<ElusiveAntlersPickup, Collider> orig, ElusiveAntlersPickup self, Collider other)
            {
                if (TeamComponent.GetObjectTeam(other.gameObject) == self.teamFilter.teamIndex)
                {
                    CharacterBody body = other.GetComponent<CharacterBody>();
                    if ((bool)body)
                    {
                        HealthComponent health = body.healthComponent;
                        if ((bool)health && health.alive)
                        {
                            // The sound plays only for the body with local authority; everything
                            // else runs only on the server and only when the body has an
                            // inventory.
                            if (body.localPlayerAuthority)
                            {
                                AkSoundEngine.PostEvent(self.shardPickupEvent.Id, self.gameObject);
                            }
                            if (NetworkServer.active && (bool)body.inventory)
                            {
                                // The new stack is added first, so GetBuffCount below already
                                // counts it and the loop also rewrites the new entry.
                                body.AddTimedBuff(DLC2Content.Buffs.ElusiveAntlersBuff, self.shardPickupBuffTimeSeconds);
                                BuffIndex antlersBuff = DLC2Content.Buffs.ElusiveAntlersBuff.buffIndex;
                                int pickupCount = 0;
                                // Every antlers entry gets the same base duration divided by a
                                // factor from the current stack count, plus a stagger that grows
                                // with its position among the antlers entries. For instance, a
                                // stacked base of 6, a division of 2 and a decay of 0.5 give 3.5
                                // to the first entry and 4.0 to the second, so stacks expire one
                                // at a time.
                                for (int i = 0; i < body.timedBuffs.Count; i++)
                                {
                                    CharacterBody.TimedBuff timedBuff = body.timedBuffs[i];
                                    if (timedBuff.buffIndex == antlersBuff)
                                    {
                                        pickupCount++;
                                        float duration = GalvoVel.Modules.Utils.GetStackedStats(antlersDuration.Value, antlersDurationStack.Value, body.inventory.GetItemCountEffective(DLC2Content.Items.SpeedBoostPickup));
                                        // durationDivisor depends on the total antlers buff count, so more
                                        // stacks shorten every stack's duration; the conversion
                                        // itself is done by
                                        // Utils.ConvertReductionIntoStackingDivision.
                                        float durationDivisor = GalvoVel.Modules.Utils.ConvertReductionIntoStackingDivision(antlersDurationReduction.Value, body.GetBuffCount(DLC2Content.Buffs.ElusiveAntlersBuff));
                                        duration /= durationDivisor;
                                        float newValue = duration + (pickupCount * antlersDecayRate.Value);
                                        // Sets both the timer and totalDuration so the entry
                                        // restarts at its new full length.
                                        timedBuff.timer = newValue;
                                        timedBuff.totalDuration = newValue;
                                    }
                                }
                                EffectData effectData = new EffectData();
                                effectData.SetNetworkedObjectReference(body.gameObject);
                                effectData.origin = self.transform.position;
                                EffectManager.SpawnEffect(self.pickupEffect, effectData, transmit: true);
                                body.OnPickup(CharacterBody.PickupClass.Minor);
                                // The destroy condition is set before the object is destroyed, and
                                // the pickup event is then raised with PickupIndex.none and a
                                // count of 1.
                                self.destroyCondition = ElusiveAntlersPickup.ElusiveAntlersDestroyCondition.KilledDuringBuff;
                                UnityEngine.Object.Destroy(self.baseObject.gameObject);
                                GlobalEventManager.OnCharacterPickupItem(body, PickupIndex.none, 1);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Hook 3 - Change behavior for item count effects
            /// <summary>
            /// Replaces the behaviour's update entirely. orig is never called, so clients do
            /// nothing here and the server only runs the shard spawn timer.
            /// </summary>
            private void OnAntlersUpdate(System.Action<ElusiveAntlersBehavior> orig, ElusiveAntlersBehavior self)
            {
                if (NetworkServer.active && self.body)
                {
                    // Once the body reports its spawned pickups maxed, the timer freezes instead
                    // of counting down.
                    if (self.body.isSpawnPickupsMaxed)
                    {
                        return;
                    }
                    // Decrements by the fixed step, so the timer counts in seconds only when this
                    // runs once per physics tick.
                    self.spawnTimer -= Time.fixedDeltaTime;
                    if (self.spawnTimer <= 0f)
                    {
                        self.SpawnShard();
                        // A missing inventory counts as zero items.
                        int itemCountEffective = self.body.inventory?self.body.inventory.GetItemCountEffective(DLC2Content.Items.SpeedBoostPickup):0;
                        float intervalDivisor = GalvoVel.Modules.Utils.ConvertReductionIntoStackingDivision(antlersIntervalStack.Value, itemCountEffective); // Converted speed and slow into interval reduction
                        // The configured interval is divided by a factor derived from the item
                        // count; for example, an interval of 10 with a factor of 2 spawns a shard
                        // every 5 seconds.
                        self.spawnTimer = antlersInterval.Value / intervalDivisor;
                    }
                }
            }
            #endregion
            #endregion

            #region Warbanner
            #region Hook 1 - Make Warbanner spawn when the teleporter event starts charging
            /// <summary>
            /// After vanilla charging begins, spawns a banner at each player-team body whose own
            /// master holds WardOnLevel. The tracked banners are capped at a value stacked from the
            /// whole team's item total.
            /// </summary>
            private void OnWarbannerCharging(On.RoR2.TeleporterInteraction.ChargingState.orig_OnEnter orig, TeleporterInteraction.ChargingState self)
            {
                orig(self);
                ReadOnlyCollection<TeamComponent> teamMembers = TeamComponent.GetTeamMembers(TeamIndex.Player);
                for (int i = 0; i < teamMembers.Count; i++)
                {
                    TeamComponent teamComponent = teamMembers[i];
                    CharacterBody body = teamComponent.body;
                    if ((bool)body)
                    {
                        CharacterMaster master = teamComponent.body.master;
                        if ((bool)master)
                        {
                            // The team total counts connected, player-controlled characters
                            // including dead ones. It is recomputed for each member, and the same
                            // total drives the cap for every banner spawned here.
                            int itemcount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(RoR2Content.Items.WardOnLevel.itemIndex) { requiresAlive = false, requiresConnected = true, onlyPlayerControlledCharacters = true, requiredTeam = new TeamIndex?(TeamIndex.Player) });
                            // A member gets a banner only if the team total is positive and that
                            // member's master holds at least one WardOnLevel.
                            if (itemcount > 0 && master.inventory.GetItemCountEffective(RoR2Content.Items.WardOnLevel) > 0)
                            {
                                // Spawn warbanner
                                GameObject warbannerObject = UnityEngine.Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/WarbannerWard"),
                                                                                             body.transform.position,
                                                                                             Quaternion.identity);
                                TeamFilter teamFilter = warbannerObject.GetComponent<TeamFilter>();
                                // The team and radius are set before NetworkServer.Spawn below.
                                teamFilter.teamIndex = TeamIndex.Player;

                                // Set radius
                                teamFilter.GetComponent<BuffWard>().Networkradius = warbannerRadius.Value;

                                // Calculate how many should spawn
                                int bannerMax = GetStackedStatsInt(warbannerMax.Value, warbannerMaxStack.Value, itemcount);
                                // Each pass counts tracked banners whose gameObject still exists
                                // and picks the one with the largest stopwatch; while the count is
                                // at or above the cap, that banner is removed and destroyed and
                                // the pass repeats. With a cap of 2 and three live banners, two
                                // are destroyed, leaving one, and the new banner brings the count
                                // back to two.
                                bool makingRoom = true;
                                while (makingRoom) // Keep iterating through existing warbanners until there are less duplicates than the max value
                                {
                                    int count = 0;
                                    Main.WarbannerToken oldest = new Main.WarbannerToken();
                                    float oldestAge = 0;
                                    // Calculate number of warbaners
                                    foreach (var warbanner in Main.warbannerInstances)
                                    {
                                        // Null entries and destroyed objects are skipped here but
                                        // stay in the list until the stage start hook clears it.
                                        if (warbanner != null)
                                        {
                                            if (warbanner.gameObject != null)
                                            {
                                                count += 1;
                                                // Find warbanner with oldest age (largest stopwatch)
                                                if (oldestAge < warbanner.stopwatch)
                                                {
                                                    oldestAge = warbanner.stopwatch;
                                                    oldest = warbanner;
                                                }
                                            }
                                        }
                                    }
                                    if (count >= bannerMax && oldest != null)
                                    {
                                        // Destroy old banner and remove it from the list
                                        Main.warbannerInstances.Remove(oldest);
                                        NetworkServer.Destroy(oldest.gameObject);
                                        // continue re-enters the while with makingRoom still true, so
                                        // counting starts over without the removed banner.
                                        continue;
                                    }
                                    else
                                    {
                                        // Break while loop if we can spawn the warbanner
                                        makingRoom = false;
                                    }
                                }
                                // The token is attached and tracked before the object is spawned
                                // on the network, so the next charge counts this banner toward the
                                // cap.
                                Main.WarbannerToken warbannerToken = warbannerObject.AddComponent<Main.WarbannerToken>();
                                Main.warbannerInstances.Add(warbannerToken);
                                NetworkServer.Spawn(warbannerObject);
                            }
                        }
                    }
                }
            }
            #endregion

            #region Hook 2 - Clear all non-existening Banner instances at the start of a stage
            /// <summary>
            /// Empties the shared banner list at each stage start so tokens from the previous stage
            /// never count toward the cap; a null list is left alone.
            /// </summary>
            private void OnWarbannerStageStart(Stage stage)
            {
                if (Main.warbannerInstances != null)
                {
                    Main.warbannerInstances.Clear();
                }
            }
            #endregion

            #region Hook 3 - Remove level up banner spawns
            /// <summary>
            /// Lets vanilla Init run, then detaches WardOnLevelManager.OnCharacterLevelUp from
            /// onCharacterLevelUp. Detaching after orig ensures that a subscription made during
            /// Init is removed too.
            /// </summary>
            private void OnWardInit(On.RoR2.Items.WardOnLevelManager.orig_Init orig)
            {
                orig();
                GlobalEventManager.onCharacterLevelUp -= RoR2.Items.WardOnLevelManager.OnCharacterLevelUp;
            }
            #endregion

            #region Hook 4 - Disable innate recharge effect
            /// <summary>
            /// Applies the same zero-count technique to the WardOnLevel count, so code in this
            /// method that reads the count sees zero stacks.
            /// </summary>
            public void IL_WarbannerCharging(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Remove 3 second recharge
                #region Hook 4.1
                int warbannerCountLoc = -1; // V_1
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "WardOnLevel")))
                {
                    #region Hook 4.2
                    if (c.TryGotoNext(moveType,
                        x => x.MatchStloc(out warbannerCountLoc)))
                    {
                        c.Emit(OpCodes.Ldc_I4_0);
                        c.Emit(OpCodes.Stloc, warbannerCountLoc);
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                    #endregion
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
                #endregion
            }
            #endregion

            #region Hook 5 - Remove buff bonuses of innate radius and buff effect
            /// <summary>
            /// Runs two searches in sequence with one cursor. The second Warbanner field load is
            /// found only because the first search has already moved past the first load, and each
            /// load's following 0.3f constant gets operand 0.
            /// </summary>
            public void IL_Warbanner(ILContext il)
            {
                ILCursor c = new ILCursor(il);
                MoveType moveType = MoveType.After;

                #region Remove 2nd damage buff element
                #region Hook 5.1
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(RoR2Content.Buffs), "Warbanner")))
                {
                    #region Hook 5.2
                    // The default move type leaves c.Next on the constant itself.
                    if (c.TryGotoNext(
                        x => x.MatchLdcR4(0.3f)))
                    {
                        c.Next.Operand = 0f;
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                    #endregion
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
                #endregion
                #endregion

                #region Remove 2nd buff percent bonus
                #region Hook 5.3
                // Continues from where the previous search left the cursor, at the first zeroed
                // constant, so it finds the next Warbanner load rather than the same one. If the
                // first anchor was missing, this search starts at the method top and may match the
                // first load instead.
                if (c.TryGotoNext(moveType,
                    x => x.MatchLdsfld(typeof(RoR2Content.Buffs), "Warbanner")))
                {
                    #region Hook 5.4
                    if (c.TryGotoNext(
                        x => x.MatchLdcR4(0.3f)))
                    {
                        c.Next.Operand = 0f;
                    }
                    else
                    {
                        Log.Error(il.Method.Name + " Hook 2.2 failed!");
                    }
                    #endregion
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2.1 failed!");
                }
                #endregion
                #endregion
            }
            #endregion
            #endregion
        }
    }
}
