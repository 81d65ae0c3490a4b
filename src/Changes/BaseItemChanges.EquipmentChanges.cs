/*
 * Rewrites several equipment effects through On-hooks that replace or wrap the game's own methods,
 * a detour on cost adjustment, and IL edits that splice delegates into compiled game methods. Most
 * hooks run their own logic and call orig only where the stock behaviour is still wanted. The
 * hooks share state through custom buffs. LifeSeedReviveBuff is granted when the seed fires and
 * consumed on revive. HiddenDeusLuck is added on a parry proc and stripped around crit rolls.
 * CardBuff zeroes shop costs and is spent on purchase, and WingsCharge stacks drain on extra
 * jumps.
 */
using System;
using RoR2;
using RoR2.Audio;
using UnityEngine;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using GalvoVel.Modules;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace GalvoVel.Changes {
    // Misc changes
    public partial class BaseItemChanges{
        // Equipment-exclusive changes
        public partial class EquipmentChanges {
		    /// <summary>
		    /// Replaces the fireball vehicle's detonation outright, since orig is never called; the
		    /// object is destroyed on every path, and the explosion happens only while age is still
		    /// below duration.
		    /// </summary>
		    public void OnEggDetonate(On.RoR2.FireballVehicle.orig_DetonateServer orig, FireballVehicle self) {
                if (self.duration > self.age) {
                    // Guards against a second detonation, which would otherwise enlarge the radius
                    // again and fire a second blast.
                    if (self.hasDetonatedServer) {
                        return;
                    }
                    self.hasDetonatedServer = true;
                    CharacterBody body = self.vehicleSeat.currentPassengerBody;
                    // With no passenger there is no attacker, so only the sound plays before
                    // destruction.
                    if ((bool)body) {
                        //Edits: Explosion scaling Eggs via Configs


                        self.blastRadius *= 1f + 0.1f * (self.age);
                        // Radius grows 10% per second ridden, for example age 5 gives 1.5 times
                        // the radius; the effect and the blast both read the scaled value.
                        EffectData effectData = new EffectData {
                            origin = self.transform.position,
                            scale = self.blastRadius
                        };
						EffectManager.SpawnEffect(self.explosionEffectPrefab, effectData, transmit: true);
                        // The damage coefficient is eggDamage plus eggDamageScale per second of
                        // age, times the rider's damage; with example values of 5 and 1 at age 3,
                        // the blast deals 8 times body damage.
                        BlastAttack blastAttack = new BlastAttack {
                            attacker = body.gameObject,
                            baseDamage = (Configs.EquipmentConfigs.eggDamage.Value + Configs.EquipmentConfigs.eggDamageScale.Value * self.age) * body.damage,
                            baseForce = self.blastForce,
                            bonusForce = self.blastBonusForce,
                            attackerFiltering = AttackerFiltering.NeverHitSelf,
                            crit = body.RollCrit(),
                            damageColorIndex = DamageColorIndex.Item,
                            damageType = new DamageTypeCombo(DamageType.IgniteOnHit, DamageTypeExtended.Generic, DamageSource.NoneSpecified),
                            falloffModel = self.blastFalloffModel,
                            inflictor = self.gameObject,
                            position = self.transform.position,  
                            procChainMask = default(ProcChainMask),
                            procCoefficient = self.blastProcCoefficient,
                            radius = self.blastRadius,
                            teamIndex = body.teamComponent.teamIndex
						};
                        blastAttack.Fire();
                    }
                    PointSoundManager.EmitSoundLocal(self.explosionSoundString, self.gameObject.transform.position);
                }
                GameObject.Destroy(self.gameObject);
            } 

            /// <summary>
            /// Builds a zipline from just in front of the user toward the aimed surface, and
            /// returns false when no world surface is hit within 1000 units, when the user has no
            /// Rigidbody, or when an obstacle lies closer than 4 units.
            /// </summary>
            public bool OnVaseFire(On.RoR2.EquipmentSlot.orig_FireGateway orig, EquipmentSlot self) {
                Vector3 feetPos = self.characterBody.footPosition;
                Ray aimRay = self.GetAimRay();
                float backoff = 2f;
                float minZiplineDistance = backoff * 2f;
                float maxRaycastDistance = 1000f;
                Rigidbody userRigidbody = self.GetComponent<Rigidbody>();
                if (!userRigidbody)
                {
                    return false;
                }
                RaycastHit raycastHit;
                Vector3 ownerPos = self.transform.position;
                if (Physics.Raycast(aimRay, out raycastHit, maxRaycastDistance, LayerIndex.world.mask, QueryTriggerInteraction.Ignore))
                {
                    // The far endpoint is pulled 2 units off the hit surface along its normal, so
                    // the line does not end inside geometry.
                    Vector3 endpointB = raycastHit.point + raycastHit.normal * backoff;
                    Vector3 deltaEndpointB = endpointB - ownerPos;
                    Vector3 endpointBdir = deltaEndpointB.normalized;
                    Vector3 endpointA = endpointB;
                    // Rigidbody.SweepTest sweeps every collider attached to the body, so this
                    // child sphere is disabled for the sweep and re-enabled on each path
                    // afterwards.
                    AttackSpeedPerNearbyCollider nearbyCollider = self.GetComponentInChildren<AttackSpeedPerNearbyCollider>();
                    if ((bool)nearbyCollider)
                    {
                        nearbyCollider.sphereCollider.enabled = false;
                    }
                    RaycastHit sweepHit;
                    if (userRigidbody.SweepTest(endpointBdir, out sweepHit, deltaEndpointB.magnitude))
                    {
                        // Obstructions nearer than twice the backoff, which is 4 units, leave no
                        // room for a usable line, so the equipment fails.
                        if (sweepHit.distance < minZiplineDistance)
                        {
                            if ((bool)nearbyCollider)
                            {
                                nearbyCollider.sphereCollider.enabled = true;
                            }
                            return false;
                        }
                        // When the path is blocked farther out, the line is shortened to end where
                        // the sweep stopped.
                        endpointA = ownerPos + endpointBdir * sweepHit.distance;
                    }
                    if ((bool)nearbyCollider)
                    {
                        nearbyCollider.sphereCollider.enabled = true;
                    }
                    // Detaches this user from any zipline it already owns, so only the new one
                    // keeps the user as owner.
                    foreach (BaseItemChanges.EquipmentChanges.NewVaseBehaviour existingVase in BaseItemChanges.EquipmentChanges.NewVaseBehaviour.instances)
                    {
                        if (!(existingVase == null))
                        {
                            if ((bool)existingVase.ownerBody && existingVase.ownerBody == self.characterBody)
                            {
                                existingVase.ownerBody = null;
                            }
                        }
                        else
                        {
                            BaseItemChanges.EquipmentChanges.NewVaseBehaviour.instances.Remove(existingVase);
                        }
                    }
                    GameObject ziplineObject = GameObject.Instantiate<GameObject>(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/Zipline"));
                    ZiplineController ziplineController = ziplineObject.GetComponent<ZiplineController>();
                    // The end near the user is set 2 units out along the aim direction, and the
                    // other end is the surface point or the blocked point found above.
                    ziplineController.SetPointAPosition(ownerPos + endpointBdir * backoff);
                    ziplineController.SetPointBPosition(endpointA);
                    BaseItemChanges.EquipmentChanges.NewVaseBehaviour newVase = ziplineObject.GetComponent<BaseItemChanges.EquipmentChanges.NewVaseBehaviour>();
                    newVase.ownerBody = self.characterBody;
                    // The owner is assigned before NetworkServer.Spawn, so it is set on the
                    // server-side object when the spawn goes out.
                    NetworkServer.Spawn(ziplineObject);
                    return true;
                }
                return false;
            }

            // Life Seed
            public void TryRegenerateLifeSeed(On.RoR2.CharacterMaster.orig_OnServerStageBegin orig, CharacterMaster self, Stage stage)
            {
                // Runs the stock stage-start handling first. It then turns a consumed Life Seed
                // back into a fresh one unless the scene's definition forbids stage-start
                // regeneration; with no scene info, regeneration is allowed.
                orig(self, stage);
                bool canRegenerate = true;
                if (SceneInfo.instance && SceneInfo.instance.sceneDef)
                {
                    canRegenerate = !SceneInfo.instance.sceneDef.prohibitOnStageStartItemRegeneration;
                }
                if (canRegenerate && self.inventory && self.inventory.HasEquipment(DLC2Content.Equipment.HealAndReviveConsumed.equipmentIndex))
                {
                    CharacterMasterNotificationQueue.SendTransformNotification(self, DLC2Content.Equipment.HealAndReviveConsumed.equipmentIndex, DLC2Content.Equipment.HealAndRevive.equipmentIndex, CharacterMasterNotificationQueue.TransformationType.DebugNotificationQueue);
                    // The whitelist holds only the consumed seed and empty slots are rejected, so
                    // the replacement lands in the slot that holds the consumed seed.
                    self.inventory.SetEquipmentIndex(DLC2Content.Equipment.HealAndRevive.equipmentIndex, self.inventory.FindBestEquipmentLocationOrCurrent(new Inventory.EquipmentLocationQueryArgs
                    {
                        equipmentWhitelist = new EquipmentMask
                        {
                            DLC2Content.Equipment.HealAndReviveConsumed.equipmentIndex
                        },
                        allowOccupied = true,
                        allowEmpty = false,
                        searchAllSlots = true
                    }));
                }
            }

            public void IL_LifeSproutSpawn(ILContext il)
            {
                // Retunes the sprout's orb timing by rewriting the first 0.5f float constant in
                // the method.
                ILCursor c = new ILCursor(il);

                // Change heal orb spawn rate
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdcR4(0.5f))) {
                    // MoveType.After leaves the cursor past the matched ldc.r4, so stepping back
                    // one makes Next that instruction and lets its operand be swapped in place.
                    c.Index -= 1;
                    // The constant becomes 1 divided by lifeOrbRate; a rate of 2 keeps 0.5, and a
                    // rate of 4 gives 0.25.
                    c.Next.Operand = 1f / Configs.EquipmentConfigs.lifeOrbRate.Value;
                } else {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            public void OnLifeSproutStart(On.RoR2.SproutOfLifeHealOrbSpawn.orig_Start orig, SproutOfLifeHealOrbSpawn self) {
                // Sets the orb budget before orig runs, at five orbs per unit of lifeOrbRate; a
                // rate of 2 gives 10 orbs.
                self.seedOfLifeOrbsLeft = 5 * Configs.EquipmentConfigs.lifeOrbRate.Value;
                orig(self);
            }

            public void IL_LifeSeedRevive(ILContext il)
            {
                // Changes the revive check so that having LifeSeedReviveBuff, not the equipment,
                // decides the revive, and skips the code that swaps the equipment.
                ILCursor c = new ILCursor(il);

                int reviveLocal = -1;

                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdsfld(typeof(DLC2Content.Equipment), nameof(DLC2Content.Equipment.HealAndRevive))
                )) {
                    // The first local stored after HealAndRevive is loaded is captured as reviveLocal,
                    // and the injected code overwrites it right after that store.
                    if (c.TryGotoNext(MoveType.After,
                        x => x.MatchStloc(out reviveLocal)
                    )) {
                        // Argument 1 is passed as the CharacterBody the delegate inspects; the
                        // delegate spends one buff stack and reports whether a revive is granted,
                        // and that result replaces the stored value.
                        c.Emit(OpCodes.Ldarg_1);
                        c.EmitDelegate((Func<CharacterBody, bool>)((body) => {
                            if (body.HasBuff(Buffs.LifeSeedReviveBuff)) {
                                body.RemoveOldestTimedBuff(Buffs.LifeSeedReviveBuff);
                                return true;
                            }
                            return false;
                        }));
                        c.Emit(OpCodes.Stloc, reviveLocal);

                        // Also ignore having the right equipment
                        if (c.TryGotoNext(MoveType.After,
                            x => x.MatchLdloc(reviveLocal),
                            x => x.MatchBrfalse(out _)
                        )) {
                            // Finds the SetEquipmentIndex call that follows the check on reviveLocal and
                            // remembers the next instruction as the landing point of the skip.
                            if (c.TryGotoNext(MoveType.After,
                                x => x.MatchCallvirt(typeof(Inventory), nameof(Inventory.SetEquipmentIndex))
                            )) {
                                Instruction skipTarget = c.Next;
                                if (c.TryGotoPrev(MoveType.After,
                                    x => x.MatchLdloc(reviveLocal),
                                    x => x.MatchBrfalse(out _)
                                )) {
                                    // MoveAfterLabels makes branches that reach this spot also run
                                    // the emitted jump, so every path past the check on reviveLocal skips
                                    // straight over the equipment swap.
                                    c.MoveAfterLabels();
                                    c.Emit(OpCodes.Br, skipTarget);
                                } else {
                                    Log.Error(il.Method.Name + " Hook 1.5 failed!");
                                }
                            } else {
                                Log.Error(il.Method.Name + " Hook 1.4 failed!");
                            }
                        } else {
                            Log.Error(il.Method.Name + " Hook 1.3 failed!");
                        }
                    } else {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                } else {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
            }

            public bool OnLifeSeedFire(On.RoR2.EquipmentSlot.orig_FireHealAndRevive orig, EquipmentSlot self)
            {
                // Collects connected players who are dead with no lives left and marks each with
                // HealAndReviveLock, so a later firing skips masters already marked; the rented
                // list goes back to the pool when the using block ends.
                using (HG.CollectionPool<CharacterMaster, List<CharacterMaster>>.RentCollection(out List<CharacterMaster> characterMasterList))
                {
                    foreach (PlayerCharacterMasterController playerCharacterMasterController in PlayerCharacterMasterController.instances)
                    {
                        CharacterMaster master = playerCharacterMasterController.master;
                        if (master != null)
                        {
                            if (playerCharacterMasterController.isConnected && master.IsDeadAndOutOfLivesServer() && !master.gameObject.GetComponent<EquipmentSlot.HealAndReviveLock>())
                            {
                                master.gameObject.AddComponent<EquipmentSlot.HealAndReviveLock>();
                                characterMasterList.Add(master);
                            }
                        }
                    }
                    CharacterBody characterBody = self.characterBody;
                    if (characterBody != null)
                    {
                        bool isLifeSeedActive = false;
                        if(characterBody.equipmentSlot != null)
                        {
                            // Both nullables are non-null here, so the comparison reduces to
                            // whether the active equipment is the Life Seed.
                            EquipmentIndex? activeEquipmentIndex = ((characterBody != null) ? new EquipmentIndex?(characterBody.equipmentSlot.equipmentIndex) : null);
                            EquipmentIndex? lifeSeedIndex = DLC2Content.Equipment.HealAndRevive.equipmentIndex;
                            if (activeEquipmentIndex.GetValueOrDefault() == lifeSeedIndex.GetValueOrDefault() & activeEquipmentIndex != null == (lifeSeedIndex != null))
                            {
                                isLifeSeedActive = true;
                            }
                        }
                        if (characterBody.inventory != null & isLifeSeedActive)
                        {
                            // Every living teammate not in the dead-player list gets the revive
                            // buff for lifeDuration seconds; the buff is later spent by the
                            // injected revive check.
                            foreach (CharacterMaster characterMaster in CharacterMaster.instancesList)
                            {
                                CharacterBody body = characterMaster.GetBody();
                                if (!characterMasterList.Contains(characterMaster) && body != null && characterBody.teamComponent != null && characterMaster.teamIndex == characterBody.teamComponent.teamIndex)
                                {
                                    body.AddTimedBuff(Buffs.LifeSeedReviveBuff, Configs.EquipmentConfigs.lifeDuration.Value);
                                }
                            }
                            EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/SproutOfLifeBurst"), new EffectData
                            {
                                origin = characterBody.coreTransform.position
                            }, true);
                            CharacterMasterNotificationQueue.SendTransformNotification(characterBody.master, DLC2Content.Equipment.HealAndRevive.equipmentIndex, DLC2Content.Equipment.HealAndReviveConsumed.equipmentIndex, CharacterMasterNotificationQueue.TransformationType.Regenerating);
                            
                            // Turns the seed into its consumed form; the stage-start hook restores
                            // it. The method returns true even when no buff was given.
                            self.SetFireEquipmentResult(new EquipmentSlot.FireEquipmentResult
                            {
                                equipmentIndexToTransformInto = new EquipmentIndex?(DLC2Content.Equipment.HealAndReviveConsumed.equipmentIndex)
                            });
                        }
                    }
                }
                return true;
            }


            // Woodsprite
            public void OnWoodspriteHeal(On.RoR2.HealingFollowerController.orig_DoHeal orig, HealingFollowerController self, float healFraction)
            {
                // Heals a share of the target's missing health instead of the healFraction-based
                // amount; with 400 missing and spriteHeal 0.1, the heal is 40.
                if (!NetworkServer.active)
                {
                    Debug.LogWarning("[Server] function 'System.Void RoR2.HealingFollowerController::DoHeal(System.Single)' called on client");
                    return;
                }
                if (!self.cachedTargetHealthComponent)
                {
                    return;
                }
                float healAmount = self.cachedTargetHealthComponent.missingHealth * Configs.EquipmentConfigs.spriteHeal.Value;
                self.cachedTargetHealthComponent.Heal(healAmount, default(ProcChainMask), true);
            }

            public bool OnWoodspriteFire(On.RoR2.EquipmentSlot.orig_FirePassiveHealing orig, EquipmentSlot self)
            {
                // Chooses the aimed ally, or the user when nothing is targeted, and buffs the
                // chosen body with WoodspriteHealBoost for spriteDuration seconds.
                self.UpdateTargets(RoR2Content.Equipment.PassiveHealing.equipmentIndex, true);
                GameObject rootObject = self.currentTarget.rootObject;
                CharacterBody characterBody = ((rootObject != null) ? rootObject.GetComponent<CharacterBody>() : null) ?? self.characterBody;
                if (characterBody)
                {
                    EffectManager.SimpleImpactEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/WoodSpriteHeal"), characterBody.corePosition, Vector3.up, true);
                    characterBody.AddTimedBuff(Buffs.WoodspriteHealBoost, Configs.EquipmentConfigs.spriteDuration.Value);
                    // The user also gets the buff when healing someone else, and never twice when
                    // targeting itself.
                    if (characterBody != self.characterBody)
                    {
                        self.characterBody.AddTimedBuff(Buffs.WoodspriteHealBoost, Configs.EquipmentConfigs.spriteDuration.Value);
                    }
                }
                if (self.passiveHealingFollower)
                {
                    // The follower is moved to the aimed target, which may be null, and the cached
                    // target is then cleared.
                    self.passiveHealingFollower.AssignNewTarget(self.currentTarget.rootObject);
                    self.InvalidateCurrentTarget();
                }
                return true;
            }

            // Deja Vu check
	        public bool OnParryRollCrit2(On.EntityStates.BaseState.orig_RollCrit orig, EntityStates.BaseState self) {
                // Rolls the crit with HiddenDeusLuck removed, then puts it back. The buff is
                // stripped before orig runs and re-added afterward as a single timed buff, using
                // the longest total duration found.
                bool hasBuff = false;
                float duration = 0f;
                CharacterBody body = self.characterBody;
                if ((bool)body && body.HasBuff(Buffs.HiddenDeusLuck)) {
                    hasBuff = true;
                    body.TryGetTimedBuffHighestTotalDuration(Buffs.HiddenDeusLuck.buffIndex, out duration);
                    body.SetBuffCount(Buffs.HiddenDeusLuck.buffIndex, 0);
                }
                bool isCrit = orig(self);
                // The body is checked again because orig may run with the body gone; the buff is
                // restored only if it was removed above.
                if (hasBuff && (bool)body) {
                    body.AddTimedBuff(Buffs.HiddenDeusLuck, duration);
                }
                return isCrit;
            }
		    public bool OnParryRollCrit(On.RoR2.CharacterBody.orig_RollCrit orig, CharacterBody self) {
                // Applies the same strip-and-restore around CharacterBody.RollCrit. This also
                // covers the RollCrit call in the parry proc, which runs while the freshly added
                // HiddenDeusLuck is present.
                bool hasBuff = false;
                float duration = 0f;
                if (self.HasBuff(Buffs.HiddenDeusLuck)) {
                    hasBuff = true;
                    self.TryGetTimedBuffHighestTotalDuration(Buffs.HiddenDeusLuck.buffIndex, out duration);
                    self.SetBuffCount(Buffs.HiddenDeusLuck.buffIndex, 0);
                }
                bool isCrit = orig(self);
                if (hasBuff) {
                    self.AddTimedBuff(Buffs.HiddenDeusLuck, duration);
                }
                return isCrit;
            }
            public void IL_ProcParry(ILContext il) {
                // Replaces the parry's equipment cooldown refund with one scaled by deusRecharge.
                ILCursor c = new ILCursor(il);

                // Scale equipment parry recharge
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchCallvirt(typeof(Inventory), nameof(Inventory.DeductActiveEquipmentCooldown))
                )) {
                    // The instruction after DeductActiveEquipmentCooldown is the branch target, so
                    // the stock argument setup and call are skipped once the replacement has run.
                    Instruction jump = c.Next;
                    if (c.TryGotoPrev(MoveType.After,
                        x => x.MatchLdarg(0)
                    )) {
                        // After matching backward with MoveType.After the cursor sits past the
                        // nearest preceding ldarg.0, so stepping back one places the inserted code
                        // before that load.
                        c.Index -= 1;
                        c.Emit(OpCodes.Ldarg_0);
                        c.EmitDelegate<Action<HealthComponent>>((self) => {
                            EquipmentDef equipment = self.body.inventory.GetActiveEquipment().equipmentDef;
                            // The refund is the active equipment's base cooldown times
                            // deusRecharge times the inventory's cooldown scale; 60 seconds, 0.1
                            // and 0.85 give 5.1 seconds.
                            self.body.inventory.DeductActiveEquipmentCooldown(equipment.cooldown * Configs.EquipmentConfigs.deusRecharge.Value * self.body.inventory.CalculateEquipmentCooldownScale());
                        });
                        c.Emit(OpCodes.Br, jump);
                    } else {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }   
                } else {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }

            }

            // Sure proc
            public void IL_ProcessParry(ILContext il) {
                ILCursor c = new ILCursor(il);
                // Finds the instruction run that ends by loading the SureProc buff and inserts the
                // delegate before its first load, so it runs before that check.
                if (c.TryGotoNext(
                    x => x.MatchLdloc(out _),
                    x => x.MatchLdfld(out _),
                    x => x.MatchCall(out _),
                    x => x.MatchBrfalse(out _),
                    x => x.MatchLdloc(out _),
                    x => x.MatchLdfld(out _),
                    x => x.MatchLdsfld(typeof(RoR2.DLC3Content.Buffs), "SureProc")
                )) {
                    // MoveAfterLabels sends branches that targeted this spot into the inserted
                    // delegate as well.
                    c.MoveAfterLabels();

                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    c.EmitDelegate<Action<HealthComponent, DamageInfo>>((self, info) => {
                        if ((bool)info.attacker) {
                            CharacterBody attacker = info.attacker.GetComponent<CharacterBody>();
                            if ((bool)attacker) {
                                // The proc needs the attacker to hold SureProc, a damage source
                                // with any of the four low bits set, and no Parry already in the
                                // chain.
                                if (attacker.HasBuff(RoR2.DLC3Content.Buffs.SureProc) && (((int)info.damageType.damageSource & 15) != 0) && !info.procChainMask.HasProc(ProcType.Parry)) {
                                    attacker.RemoveBuff(RoR2.DLC3Content.Buffs.SureProc);
                                    EffectData effectData = new EffectData {
                                        origin = info.position,
                                        start = info.position,
                                        rotation = Util.QuaternionSafeLookRotation(attacker.corePosition - info.position),
                                    };
                                    EffectManager.SpawnEffect(GlobalEventManager.CommonAssets.sureProcPrefab, effectData, transmit: true);
                                    // A 0.1-second HiddenDeusLuck is added, so the crit roll just
                                    // below runs through the strip-and-restore hook.
                                    if (Configs.EquipmentConfigs.deusLuck.Value) attacker.AddTimedBuff(Buffs.HiddenDeusLuck, 10f / 100f);
                                    // Parry is marked on the incoming hit's mask, and the bonus
                                    // hit copies that mask, so its own pass through this code
                                    // fails the HasProc check and cannot proc again.
                                    info.procChainMask.AddProc(ProcType.Parry);
                                    // The bonus hit deals the attacker's damage times deusDamage
                                    // with proc coefficient 1, and it is NonLethal, so on its own
                                    // it cannot kill.
                                    DamageInfo damageInfo = new DamageInfo {
                                        attacker = info.attacker,
                                        crit = attacker.RollCrit(),
                                        procCoefficient = 1f,
                                        procChainMask = info.procChainMask,
                                        damageColorIndex = DamageColorIndex.Deep,
                                        damage = attacker.damage * Configs.EquipmentConfigs.deusDamage.Value,
                                        damageType = new DamageTypeCombo(DamageType.NonLethal, DamageTypeExtended.Generic, DamageSource.NoneSpecified),
                                        position = info.position
                                    };
                                    self.TakeDamage(damageInfo);
                                }
                            }
                        }
                    });
                } else {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            // Card discount
            public int OnAdjustCost(Func<CostTypeIndex, int, CharacterBody, int> orig, CostTypeIndex costType, int cost, CharacterBody viewerBody) {
                // While the viewer has CardBuff, money and percent-health costs drop to 0; every
                // other cost type and every viewer without the buff get the stock result.
                if ((bool)viewerBody && viewerBody.HasBuff(Buffs.CardBuff)) {
                    if (costType == CostTypeIndex.Money || costType == CostTypeIndex.PercentHealth) {
                        return 0;
                    }
                }
                return orig(costType, cost, viewerBody);
            }
            public void OnCardPurchase(On.RoR2.Items.MultiShopCardUtils.orig_OnPurchase orig, CostTypeDef.PayCostContext context, int moneyCost) {
                CharacterMaster master = context.activatorMaster;
                // Replaces the card's purchase handling, since orig is never called; effects apply
                // only while the card is the current equipment and the body has CardBuff.
                if ((bool)master && master.hasBody && (bool)master.inventory && master.inventory.currentEquipmentIndex == DLC1Content.Equipment.MultiShopCard.equipmentIndex) {
                    CharacterBody body = master.GetBody();
                    if (body.HasBuff(Buffs.CardBuff)) {
                        // Each free purchase spends the oldest CardBuff stack.
                        body.RemoveOldestTimedBuff(Buffs.CardBuff.buffIndex);
                        // The purchased object is nulled if it is invalid, so the null checks
                        // below cover destroyed terminals.
                        Util.NullifyIfInvalid(ref context.purchasedObject);
                        Util.PlaySound("Play_item_proc_moneyOnKill_loot", context.purchasedObject);
                        ShopTerminalBehavior behavior = (context.purchasedObject != null) ? context.purchasedObject.GetComponent<ShopTerminalBehavior>() : null;
                        if ((bool)behavior && (bool)behavior.serverMultiShopController) {
                            // Keeps the multishop open after this terminal's purchase, and the
                            // drone vendor branch below does the same.
                            behavior.serverMultiShopController.SetCloseOnTerminalPurchase(context.purchasedObject.GetComponent<PurchaseInteraction>(), false);
                        }
                        DroneVendorTerminalBehavior droneVendorTerminalBehavior = (context.purchasedObject != null) ? context.purchasedObject.GetComponent<DroneVendorTerminalBehavior>() : null;
                        if ((bool)droneVendorTerminalBehavior && (bool)droneVendorTerminalBehavior.serverMultiShopController) {
                            droneVendorTerminalBehavior.serverMultiShopController.SetCloseOnTerminalPurchase(context.purchasedObject.GetComponent<PurchaseInteraction>(), false);
                        }
                    }
                }
            }

            /// <summary>
            /// Triggered when you jump
            /// </summary>
            public void OnTriggerJetpackJump(On.RoR2.CharacterBody.orig_TriggerJumpEventGlobally orig, CharacterBody self) {
                // Runs after the stock jump event, on the server only. Only jumps where the count
                // exceeds the base jump count plus one drain WingsCharge by chrysalisCost, clamped
                // at 0. With base 1 and jumpCount 3, 10 stacks at cost 3 become 7, and 2 stacks
                // become 0.
                orig.Invoke(self);
                if (NetworkServer.active) {
                    if (self.characterMotor.jumpCount > self.baseJumpCount + 1 && self.HasBuff(Buffs.WingsCharge)) {
                        var count = Math.Max(0, self.GetBuffCount(Buffs.WingsCharge) - Configs.EquipmentConfigs.chrysalisCost.Value);
                        self.SetBuffCount(Buffs.WingsCharge.buffIndex, count);
                    }
                }
            }
        }
    }
}
