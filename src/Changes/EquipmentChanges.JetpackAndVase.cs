/*
 * Rebalances vanilla equipment through MonoMod hooks and a zipline companion component. The
 * jetpack hooks replace timed flight with a 100-stack WingsCharge buff: OnJetpackStart fills it,
 * OnJetpackUpdate drains one stack per interval and releases the body at zero, and IL_JetpackJump
 * allows near-unlimited jumps while any stack remains. Other hooks change missile damage, elephant
 * armor duration, shower skill recharge and the executive card, and OnLoadEquipment writes
 * configured cooldowns into the equipment defs. NewVaseBehaviour drains its own charge on a fixed
 * tick, mirrors it onto the owner's VaseCharge buff, and shields and damages around each seated
 * rider.
 */
using System;
using System.Collections.Generic;
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using HG;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RoR2;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace GalvoVel.Changes 
{
    public partial class BaseItemChanges 
    {
        public partial class EquipmentChanges 
        {
            /// <summary>
            /// Rewrites the feather count that the jump state reads from the inventory. The cursor
            /// lands just after the count is stored into a local, and that slot is captured into
            /// featherCountLocal. The emitted code reloads this state and that local, then stores
            /// the delegate's answer back into the same slot. Everything later in the method
            /// therefore sees 9999 while WingsCharge is held and the real count otherwise. If the
            /// pattern isn't found, nothing is emitted and an error is logged.
            /// </summary>
            public void IL_JetpackJump(ILContext il) 
            {
                ILCursor c = new(il);
                int featherCountLocal = -1;
                if (c.TryGotoNext(MoveType.After,  
                    // Get current number of feathers
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), nameof(RoR2Content.Items.Feather)),
                    x => x.MatchCallvirt(typeof(Inventory), nameof(Inventory.GetItemCountEffective)),
                    x => x.MatchStloc(out featherCountLocal))) 
                {
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldloc, featherCountLocal);
                    // The lambda's featherCount parameter is the feather count value taken from
                    // the stack, not the local slot index captured above.
                    c.EmitDelegate<Func<EntityStates.GenericCharacterMain, int, int>>((self, featherCount) => 
                    {
                        if (self.characterBody.HasBuff(Buffs.WingsCharge)) 
                        {
                            return 9999;
                        }
                        return featherCount;
                    });
                    c.Emit(OpCodes.Stloc, featherCountLocal);
                } 
                else 
                {
                    Log.Error($"{il.Method.Name} Hook 1 failed!");
                }
            }

            /// <summary>
            /// orig is never called, so this fully replaces Start. Resetting stopwatch before
            /// filling the buff to 100 stacks means the first stack is lost a full removal interval
            /// after the wings appear, with no leftover time carried in.
            /// </summary>
            public void OnJetpackStart(On.RoR2.JetpackController.orig_Start orig, JetpackController self) 
            {
                self.stopwatch = 0f;
                self.SetupWings();
                self.targetBody.SetBuffCount(Buffs.WingsCharge.buffIndex, 100);
            }

            public void OnJetpackUpdate(On.RoR2.JetpackController.orig_MyFixedUpdate orig, JetpackController self, float deltaTime) 
            {
                // Hook so that the drain is more customizable
                // Largely copied from JetpackController
                if (self.targetBody) 
                {
                    // If the jetpack is no longer the equipped item, the controller object is
                    // destroyed; Unity defers Destroy to the end of the frame, so the rest of this
                    // update still runs once.
                    if (!self.targetBody.inventory.HasEquipment(RoR2Content.Equipment.Jetpack.equipmentIndex)) 
                    {
                        GameObject.Destroy(self.gameObject);
                    }
                    
                    if (self.targetBody.HasBuff(Buffs.WingsCharge)) 
                    {
                        self.stopwatch += deltaTime;
                        // Seconds per stack, equal to chrysalisDuration / 100: with a duration of
                        // 15, one stack goes every 0.15 s and the full 100 stacks last 15 s. A
                        // duration of zero makes this 0, and a stack is then removed on every
                        // update.
                        float removalDuration = 1f / (100f / EquipmentConfigs.chrysalisDuration.Value);
                        if (self.stopwatch >= removalDuration) 
                        {
                            // At most one stack is removed per update; subtracting the interval
                            // rather than resetting keeps any leftover time, so a long frame is
                            // caught up over the following updates.
                            self.targetBody.SetBuffCount(Buffs.WingsCharge.buffIndex, self.targetBody.GetBuffCount(Buffs.WingsCharge) - 1);
                            self.stopwatch -= removalDuration;
                        }
                        
                        if (self.wingAnimator) 
                        {
                            // The flying pose is shown only once the character has jumped more
                            // times than its base jump count, that is, while it is using extra
                            // jumps such as those IL_JetpackJump allows.
                            if (self.targetBody.characterMotor && self.targetBody.characterMotor.jumpCount > self.targetBody.baseJumpCount) 
                            {
                                self.wingAnimator.SetBool(JetpackController.wingsReadyParamHash, value: true);
                                self.wingAnimator.SetFloat(JetpackController.flyParamHash, 8f, 0.25f, Time.fixedDeltaTime);
                                self.ShowMotionLines(show: true);
                            } 
                            else 
                            {
                                self.wingAnimator.SetFloat(JetpackController.flyParamHash, 0f, 0f, Time.fixedDeltaTime);
                                self.ShowMotionLines(show: false);
                            }
                        }
                    }
                    else 
                    {
                        // When the charge buff is gone the wings let go of the body, and this is
                        // how a drained meter ends the flight.
                        self.ReleaseBody();
                    }
                }
            }

            /// <summary>
            /// Overwrites the operand of the first float constant 3 found in the method with the
            /// configured launcher damage; any later 3f constants are left alone. If none is found,
            /// the method is unchanged and an error is logged.
            /// </summary>
            public void IL_DisposableMissileFire(ILContext il) 
            {
                ILCursor c = new(il);
                if (c.TryGotoNext(x => x.MatchLdcR4(3)))
                {
                    c.Next.Operand = EquipmentConfigs.launcherDamage.Value;
                }
                else 
                {
                    Log.Error($"{il.Method.Name} Hook 1 failed!");
                }
            }

            // Make elephant last longer
            public bool OnElephantFire(On.RoR2.EquipmentSlot.orig_FireGainArmor orig, EquipmentSlot self) 
            {
                // orig is never called, so the configured duration fully replaces the base buff,
                // and returning true reports the activation as successful.
                self.characterBody.AddTimedBuff(RoR2Content.Buffs.ElephantArmorBoost, EquipmentConfigs.elephantDuration.Value);
                return true;
            }

            // Make shower also recharge skills
            public bool OnBlastShowerFire(On.RoR2.EquipmentSlot.orig_FireCleanse orig, EquipmentSlot self) 
            {
                // The cleanse runs first, and the recharge happens only when it reports success.
                // Its result is passed back unchanged, so whether the equipment counts as used is
                // still decided by the original.
                bool result = orig(self);

                if (result && self.characterBody && self.characterBody.skillLocator) 
                {
                    // Every skill slot is recharged by the same configured fraction.
                    self.characterBody.skillLocator.primary.RechargeFraction(EquipmentConfigs.showerRecharge.Value);
                    self.characterBody.skillLocator.secondary.RechargeFraction(EquipmentConfigs.showerRecharge.Value);
                    self.characterBody.skillLocator.utility.RechargeFraction(EquipmentConfigs.showerRecharge.Value);
                    self.characterBody.skillLocator.special.RechargeFraction(EquipmentConfigs.showerRecharge.Value);
                }
                return result;
            }

            public bool OnPerformEquipment(On.RoR2.EquipmentSlot.orig_PerformEquipmentAction orig, EquipmentSlot self, EquipmentDef equipmentDef) 
            {
                // The card override applies only on the server and only while equipment is not
                // disabled. Every other equipment, and the card when cardEnable is off, goes
                // through the original action.
                if (NetworkServer.active && !self.equipmentDisabled) 
                {
                    if (EquipmentConfigs.cardEnable.Value && equipmentDef == DLC1Content.Equipment.MultiShopCard) 
                    {
                        return FireExecutiveCard(self);
                    }
                }
                return orig.Invoke(self, equipmentDef);
            }

            public bool FireExecutiveCard(EquipmentSlot self) 
            {
                // Grants CardBuff for a fixed 3 seconds whatever the config says, and returning
                // true marks the equipment as used.
                self.characterBody.AddTimedBuff(Buffs.CardBuff, 3f);
                return true;
            }

            public void OnLoadEquipment() 
            {
                // Each cooldown is written straight into the shared equipment definition, so the
                // change applies to every user of that equipment. Entries whose enable flag is off
                // keep the cooldown they already had.
                if (EquipmentConfigs.cubeEnable.Value) RoR2Content.Equipment.Blackhole.cooldown = EquipmentConfigs.cubeCooldown.Value;
                if (EquipmentConfigs.hudEnable.Value) RoR2Content.Equipment.CritOnUse.cooldown = EquipmentConfigs.hudCooldown.Value;
                if (EquipmentConfigs.backupEnable.Value) RoR2Content.Equipment.DroneBackup.cooldown = EquipmentConfigs.backupCooldown.Value;
                if (EquipmentConfigs.preonEnable.Value) RoR2Content.Equipment.BFG.cooldown = EquipmentConfigs.preonCooldown.Value;
                if (EquipmentConfigs.launcherEnable.Value) RoR2Content.Equipment.CommandMissile.cooldown = EquipmentConfigs.launcherCooldown.Value;
                if (EquipmentConfigs.chrysalisEnable.Value) RoR2Content.Equipment.Jetpack.cooldown = EquipmentConfigs.chrysalisCooldown.Value;
                if (EquipmentConfigs.spriteEnable.Value) RoR2Content.Equipment.PassiveHealing.cooldown = EquipmentConfigs.spriteCooldown.Value;
                if (EquipmentConfigs.vaseEnable.Value) RoR2Content.Equipment.Gateway.cooldown = EquipmentConfigs.vaseCooldown.Value;
                if (EquipmentConfigs.eggEnable.Value) RoR2Content.Equipment.FireBallDash.cooldown = EquipmentConfigs.eggCooldown.Value;
                if (EquipmentConfigs.fmpEnable.Value) RoR2Content.Equipment.DeathProjectile.cooldown = EquipmentConfigs.fmpCooldown.Value;
                if (EquipmentConfigs.capacitorEnable.Value) RoR2Content.Equipment.Lightning.cooldown = EquipmentConfigs.capacitorCooldown.Value;
                if (EquipmentConfigs.recyclerEnable.Value) RoR2Content.Equipment.Recycle.cooldown = EquipmentConfigs.recyclerCooldown.Value;
                if (EquipmentConfigs.molotovEnable.Value) DLC1Content.Equipment.Molotov.cooldown = EquipmentConfigs.molotovCooldown.Value;
                if (EquipmentConfigs.cardEnable.Value) DLC1Content.Equipment.MultiShopCard.cooldown = EquipmentConfigs.cardCooldown.Value;
            }

            /// <summary>
            /// These prefabs are loaded synchronously when the class is first initialized;
            /// WaitForCompletion blocks until each addressable asset is ready.
            /// </summary>
            public static GameObject molotovPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_DLC1_Molotov.MolotovProjectileDotZone_prefab).WaitForCompletion();
            public static GameObject bfgPrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_BFG.BeamSphere_prefab).WaitForCompletion();
            public static GameObject vaseZiplinePrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/Zipline");
            public static GameObject fireballPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/FireballVehicle");

            public partial class NewVaseBehaviour : NetworkBehaviour 
            {
                /// <summary>
                /// Registry of live zipline components: each one adds itself in Start and removes
                /// itself in OnDisable.
                /// </summary>
                public static List<NewVaseBehaviour> instances = new List<NewVaseBehaviour>();
                /// <summary>
                /// Seconds between charge and rider ticks. Drain and damage values are multiplied
                /// by it, so their configs read as per-second rates.
                /// </summary>
                public static float tickRate = 0.1f;
                /// <summary>
                /// Seats to watch for riders; null or empty entries are pruned during FixedUpdate
                /// and on passenger exit.
                /// </summary>
                public List<VehicleSeat> vehicles = new List<VehicleSeat>();
                public ZiplineController zipline { get; private set; }
                /// <summary>
                /// Body that receives the VaseCharge buff as a meter. Every use is null-checked, so
                /// the zipline still runs without one.
                /// </summary>
                public CharacterBody ownerBody;

                // Charge
                public float stopwatch;
                /// <summary>
                /// Remaining charge on a 0 to 100 scale; the object is destroyed once it reaches
                /// zero.
                /// </summary>
                public float currentCharge;

                /// <summary>
                /// The hooks are static events, so every enabled instance adds its own handlers and
                /// each handler sees exits from every zipline. OnDisable removes these same
                /// handlers so they don't outlive the component.
                /// </summary>
                public void OnEnable() 
                {
                    On.RoR2.ZiplineController.RebuildZiplineVehicle += OnRebuildZipline;
                    On.RoR2.ZiplineVehicle.OnPassengerExit += OnZiplineExit;
                }

                public void Start() 
                {
                    zipline = GetComponent<ZiplineController>();
                    currentCharge = 100f; // Start at full
                    stopwatch = 0f;

                    instances.Add(this);
                }

                public void FixedUpdate() 
                {
                    // At most one tick runs per FixedUpdate, and any remainder carries over to the
                    // next.
                    stopwatch += Time.fixedDeltaTime;

                    if (stopwatch > tickRate) 
                    {
                        stopwatch -= tickRate;
                        // Iterating a ToArray copy lets null or empty seats be removed from
                        // vehicles inside the loop without breaking the enumeration.
                        bool anyPassengers = false;

                        // Drain
                        foreach (VehicleSeat vehicle in vehicles.ToArray()) 
                        {
                            // A seat stays in the list only while it carries someone; a seat found
                            // null or empty is dropped for good.
                            if (vehicle != null && vehicle.hasPassenger) 
                            {
                                // Check if passenger is body
                                CharacterBody body = vehicle.passengerBodyObject.GetComponent<CharacterBody>();
                                // A seat whose passenger has no CharacterBody stays in the list,
                                // but it neither counts as a rider nor receives any effects.
                                if (body != null) 
                                {
                                    // People can enter passengers so that they don't get drained, but they don't get damage and immunity
                                    anyPassengers = true;
                                    HandlePassengerUpdate(body);
                                }
                            }
                            else 
                            {
                                vehicles.Remove(vehicle);
                            }
                        }

                        // With an active drain of 10 per second, each 0.1 s tick takes 1 charge,
                        // so 100 charge lasts 10 s while ridden. The passive rate applies on ticks
                        // with no body riding.
                        if (anyPassengers)
                        {
                            // Drain active amount
                            currentCharge -= EquipmentConfigs.vaseActiveDrain.Value * tickRate;
                        }
                        else 
                        {
                            // Drain passive amount
                            currentCharge -= EquipmentConfigs.vasePassiveDrain.Value * tickRate;
                        }

                        // Set UI
                        if (ownerBody != null) 
                        {
                            // Ceiling keeps the meter from showing zero while charge is still
                            // positive: a charge of 37.2 shows as 38 stacks. Math.Max stops a
                            // negative charge from producing a negative count.
                            ownerBody.SetBuffCount(Buffs.VaseCharge.buffIndex, Math.Max((int)Math.Ceiling(currentCharge), 0));
                        }

                        // Once charge reaches zero, the owner's meter is cleared and the whole
                        // zipline object is destroyed, which also runs OnDisable.
                        if (currentCharge <= 0) 
                        {
                            if (ownerBody != null) ownerBody.SetBuffCount(Buffs.VaseCharge.buffIndex, 0);
                            GameObject.Destroy(gameObject);
                        }
                    }
                }

                /// <summary>
                /// Runs once per tick for each rider body, on every peer. The buff and the search
                /// run everywhere, but damage is applied only on the server.
                /// </summary>
                public void HandlePassengerUpdate(CharacterBody body) 
                {
                    // Give them barrier buff
                    if (body.HasBuff(Buffs.VaseBarrierBuff)) 
                    {
                        // Whichever branch runs, the barrier buff ends up at 0.5 s each tick. With
                        // 0.1 s ticks it never lapses while riding and fades about half a second
                        // after leaving.
                        body.SetTimedBuffDurationIfPresent(Buffs.VaseBarrierBuff, 0.5f, shouldAddIfNotAlreadyHeld: true);
                    }
                    else 
                    {
                        body.AddTimedBuff(Buffs.VaseBarrierBuff, 0.5f);
                    }

                    // Damage enemies around passenger
                    List<HurtBox> hurtList = CollectionPool<HurtBox, List<HurtBox>>.RentCollection();

                    // The search finds hurtboxes within vaseRadius of the rider and keeps one per
                    // entity, so no enemy is hit twice in a tick. It then drops every hurtbox that
                    // is not on an enemy team of the rider.
                    SphereSearch sphereSearch = new()
                    {
                        radius = EquipmentConfigs.vaseRadius.Value,
                        mask = LayerIndex.entityPrecise.mask,
                        origin = body.transform.position
                    };
                    sphereSearch.RefreshCandidates();
                    sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                    sphereSearch.OrderCandidatesByDistance();
                    sphereSearch.FilterCandidatesByHurtBoxTeam(TeamMask.GetEnemyTeams(body.teamComponent.teamIndex));
                    sphereSearch.GetHurtBoxes(hurtList);
                    sphereSearch.ClearCandidates();

                    foreach (HurtBox hurtBox in hurtList) 
                    {
                        if (hurtBox.healthComponent) 
                        {
                            if (NetworkServer.active) 
                            {
                                // Damage per tick is the rider's damage times vaseDamage times
                                // tickRate, so vaseDamage acts as a per-second coefficient. With
                                // 12 damage and a coefficient of 2, each tick deals 2.4 and a full
                                // second deals 24.
                                DamageInfo damageInfo = new()
                                {
                                    attacker = body.gameObject,
                                    inflictedHurtbox = hurtBox,
                                    position = hurtBox.transform.position,
                                    damage = body.damage * EquipmentConfigs.vaseDamage.Value * tickRate,
                                    procCoefficient = 0.5f,
                                    crit = body.RollCrit(),
                                    damageColorIndex = DamageColorIndex.FallDamage,
                                    procChainMask = default,
                                    damageType = DamageTypeCombo.Generic
                                };
                            
                                hurtBox.healthComponent.TakeDamage(damageInfo);
                            }
                        }
                    }

                    // The list goes back to the pool here, so nothing from it may be kept past
                    // this point.
                    CollectionPool<HurtBox, List<HurtBox>>.ReturnCollection(hurtList);
                }

                public void OnZiplineExit(On.RoR2.ZiplineVehicle.orig_OnPassengerExit orig, ZiplineVehicle self, GameObject passenger)
                {
                    // Every instance receives every exit event, so the Contains check leaves other
                    // ziplines' lists untouched. orig always runs, so the exit itself is never
                    // blocked.
                    if (vehicles.Contains(self.vehicleSeat)) 
                    {
                        vehicles.Remove(self.vehicleSeat);
                    }
                    orig(self, passenger);
                }

                /// <summary>
                /// Every instance receives every rebuild, so only a rebuild of this object's own
                /// zipline adds the seat of the vehicle it built to the seats watched for riders.
                /// </summary>
                public void OnRebuildZipline(On.RoR2.ZiplineController.orig_RebuildZiplineVehicle orig, ZiplineController self)
                {
                    orig(self);
                    if (self == zipline && self.currentZiplineVehicle && !vehicles.Contains(self.currentZiplineVehicle.vehicleSeat))
                    {
                        vehicles.Add(self.currentZiplineVehicle.vehicleSeat);
                    }
                }

                public void OnDisable() 
                {
                    // Mirrors OnEnable; unsubscribing a handler that was never added has no
                    // effect.
                    On.RoR2.ZiplineController.RebuildZiplineVehicle -= OnRebuildZipline;
                    On.RoR2.ZiplineVehicle.OnPassengerExit -= OnZiplineExit;
                    if (instances.Contains(this)) instances.Remove(this);
                }
            }
        }
    }
}
