/*
 * Reworks several items and the beetle spawn through IL edits that zero stock constants or
 * item-count locals, and through On hooks that run in place of or around stock methods. Beetles
 * spawned through the patched request get a random elite equipment plus HP and damage boosts.
 * Antler shards get configurable buff timing and spawn intervals. Warbanners are planted on elite
 * kills and when the teleporter starts charging; every planted ward goes into the shared
 * warbannerInstances list, which caps the count and is emptied at each stage start. The daisy heal
 * moves from a healing ward to a DaisyFieldToken on the holdout zone, whose healReady flag
 * OnHoldoutInRadius consumes. Tome drops can also roll on interactions, and losing Cloak while
 * holding the Phasing item grants a timed damage buff.
 */
using BepInEx.Configuration;
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using EntityStates.HermitCrabMonster;
using RoR2;
using RoR2.ConVar;
using RoR2.Items;
using UnityEngine;
using UnityEngine.Networking;
using R2API;
using HG;
using static UnityEngine.ParticleSystem.PlaybackState;
using HG.BlendableTypes;
using RoR2.Networking;
using static GalvoVel.GalvoVel;
using static R2API.RecalculateStatsAPI;
using MonoMod.Cil;
using Mono.Cecil;
using Mono.Cecil.Cil;
using static R2API.DamageAPI;

namespace GalvoVel.Changes
{
    public partial class Main
    {
        #region Beetle
        /// <summary>
        /// Finds the first ldsfld, newobj, stloc sequence and records the local it stores into,
        /// then finds the next store to onSpawnedServer. The delegate takes a DirectorSpawnRequest,
        /// so that local must hold the request. If either search fails, the matching error is
        /// logged and nothing is emitted.
        /// </summary>
        public void IL_BeetleUpdate(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            int loc = -1;

            if (c.TryGotoNext(MoveType.After,
            x => x.MatchLdsfld(out FieldReference _),
            x => x.MatchNewobj(out MethodReference _),
            x => x.MatchStloc(out loc)))
            {
                if (c.TryGotoNext(MoveType.After,
                x => x.MatchStfld(typeof(DirectorSpawnRequest), "onSpawnedServer")))
                {
                    // Emitting after the stock store matters: that stfld assigns the field
                    // outright, so a handler added before it would be replaced, while +=
                    // afterwards combines with the stock handler.
                    c.Emit(OpCodes.Ldloc, loc);
                    c.EmitDelegate<Action<DirectorSpawnRequest>>((request) => {
                        request.onSpawnedServer += OnBeetleSpawn;
                    });
                }
                else Log.Error(il.Method.Name + " Hook 1.2 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 1.1 failed!");
        }
        /// <summary>
        /// Acts only on a successful spawn whose instance has a CharacterMaster with an inventory;
        /// otherwise it does nothing.
        /// </summary>
        public void OnBeetleSpawn(SpawnCard.SpawnResult result)
        {
            if (result.success)
            {
                CharacterMaster m = result.spawnedInstance.GetComponent<CharacterMaster>();
                if (m)
                {
                    Inventory i = m.inventory;
                    if (i)
                    {
                        List<EquipmentIndex> l = new List<EquipmentIndex>
                        {
                            RoR2Content.Elites.Ice.eliteEquipmentDef.equipmentIndex,
                            RoR2Content.Elites.Fire.eliteEquipmentDef.equipmentIndex,
                            RoR2Content.Elites.Lightning.eliteEquipmentDef.equipmentIndex
                        };
                        // The int overload excludes the upper bound, so pick is 0, 1 or 2, one per
                        // elite equipment in the list.
                        int pick = UnityEngine.Random.RandomRangeInt(0, l.Count);
                        i.SetEquipmentIndex(l[pick], true);

                        // A value of zero or below grants no boost items; with 2, the master gets
                        // 2 BoostHp and 2 BoostDamage.
                        if (glandBonus.Value > 0)
                        {
                            i.GiveItemPermanent(RoR2Content.Items.BoostHp, glandBonus.Value);
                            i.GiveItemPermanent(RoR2Content.Items.BoostDamage, glandBonus.Value);
                        }
                    }
                }
            }
        }
        #endregion
        #region Harpoon
        /// <summary>
        /// Goes forward to the KillMoveSpeed buff load, then back to the nearest earlier 0.25f
        /// constant. After TryGotoPrev the cursor sits before the match, so c.Next is that
        /// constant, and setting it to 0 removes the term it contributed.
        /// </summary>
        public void IL_HarpoonRecalcStats(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            int loc = -1;
            if (c.TryGotoNext(MoveType.After, x => x.MatchLdsfld(typeof(RoR2.DLC1Content.Buffs), "KillMoveSpeed")))
            {
                if (c.TryGotoPrev(x => x.MatchLdcR4(0.25f)))
                {
                    c.Next.Operand = 0f;
                }
                else Log.Error(il.Method.Name + " Hook 1.2 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 1.1 failed!");
        }
        /// <summary>
        /// Takes the first local stored after the MoveSpeedOnKill item load and overwrites it with
        /// 0 right away. Code after that point reads a count of zero.
        /// </summary>
        public void IL_HarpoonDeath(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            int loc = -1;

            if (c.TryGotoNext(MoveType.After, x => x.MatchLdsfld(typeof(RoR2.DLC1Content.Items), "MoveSpeedOnKill")))
            {
                if (c.TryGotoNext(MoveType.After, x => x.MatchStloc(out loc)))
                {
                    c.Emit(OpCodes.Ldc_I4_0);
                    c.Emit(OpCodes.Stloc, loc);
                }
                else Log.Error(il.Method.Name + " Hook 1.2 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 1.1 failed!");
        }

        #endregion
        #region Antlers
        /// <summary>
        /// Same pattern as the Harpoon stat edit: the nearest 0.12f before the ElusiveAntlersBuff
        /// load becomes 0.
        /// </summary>
        public void IL_AntlersRecalcStats(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            int loc = -1;

            if (c.TryGotoNext(MoveType.After, x => x.MatchLdsfld(typeof(DLC2Content.Buffs), "ElusiveAntlersBuff")))
            {
                if (c.TryGotoPrev(x => x.MatchLdcR4(0.12f)))
                {
                    c.Next.Operand = 0f;
                }
                else Log.Error(il.Method.Name + " Hook 1.2 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 1.1 failed!");
        }

        /// <summary>
        /// Replaces the stock trigger and never calls orig. Only a living body on the pickup's team
        /// takes the shard.
        /// </summary>
        private void OnAntlersPickup(Action<ElusiveAntlersPickup, Collider> orig, ElusiveAntlersPickup self, Collider other)
        {
            if (TeamComponent.GetObjectTeam(other.gameObject) == self.teamFilter.teamIndex)
            {
                CharacterBody component = other.GetComponent<CharacterBody>();
                if (component)
                {
                    HealthComponent healthComponent = component.healthComponent;
                    if (healthComponent && healthComponent.alive)
                    {
                        // The sound plays only on the client that has authority over the body; the
                        // rest runs only on the server for bodies with an inventory.
                        if (component.localPlayerAuthority)
                        {
                            AkSoundEngine.PostEvent(self.shardPickupEvent.Id, self.gameObject);
                        }
                        if (NetworkServer.active && component.inventory)
                        {
                            component.AddTimedBuff(RoR2.DLC2Content.Buffs.ElusiveAntlersBuff, self.shardPickupBuffTimeSeconds);
                            BuffIndex buffIndex = RoR2.DLC2Content.Buffs.ElusiveAntlersBuff.buffIndex;
                            float max = 0;
                            // Rewrites every ElusiveAntlersBuff entry. max counts the entries met
                            // so far, so each later entry gets one more decay step. For example,
                            // if num2 is 4 after the division and the decay rate is 0.5, the first
                            // entry gets 4.5, the second 5.0 and the third 5.5.
                            for (int i = 0; i < component.timedBuffs.Count; i++)
                            {
                                CharacterBody.TimedBuff t = component.timedBuffs[i];
                                if (t.buffIndex == buffIndex)
                                {
                                    max++;
                                    // This is recomputed on every matching entry, but it depends
                                    // only on the item count and the current buff count, so each
                                    // entry gets the same value.
                                    float num2 = GetStackedStats(antlersDuration.Value, antlersDurationStack.Value, component.inventory.GetItemCountEffective(RoR2.DLC2Content.Items.SpeedBoostPickup));

                                    float convert = ConvertReductionIntoStackingDivision( antlersDurationReduction.Value , component.GetBuffCount(RoR2.DLC2Content.Buffs.ElusiveAntlersBuff));

                                    num2 /= convert;
                                    float num = num2 + max * antlersDecayRate.Value;
                                    
                                    t.timer = num;
                                    t.totalDuration = num;
                                }
                            }
                            EffectData effectData = new EffectData();
                            effectData.SetNetworkedObjectReference(component.gameObject);
                            effectData.origin = self.transform.position;
                            EffectManager.SpawnEffect(self.pickupEffect, effectData, transmit: true);
                            component.OnPickup(CharacterBody.PickupClass.Item);
                            // The destroy condition is set before the object is destroyed, and the
                            // pickup event fires after, with PickupIndex.none as the picked item.
                            self.destroyCondition = ElusiveAntlersPickup.ElusiveAntlersDestroyCondition.Destroyed;
                            UnityEngine.Object.Destroy(self.baseObject.gameObject);
                            GlobalEventManager.OnCharacterPickupItem(component, PickupIndex.none, CharacterBody.PickupClass.Item);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Runs in place of the stock FixedUpdate, since orig is never called. On clients nothing
        /// happens.
        /// </summary>
        private void OnAntlersUpdate(Action<ElusiveAntlersBehavior> orig, ElusiveAntlersBehavior self)
        {
            if (NetworkServer.active && self.body)
            {
                // While the body's pickup spawns are maxed, the timer does not count down, so the
                // next shard waits until the cap clears.
                if (self.body.isSpawnPickupsMaxed)
                {
                    return;
                }
                self.spawnTimer -= Time.fixedDeltaTime;
                if (self.spawnTimer <= 0f)
                {
                    self.SpawnShard();
                    // A body without an inventory counts as holding zero items when the next
                    // interval is worked out.
                    int num = self.body.inventory ? self.body.inventory.GetItemCountEffective(RoR2.DLC2Content.Items.SpeedBoostPickup) : 0;

                    float convert = ConvertReductionIntoStackingDivision(antlersIntervalStack.Value, num);
                    // The reset uses the current item count, so picking up more items changes only
                    // intervals that start after this spawn.
                    self.spawnTimer = antlersInterval.Value / convert;
                }
            }
        }
        #endregion
        #region Warbanner
        /// <summary>
        /// Plants a ward for the attacker when an elite dies. The team count includes dead but
        /// connected player-controlled characters. The attacker must also hold at least one
        /// WardOnLevel.
        /// </summary>
        private void OnDeathProcWarbanner(DamageReport report)
        {
            if (report.victimBody != null && report.victimBody.isElite)
            {
                CharacterBody component = report.attackerBody;
                if ((bool)component)
                {
                    CharacterMaster component2 = component.master;
                    if ((bool)component2)
                    {
                        int teamItemCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(RoR2Content.Items.WardOnLevel.itemIndex)
                        {
                            requiresAlive = false,
                            requiresConnected = true,
                            onlyPlayerControlledCharacters = true,
                            requiredTeam = TeamIndex.Player
                        });
                        if (teamItemCount > 0 && component2.inventory.GetItemCountEffective(RoR2Content.Items.WardOnLevel) > 0)
                        {
                            GameObject warbannerInstance;
                            warbannerInstance = UnityEngine.Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/WarbannerWard"), component.transform.position, Quaternion.identity);
                            // The ward always buffs the player team, whatever team the attacker is
                            // on.
                            warbannerInstance.GetComponent<TeamFilter>().teamIndex = TeamIndex.Player;


                            warbannerInstance.GetComponent<BuffWard>().Networkradius = warbannerRadius.Value;

                            // The cap comes from the team-wide total, not from the attacker's own
                            // stack.
                            int max = GetStackedStatsInt(warbannerMax.Value, warbannerMaxStack.Value, teamItemCount);

                            // Each pass counts the live tokens and picks the one with the largest
                            // stopwatch. Entries whose object is gone are not counted, but they
                            // stay in the list. While the count is at or above max, the picked
                            // token is removed and destroyed. For example, with max 3 and three
                            // live wards, one is destroyed, the count drops to 2, and the new ward
                            // brings it back to 3.
                            bool end = false;
                            while (end == false)
                            {
                                int count = 0;
                                WarbannerToken longestToken = new WarbannerToken();
                                float time = 0f;
                                foreach (WarbannerToken t in warbannerInstances)
                                {
                                    if (t != null && t.gameObject != null)
                                    {
                                        count++;
                                        if (time < t.stopwatch)
                                        {
                                            time = t.stopwatch;
                                            longestToken = t;
                                        }
                                    }
                                }
                                if (count >= max && longestToken != null)
                                {
                                    warbannerInstances.Remove(longestToken);
                                    NetworkServer.Destroy(longestToken.gameObject);
                                }
                                else end = true;
                            }

                            // The token is attached and tracked before the network spawn, so a
                            // later call counts this ward toward the cap.
                            WarbannerToken token = warbannerInstance.AddComponent<WarbannerToken>();

                            warbannerInstances.Add(token);

                            NetworkServer.Spawn(warbannerInstance);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// After the stock OnEnter, every player team member with a body and a master who holds
        /// WardOnLevel gets a ward at its own position. The same cap loop applies to each new ward,
        /// so with many holders the earlier wards can be pruned in the same call.
        /// </summary>
        private void OnWarbannerCharging(On.RoR2.TeleporterInteraction.ChargingState.orig_OnEnter orig, TeleporterInteraction.ChargingState self)
        {
            orig(self);
            ReadOnlyCollection<TeamComponent> teamMembers = TeamComponent.GetTeamMembers(TeamIndex.Player);
            for (int i = 0; i < teamMembers.Count; i++)
            {
                TeamComponent teamComponent = teamMembers[i];
                CharacterBody component = teamComponent.body;
                if ((bool)component)
                {
                    CharacterMaster component2 = teamComponent.body.master;
                    if ((bool)component2)
                    {
                        // This total is the same for every member, yet it is recomputed on each
                        // pass of the loop.
                        int teamItemCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(RoR2Content.Items.WardOnLevel.itemIndex)
                        {
                            requiresAlive = false,
                            requiresConnected = true,
                            onlyPlayerControlledCharacters = true,
                            requiredTeam = TeamIndex.Player
                        });
                        if (teamItemCount > 0 && component2.inventory.GetItemCountEffective(RoR2Content.Items.WardOnLevel) > 0)
                        {
                            GameObject warbannerInstance;
                            warbannerInstance = UnityEngine.Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/WarbannerWard"), component.transform.position, Quaternion.identity);
                            warbannerInstance.GetComponent<TeamFilter>().teamIndex = TeamIndex.Player;


                            warbannerInstance.GetComponent<BuffWard>().Networkradius = warbannerRadius.Value;

                            int max = GetStackedStatsInt(warbannerMax.Value , warbannerMaxStack.Value , teamItemCount);

                            bool end = false;
                            while (end == false)
                            {
                                int count = 0;
                                WarbannerToken longestToken = new WarbannerToken();
                                float time = 0f;
                                foreach (WarbannerToken t in warbannerInstances)
                                {
                                    if (t != null && t.gameObject != null)
                                    {
                                        count++;
                                        if (time < t.stopwatch)
                                        {
                                            time = t.stopwatch;
                                            longestToken = t;
                                        }
                                    }
                                }
                                if (count >= max && longestToken != null)
                                {
                                    warbannerInstances.Remove(longestToken);
                                    NetworkServer.Destroy(longestToken.gameObject);
                                }
                                else end = true;
                            }

                            WarbannerToken token = warbannerInstance.AddComponent<WarbannerToken>();

                            warbannerInstances.Add(token);

                            NetworkServer.Spawn(warbannerInstance);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Drops only the references from the previous stage; this method destroys no ward objects.
        /// </summary>
        private void OnWarbannerStageStart(Stage stage)
        {
            if (warbannerInstances != null)
                warbannerInstances.Clear();
        }
        /// <summary>
        /// After the stock Init runs, removes WardOnLevelManager.OnCharacterLevelUp from the
        /// level-up event, so that handler no longer runs when a character levels up.
        /// </summary>
        private void OnWardInit(On.RoR2.Items.WardOnLevelManager.orig_Init orig)
        {
            orig();
            GlobalEventManager.onCharacterLevelUp -= WardOnLevelManager.OnCharacterLevelUp;
        }
        /// <summary>
        /// Overwrites the first local stored after the WardOnLevel load with 0, so the stock code
        /// that follows sees no item.
        /// </summary>
        public void IL_WarbannerCharging(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            int loc = -1;
            if (c.TryGotoNext(MoveType.After, x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), "WardOnLevel")))
            {
                if (c.TryGotoNext(MoveType.After, x => x.MatchStloc(out loc)))
                {
                    c.Emit(OpCodes.Ldc_I4_0);
                    c.Emit(OpCodes.Stloc, loc);
                }
                else Log.Error(il.Method.Name + " Hook 1.2 failed!");

            }
            else Log.Error(il.Method.Name + " Hook 1.1 failed!");
        }

        /// <summary>
        /// Two passes, each going forward to the next Warbanner buff load and then to the next
        /// 0.3f, which becomes 0. The second search starts where the first one stopped, so it
        /// targets the second occurrence. A failed TryGotoNext leaves the cursor where it was.
        /// </summary>
        public void IL_Warbanner(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            if (c.TryGotoNext(MoveType.After, x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Buffs), "Warbanner")))
            {
                if (c.TryGotoNext(x => x.MatchLdcR4(0.3f)))
                {
                    c.Next.Operand = 0f;
                }
                else Log.Error(il.Method.Name + " Hook 1.2 failed!");

            }
            else Log.Error(il.Method.Name + " Hook 1.1 failed!");

            if (c.TryGotoNext(MoveType.After, x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Buffs), "Warbanner")))
            {
                if (c.TryGotoNext(x => x.MatchLdcR4(0.3f)))
                {
                    c.Next.Operand = 0f;
                }
                else Log.Error(il.Method.Name + " Hook 2.2 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 2.1 failed!");
        }
        #endregion
        #region Daisies
        /// <summary>
        /// Always returns the stock result; the heal is a side effect of the first in-radius check
        /// after healReady is set. Clearing the flag first means only one heal burst happens per
        /// flag set.
        /// </summary>
        private bool OnHoldoutInRadius(On.RoR2.HoldoutZoneController.orig_IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody orig, HoldoutZoneController holdoutZoneController, Vector3 origin, float chargingRadiusSqr, CharacterBody characterBody)
        {
            bool ret = orig(holdoutZoneController, origin, chargingRadiusSqr, characterBody);
            DaisyFieldToken token = holdoutZoneController.gameObject.GetComponent<DaisyFieldToken>();
            if (ret && token != null && token.healReady && characterBody.teamComponent)
            {
                token.healReady = false;

                // Sums TPHealingNova over every master on the checked body's team, not just the
                // players inside the zone.
                int count = 0;
                ReadOnlyCollection<CharacterMaster> master = CharacterMaster.readOnlyInstancesList;
                for (int i = 0; i < master.Count; i++)
                {
                    CharacterMaster m = master[i];
                    if (m.teamIndex == characterBody.teamComponent.teamIndex)
                    {
                        count += m.inventory.GetItemCountEffective(RoR2Content.Items.TPHealingNova);
                    }
                }
                if (count > 0)
                {

                    // The same count scales the fraction for every ally healed in this burst.
                    float healFraction = GetStackedStats(daisyHeal.Value, daisyHealStack.Value, count);


                    ReadOnlyCollection<TeamComponent> allies = TeamComponent.GetTeamMembers(characterBody.teamComponent.teamIndex);
                    for (int j = 0; j < allies.Count; j++)
                    {
                        CharacterBody ally = allies[j].body;
                        // Reuses the stock radius test with the same origin and radius, so only
                        // allies inside the zone are healed.
                        if (!ally || !orig(holdoutZoneController, origin, chargingRadiusSqr, ally)) continue;
                        if (ally.healthComponent)
                        {
                            // Heals a fraction of missing health. For example, with a fraction of
                            // 0.2 and 300 of 500 health, the ally gets 40; at full health the
                            // result is 0, which is raised to 1 below.
                            float missingHealth = ally.healthComponent.fullHealth - ally.healthComponent.health;
                            float healAmount = missingHealth * healFraction;


                            if (healAmount < 1f)
                            {
                                healAmount = 1f;
                            }
                            // The third argument passes true for the heal's nonRegen parameter.
                            ally.healthComponent.Heal(healAmount, default(ProcChainMask), true);
                        }
                    }
                }
            }
            return ret;
        }
        /// <summary>
        /// Matches the stock store of the zone's currentRadius into the pulse radius, then
        /// overwrites it with baseRadius. The next 0.5f after that point becomes 1f; the two edits
        /// log separate errors.
        /// </summary>
        public void IL_DaisyNovaEnter(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            int loc = -1;
            if (c.TryGotoNext(MoveType.After,
            x => x.MatchLdarg(0),
            x => x.MatchLdloc(out loc),
            x => x.MatchCallvirt<RoR2.HoldoutZoneController>("get_currentRadius"),
            x => x.MatchStfld<EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse>("radius")))
            {
                c.Emit(OpCodes.Ldarg_0);
                c.Emit(OpCodes.Ldloc, loc);
                c.EmitDelegate<Action<EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse, RoR2.HoldoutZoneController>>((self, component) =>
                {
                    self.radius = component.baseRadius;
                });
            }
            else Log.Error(il.Method.Name + " Hook 1 failed!");

            if (c.TryGotoNext(x => x.MatchLdcR4(0.5f)))
            {
                c.Next.Operand = 1f;
            }
            else Log.Error(il.Method.Name + " Hook 2 failed!");
        }
        /// <summary>
        /// Runs after the stock pulse. AddComponent always attaches a new token, so each pulse adds
        /// another DaisyFieldToken to the zone object.
        /// </summary>
        private void OnDaisyPulse(On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_Pulse orig, EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self)
        {
            orig(self);
            DaisyFieldToken token = self.holdoutZone.gameObject.AddComponent<DaisyFieldToken>();

        }
        /// <summary>
        /// On the server, if the zone has no DaisyFieldToken yet, pulses once on entry; later
        /// entries to a zone that already has a token skip this.
        /// </summary>
        private void OnDaisyEnter(On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_OnEnter orig, EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self)
        {
            orig(self);
            if (NetworkServer.active)
            {
                if (self.holdoutZone && self.holdoutZone.gameObject.GetComponent<DaisyFieldToken>() == null)
                    self.Pulse();
            }
        }
        /// <summary>
        /// Never calls orig, so the stock FixedUpdate logic is skipped. The only action is
        /// destroying the controller's object on the server once the zone is gone or fully charged.
        /// </summary>
        private void OnDaisyUpdate(On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_FixedUpdate orig, EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self)
        {
            if (NetworkServer.active && self.GetDeltaTime() > 0f)
            {
                if (!self.holdoutZone || self.holdoutZone.charge >= 1f)
                {
                    EntityStates.EntityState.Destroy(self.outer.gameObject);

                    return;
                }
            }
        }
        /// <summary>
        /// Ignores both inputs and always returns 1.
        /// </summary>
        private float OnCalculateDaisyFraction(On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_CalculateNextPulseFraction orig, int pulseCount, float previousPulseFraction)
        {
            return 1f;
        }
        /// <summary>
        /// For a ward with a DaisyFieldToken on itself or a child, sets the radius to the zone's
        /// current radius each update, or to 0 when the token has no zone controller, before the
        /// stock update runs.
        /// </summary>
        private void OnDaisyWardUpdate(On.RoR2.HealingWard.orig_Update orig, HealingWard self)
        {
            DaisyFieldToken token = self.GetComponentInChildren<DaisyFieldToken>();
            if (token != null)
            {
                if (token.zoneController != null)
                {
                    self.Networkradius = token.zoneController.currentRadius;
                }
                else
                {
                    self.Networkradius = 0f;
                }
            }
            orig(self);
        }
        /// <summary>
        /// Wards that carry a DaisyFieldToken skip the stock heal entirely; every other ward logs a
        /// message and heals as usual.
        /// </summary>
        private void OnDaisyWardHeal(On.RoR2.HealingWard.orig_HealOccupants orig, HealingWard self)
        {
            DaisyFieldToken token = self.GetComponentInChildren<DaisyFieldToken>();
            if (token != null)
            {
            }
            else { Log.Message("Bye!"); orig(self); }
        }
        #endregion
        #region Tome
        /// <summary>
        /// Replaces the first 4f after the BonusGoldPackOnKill load with tomeChance.Value. That
        /// value is read once, when the patch is applied, so later config changes do not reach the
        /// patched method.
        /// </summary>
        public void IL_TomeDeath(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            if (c.TryGotoNext(MoveType.After, x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), "BonusGoldPackOnKill")))
            {
                if (c.TryGotoNext(x => x.MatchLdcR4(4f)))
                {
                    c.Next.Operand = tomeChance.Value;
                }
                else Log.Error(il.Method.Name + " Hook 2 failed!");

            }
            else Log.Error(il.Method.Name + " Hook 1 failed!");
        }
        /// <summary>
        /// Rolls tomeChance times the interactor's stack as a percent, with the master's luck
        /// applied. For example, a chance of 2 and 3 tomes gives a 6 percent roll. On success, a
        /// money pack spawns 1.5 units above the interacted object for the interactor's team.
        /// </summary>
        private void OnTomeInteraction(Interactor interactor, IInteractable interactable, GameObject interactableObject)
        {
            CharacterBody interactorCharacterBody = interactor.gameObject.GetComponent<CharacterBody>();
            if (interactorCharacterBody != null && interactorCharacterBody.inventory != null && interactableObject.transform != null)
            {
                Vector3 position = interactableObject.transform.position;

                position.y += 1.5f;

                int count = interactorCharacterBody.inventory.GetItemCountEffective(RoR2Content.Items.BonusGoldPackOnKill);
                if ((count > 0) && (Util.CheckRoll(tomeChance.Value * count, interactorCharacterBody.master)))
                {
                    GameObject gameObject = UnityEngine.Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/BonusMoneyPack"), position, UnityEngine.Random.rotation);

                    TeamFilter component = gameObject.GetComponent<TeamFilter>();
                    if (component)
                    {
                        component.teamIndex = interactorCharacterBody.teamComponent.teamIndex;
                    }
                    NetworkServer.Spawn(gameObject);
                }
            }
        }
        /// <summary>
        /// Grants StealthDamageBuff for stealthWindow seconds when the final Cloak stack is lost
        /// and the body holds Phasing. The buff is added before orig runs.
        /// </summary>
        private void OnStealthLost(On.RoR2.CharacterBody.orig_OnBuffFinalStackLost orig, CharacterBody self, BuffDef buffDef)
        {
            if (buffDef == RoR2.RoR2Content.Buffs.Cloak)
            {
                if (self.inventory != null && self.inventory.GetItemCountEffective(RoR2.RoR2Content.Items.Phasing) > 0)
                {
                    self.AddTimedBuff(StealthDamageBuff, stealthWindow.Value);
                }
            }
            orig(self, buffDef);
        }
        #endregion
    }
}
