/*
 * Changes several items through On-hooks that replace or wrap game methods and IL manipulators
 * that patch method bodies in place. Each IL method uses an ILCursor to find a fixed instruction
 * pattern and then edits or inserts instructions after it. When a pattern is not found, it logs an
 * error naming the hooked method and the failed step, and the later steps nested under it are
 * skipped. Several patches set a local holding an item count to zero, so the method's own handling
 * of that item sees no stacks, while an inserted delegate or On-hook supplies the new behaviour.
 * Config values are read through .Value each time a hook runs, and the only state kept between
 * calls is the cached black-hole base force.
 */
using BepInEx.Configuration;
using System;
using BepInEx;
using RoR2;
using RoR2.Items;
using UnityEngine;
using RoR2.Projectile;
using EntityStates.VagrantNovaItem;
using UnityEngine.Networking;
using GalvoVel.Changes;
using MonoMod.Cil;
using R2API;
using Mono.Cecil.Cil;
using EntityStates;
using UnityEngine.AddressableAssets;

namespace GalvoVel.Changes
{
    public partial class Main
    {
        /// <summary>
        /// Replaces the ammo pickup's trigger handling and never calls the original. A pickup is
        /// collected only on the server, and only by a body on the pickup's team whose inventory
        /// holds Bandolier.
        /// </summary>
        private void OnAmmoTrigger(On.RoR2.AmmoPickup.orig_OnTriggerStay orig, AmmoPickup self, Collider other)
        {
            if (
                other.gameObject.TryGetComponent<CharacterBody>(out var body) && 
                NetworkServer.active && 
                self.alive && 
                TeamComponent.GetObjectTeam(other.gameObject) == self.teamFilter.teamIndex && 
                body.inventory && 
                body.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier) > 0 
                )
            {
                // The pickup proceeds only when the collider also carries a SkillLocator.
                // Otherwise it stays alive and is tested again on the next trigger-stay call.
                SkillLocator component = other.GetComponent<SkillLocator>();
                if (component)
                {
                    body.OnPickup(CharacterBody.PickupClass.Ammo);
                    // The buff count is set to the Bandolier count, not added to it. With 3
                    // Bandolier the count is 3 after any number of pickups.
                    body.SetBuffCount(Main.SpareAmmunition.buffIndex, body.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier));
                    // Marking the pickup dead before Destroy keeps another overlapping collider in
                    // the same frame from collecting it again, because Unity destroys the object
                    // only at the end of the frame.
                    self.alive = false;
                    EffectManager.SimpleEffect(self.pickupEffect, self.transform.position, Quaternion.identity, true);
                    UnityEngine.Object.Destroy(self.baseObject);
                }
            }
        }

        /// <summary>
        /// Patches a method whose first argument is a DamageReport. The method's own Bandolier
        /// count is forced to zero, and a delegate is inserted that spawns ammo packs on its own
        /// roll.
        /// </summary>
        public void IL_BandolierDeath(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.After;
            int bandolierCheck = -1;
            if (
                c.TryGotoNext(
                    move,
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "Bandolier"),
                    x => x.MatchCallvirt(typeof(Inventory), "GetItemCountEffective"),
                    x => x.MatchStloc(out bandolierCheck)
                )
            )
            {
                // Overwriting the local right after it is stored means every later read of it in
                // the method sees zero Bandolier.
                c.Emit(OpCodes.Ldc_I4_0);
                c.Emit(OpCodes.Stloc, bandolierCheck);

                c.Emit(OpCodes.Ldarg_1);
                // If the attacker's master holds Bandolier and Util.CheckRoll passes at the
                // configured percent chance (using the master's luck), one AmmoPack is spawned at
                // the victim's core position.
                c.EmitDelegate<Action<DamageReport>>(report =>
                {
                    var attacker = report.attackerMaster;
                    var victim = report.victimBody;

                    if (attacker.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier) > 0 && Util.CheckRoll(bandolierChance.Value, attacker) == true)
                    {
                        var obj = UnityEngine.Object.Instantiate<GameObject>(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/AmmoPack"), victim.corePosition, UnityEngine.Random.rotation);
                        var teamFilter = obj.GetComponent<TeamFilter>();
                        if (teamFilter)
                        {
                            // The pack takes the attacker's team because OnAmmoTrigger only lets
                            // bodies of the pack's team collect it.
                            teamFilter.teamIndex = attacker.teamIndex;
                        }
                        // Spawning through NetworkServer makes the pack exist on connected clients
                        // as well.
                        NetworkServer.Spawn(obj);
                    }
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        /// <summary>
        /// Holds the black-hole prefab's forceMagnitude as first read. It is filled once and then
        /// used as the base for scaling, so rescaling the same prefab on each proc does not
        /// compound.
        /// </summary>
        private static float? singularityBaseForce;

        /// <summary>
        /// Custom Singularity Band proc. On a qualifying hit while the attacker has the ready buff,
        /// it removes that buff, adds a 20 second cooldown and fires a resized black hole. The
        /// original hit processing runs afterwards in every case.
        /// </summary>
        static void OnProcessSingularityBand(On.RoR2.GlobalEventManager.orig_ProcessHitEnemy orig, GlobalEventManager self, DamageInfo damageInfo, GameObject victim)
        {
            if (damageInfo.procCoefficient != 0f && !damageInfo.rejected && NetworkServer.active && damageInfo.attacker && damageInfo.procCoefficient > 0f)
            {
                CharacterBody characterBody = damageInfo.attacker.GetComponent<CharacterBody>();
                if (characterBody)
                {
                    CharacterMaster characterMaster = characterBody.master;
                    if (characterMaster)
                    {
                        Inventory inventory = characterMaster.inventory;
                        // A hit qualifies when its damage is at least singularityThreshold times
                        // the attacker's base damage. With base damage 12 and a threshold of 4, a
                        // 48 damage hit qualifies and a 47 damage hit does not. The FractureStack
                        // check stops the black hole's own hits from triggering another one.
                        if (inventory && !damageInfo.procChainMask.HasProc(ProcType.FractureStack) && damageInfo.damage / characterBody.damage >= singularityThreshold.Value && characterBody.HasBuff(DLC1Content.Buffs.ElementalRingVoidReady))
                        {
                            int itemStack = inventory.GetItemCount(DLC1Content.Items.ElementalRingVoid);
                            characterBody.RemoveBuff(DLC1Content.Buffs.ElementalRingVoidReady);
                            // Adds twenty timed cooldown buffs lasting 1 to 20 seconds, so the
                            // cooldown stack count drops by one each second and reaches zero after
                            // 20 seconds.
                            for (int i = 1; (float)i <= 20f; i++)
                            {
                                characterBody.AddTimedBuff(DLC1Content.Buffs.ElementalRingVoidCooldown, i);
                            }
                            ProcChainMask procChainMask = damageInfo.procChainMask;
                            procChainMask.AddProc(ProcType.FractureStack);
                            if (itemStack > 0)
                            {
                                // The loaded prefab is edited directly before firing. The radius,
                                // force and proc values written here stay on it until the next
                                // proc rewrites them.
                                GameObject original = LegacyResourcesAPI.Load<GameObject>("Prefabs/Projectiles/ElementalRingVoidBlackHole");
                                if (original != null)
                                {
                                    RadialForce component = original.GetComponent<RadialForce>();
                                    ProjectileExplosion myVariable = original.GetComponent<ProjectileExplosion>();

                                    if (myVariable != null && component != null)
                                    {
                                        float radius = GetStackedStats(singularityRadius.Value, singularityRadiusStack.Value, itemStack);
                                        float damage = GetStackedStats(singularityDamage.Value, singularityDamageStack.Value, itemStack);

                                        // 15 is the reference radius. A radius of 15 gives scale
                                        // 1, and a radius of 30 gives scale 2 and twice the cached
                                        // base force.
                                        original.transform.localScale = new Vector3(radius / 15f, radius / 15f, radius / 15f);
                                        component.radius = radius;
                                        // Logs the prefab's current force magnitude on every proc.
                                        Log.Message(component.forceMagnitude);
                                        if (singularityBaseForce == null)
                                        {
                                            singularityBaseForce = component.forceMagnitude;
                                        }
                                        component.forceMagnitude = singularityBaseForce.Value * radius / 15;
                                        myVariable.blastRadius = radius;
                                        myVariable.blastProcCoefficient = singularityProc.Value;

                                        // The projectile's damage comes from Util.OnHitProcDamage,
                                        // applied to the triggering hit's damage, the attacker's
                                        // base damage and the stacked damage coefficient.
                                        float newDamage = Util.OnHitProcDamage(damageInfo.damage, characterBody.damage, damage);

                                        FireProjectileInfo fireProjectileInfo = new FireProjectileInfo
                                        {
                                            damage = newDamage,
                                            crit = damageInfo.crit,
                                            damageColorIndex = DamageColorIndex.Void,
                                            position = damageInfo.position,
                                            procChainMask = procChainMask,
                                            force = 6000f,
                                            owner = damageInfo.attacker,
                                            projectilePrefab = original,
                                            rotation = Quaternion.identity,
                                            target = null
                                        };
                                        ProjectileManager.instance.FireProjectile(fireProjectileInfo);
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
        /// Matches the check that loads local 1, calls HasBuff for ElementalRingVoidReady and
        /// branches away when the result is false. It then inserts an unconditional branch to that
        /// same target, so the code guarded by the check never runs, even when the buff is present.
        /// </summary>
        public void IL_ProcessSingularityBand(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.After;
            ILLabel nextInstr = il.DefineLabel();
            if (

                c.TryGotoNext(
                    move,
                    x => x.MatchLdloc(1),
                    x => x.MatchLdsfld(typeof(RoR2.DLC1Content.Buffs), "ElementalRingVoidReady"),
                    x => x.MatchCallvirt(typeof(RoR2.CharacterBody), "HasBuff"),
                    x => x.MatchBrfalse(out nextInstr)
                )
            )
            {
                // Placed right after the brfalse, this jump is reached only when the buff is
                // present. It sends control to where the false branch would have gone.
                c.Emit(OpCodes.Br, nextInstr);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        /// <summary>
        /// Finds the first load of the Knurl item and the next local store after it. Storing zero
        /// into that local makes every later read of that value in the method see zero.
        /// </summary>
        public void IL_RemoveKnurlStats(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.After;

            if (
                c.TryGotoNext(
                    move,
                    x => x.MatchLdsfld(typeof(RoR2.RoR2Content.Items), "Knurl")
                )
            )
            {
                // temp receives the index of whatever local the next stloc writes, so the patch
                // follows that local rather than a fixed index.
                int temp = -1;
                if (
                    c.TryGotoNext(
                        move,
                        x => x.MatchStloc(out temp)
                    )
                )
                {
                    c.Emit(OpCodes.Ldc_I4_0);
                    c.Emit(OpCodes.Stloc, temp);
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
        /// Applies to player-team bodies, or to any body when genesisEnemyEnable is on. For these,
        /// the recharge state switches to ReadyState on its first fixed update and the original
        /// timing never runs; other bodies keep the original behaviour.
        /// </summary>
        private void OnGenesisRechargeUpdate(On.EntityStates.VagrantNovaItem.RechargeState.orig_FixedUpdate orig, EntityStates.VagrantNovaItem.RechargeState self)
        {
            if (self.attachedBody.teamComponent.teamIndex == TeamIndex.Player || genesisEnemyEnable.Value == true)
            {
                self.outer.SetNextState(new ReadyState());
            }
            else
            {
                orig(self);
            }
        }

        /// <summary>
        /// Uses the same team rule as the recharge hook. For those bodies the original damage
        /// response is replaced by a charge meter built from two buff counts.
        /// </summary>
        private void OnGenesisReadyDamaged(On.EntityStates.VagrantNovaItem.ReadyState.orig_OnDamaged orig, EntityStates.VagrantNovaItem.ReadyState self, DamageReport report)
        {
            if (self.attachedBody.teamComponent.teamIndex == TeamIndex.Player || genesisEnemyEnable.Value == true)
            {
                var body = report?.victim?.body;
                if (body == self.attachedBody && report.damageInfo.damage > 0f)
                {
                    // Charge is counted in ten-thousandths of a nova. The damage's share of full
                    // combined health is multiplied by the stacked charge value (scaled by 10000)
                    // and rounded. If that stacked value comes to 20000, a hit for 10% of full
                    // combined health adds 2000 units.
                    var GenesisChargePercentage = (int)Math.Round(report.damageInfo.damage / body.healthComponent.fullCombinedHealth * GetStackedStats(genesisCharge.Value * 10000, genesisChargeStack.Value * 10000, self.GetItemStack()));
                    var GenesisStacks = body.GetBuffCount(GenesisBuffPrecise.buffIndex);
                    GenesisStacks += GenesisChargePercentage;
                    // Every 100 precise units become one GenesisBuff stack lasting 9999 seconds,
                    // and the remainder stays in GenesisBuffPrecise. For example, 2000 units give
                    // 20 stacks with 0 left over, and 250 units give 2 stacks with 50 left over.
                    while (GenesisStacks >= 100)
                    {
                        // It is a long duration buff, but not permanent... Hopefully this never runs out, in theory.
                        body.AddTimedBuff(GenesisBuff.buffIndex, 9999f);
                        GenesisStacks -= 100;
                    }
                    body.SetBuffCount(GenesisBuffPrecise.buffIndex, GenesisStacks);

                    var GenesisBuffStack = body.GetBuffCount(GenesisBuff.buffIndex);
                    // At 100 GenesisBuff stacks, 100 are removed and the item moves to
                    // ChargeState. Only one nova starts per damage event, even when 200 or more
                    // stacks are held.
                    if (GenesisBuffStack >= 100)
                    {
                        body.SetBuffCount(GenesisBuff.buffIndex, GenesisBuffStack - 100);

                        self.outer.SetNextState(new ChargeState());
                    }
                }
            }
            else
            {
                // Bodies outside the team rule get the original behaviour.
                orig(self, report);
            }
        }

        /// <summary>
        /// These empty handlers never call orig, so Start, TryAdd, Update and OnDisable of
        /// TeleportOnLowHealthBehavior do nothing while the hooks are installed.
        /// </summary>
        private void RemoveOldTransmitterBehaviour1(On.RoR2.TeleportOnLowHealthBehavior.orig_Start orig, TeleportOnLowHealthBehavior self)
        {
        }

        private void RemoveOldTransmitterBehaviour2(On.RoR2.TeleportOnLowHealthBehavior.orig_TryAdd orig, TeleportOnLowHealthBehavior self)
        {
        }

        private void RemoveOldTransmitterBehaviour3(On.RoR2.TeleportOnLowHealthBehavior.orig_Update orig, TeleportOnLowHealthBehavior self)
        {
        }

        /// <summary>
        /// Returns false for every call without calling orig, whatever the health component, item
        /// count or free-use flag.
        /// </summary>
        private static bool RemoveOldTransmitterBehaviour4(Func<HealthComponent, int, bool, bool> orig, HealthComponent healthComponent, int itemCount, bool isFreeUse = false)
        {
            return false;
        }

        private void RemoveOldTransmitterBehaviour5(On.RoR2.TeleportOnLowHealthBehavior.orig_OnDisable orig, TeleportOnLowHealthBehavior self)
        {
        }
        
        /// <summary>
        /// Rewrites two spots in the hooked method. The first 35 float constant becomes 50, and
        /// local 4 is set to zero right after its next store past that point.
        /// </summary>
        public void IL_TransmitterWarp(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.Before;
            MoveType move2 = MoveType.After;
            if (
                c.TryGotoNext(
                    move,
                    x => x.MatchLdcR4(35f)
                )
            )
            {
                // Changing the operand in place keeps the instruction count and any branches to
                // this instruction unchanged.
                c.Next.Operand = 50f;
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
            if (
                c.TryGotoNext(
                    move2,
                    x => x.MatchStloc(4)
                )
            )
            {
                c.Emit(OpCodes.Ldc_I4_0);
                c.Emit(OpCodes.Stloc, 4);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 2 failed!");
            }
        }

        /// <summary>
        /// Inserts a damage filter into the hooked HealthComponent method, right after a local is
        /// assigned from another local past the TeleportOnLowHealth buff reference. The filter can
        /// turn a lethal hit into survival at 1 health.
        /// </summary>
        public void IL_TransmitterProcess(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.Before;
            MoveType move2 = MoveType.After;
            if (
                c.TryGotoNext(
                    move2,
                    x => x.MatchLdsfld(typeof(RoR2.DLC2Content.Buffs), "TeleportOnLowHealth")
                )
            )
            {
                int temp = -1;
                if (
                    c.TryGotoNext(
                        move2,
                        x => x.MatchLdloc(out _),
                        x => x.MatchStloc(out temp),
                        x => x.MatchLdloc(0)
                    )
                )
                {
                    // The match leaves the cursor after ldloc 0. Stepping back one places new code
                    // between the store to temp and ldloc 0, so it sees the value just stored.
                    c.Index -= 1;
                    // Moving after labels makes branches that targeted ldloc 0 also pass through
                    // the inserted code.
                    c.MoveAfterLabels();
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldloc, temp);
                    // Argument 0 is the HealthComponent, and temp holds the damage as a float.
                    c.EmitDelegate<Func<RoR2.HealthComponent, float, float>>((self, damage) =>
                    {
                        // Requires a transmitter, post-hit health below the 0.25 threshold and no
                        // barrier. TryProc is evaluated before the lethality test, so it is called
                        // on every such hit, not only on lethal ones. With a successful proc, 100
                        // health and 120 damage leaves 1 health and 0 damage, while 100 health and
                        // 80 damage passes through unchanged.
                        if (self.itemCounts.unstableTransmitter > 0 && self.IsHealthBelowThreshold((self.health - damage), 0.25f) && self.barrier <= 0f)
                        {
                            NewTransmitterBehaviour myVariable;
                            if (self.gameObject != null && self.TryGetComponent<NewTransmitterBehaviour>(out myVariable) == true)
                            {
                                if (myVariable.TryProc() == true && (self.health <= damage))
                                {
                                    // The networked setter updates health. Returning 0 then stores
                                    // zero into temp.
                                    self.Networkhealth = 1f;
                                    return 0;
                                }
                            }
                        }
                        return damage;
                    });
                    c.Emit(OpCodes.Stloc, temp);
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
        /// Returns null for every call, so the hooked getter yields no ItemDef.
        /// </summary>
        private ItemDef RemoveItemBehaviour(Func<ItemDef> orig)
        {
            return null;
        }

        /// <summary>
        /// Returns a multiplier of 1 whatever count is passed in.
        /// </summary>
        public static float OnMissileDamage(Func<int, float> orig, int moreMissileCount)
        {
            return 1f;
        }
        /// <summary>
        /// Inserts a test before the first ProjectileManager.FireProjectile call in the method.
        /// When argument 1, a CharacterBody, holds MoreMissile, control jumps past that call.
        /// </summary>
        public void IL_FireMissile(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.After;
            if (
                c.TryGotoNext(
                    move,
                    x => x.MatchCallvirt(typeof(RoR2.Projectile.ProjectileManager), "FireProjectile")
                )
            )
            {
                // label is the instruction after the call. Stepping back three puts the test
                // before the last three instructions ending with the call, so the jump skips all
                // three.
                var label = c.Next;
                c.Index -= 3;

                c.Emit(OpCodes.Ldarg_1);
                c.EmitDelegate<Func<CharacterBody, int>>((attackerBody) =>
                {
                    // A body without an inventory counts as zero stacks, so the original
                    // instructions still run.
                    int itemStack = attackerBody.inventory ? attackerBody.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile) : 0;
                    return itemStack;
                });
                c.Emit(OpCodes.Ldc_I4_0); 
                // Branches only when the count is above zero; a count of zero falls through to the
                // original instructions.
                c.Emit(OpCodes.Bgt, label);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
        
        /// <summary>
        /// After the GetMoreMissileDamageMultiplier call, finds the next integer constant 3 and the
        /// local store that follows it. That local is then overwritten with 2 when local 1's body
        /// holds MoreMissile, and with 1 otherwise.
        /// </summary>
        public void IL_VoidFireMissile(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.Before;
            MoveType move2 = MoveType.After;
            if (
                c.TryGotoNext(
                    move2,
                    x => x.MatchCall(typeof(RoR2.MissileUtils), "GetMoreMissileDamageMultiplier")
                )
            )
            {
                if (
                    c.TryGotoNext(
                        move,
                        x => x.MatchLdcI4(3)
                    )
                )
                {
                    int temp = -1;
                    if (
                        c.TryGotoNext(
                            move,
                            x => x.MatchStloc(out temp)
                        )
                    )
                    {
                        // Stepping past the stloc keeps the original store but replaces its value
                        // immediately afterwards.
                        c.Index += 1;
                        c.Emit(OpCodes.Ldloc_1);
                        c.EmitDelegate<Func<CharacterBody, int>>((attackerBody) =>
                        {
                            if (attackerBody.inventory != null && attackerBody.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile) > 0)
                            {
                                return 2;
                            }
                            else
                                return 1;
                        });
                        c.Emit(OpCodes.Stloc, temp);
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
        /// Makes the hooked method return right after its second ProjectileManager.FireProjectile
        /// call, so nothing after that call runs.
        /// </summary>
        public void IL_DroneWeaponFireMissile(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.After;
            if (
                c.TryGotoNext(
                    move,
                    x => x.MatchCallvirt(typeof(RoR2.Projectile.ProjectileManager), "FireProjectile")
                )
            )
            {
                if (
                c.TryGotoNext(
                    move,
                    x => x.MatchCallvirt(typeof(RoR2.Projectile.ProjectileManager), "FireProjectile")
                )
            )
                {
                    c.Emit(OpCodes.Ret);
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
        /// Applies the same patch as IL_DroneWeaponFireMissile to another method, returning right
        /// after its second FireProjectile call.
        /// </summary>
        public void IL_DroneCommandFireMissile(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.After;
            if (
                c.TryGotoNext(
                    move,
                    x => x.MatchCallvirt(typeof(RoR2.Projectile.ProjectileManager), "FireProjectile")
                )
            )
            {
                if (
                c.TryGotoNext(
                    move,
                    x => x.MatchCallvirt(typeof(RoR2.Projectile.ProjectileManager), "FireProjectile")
                )
            )
                {
                    c.Emit(OpCodes.Ret);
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
        /// Right after the inventory is stored in local 2, inserts a delegate that applies a
        /// configurable crit heal gated by a cooldown buff. It then sets the next 4 float constants
        /// to 0.
        /// </summary>
        public void IL_OnCritHeal(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.Before;
            MoveType move2 = MoveType.After;
            if (
                c.TryGotoNext(
                    move2,
                    x => x.MatchCallvirt<CharacterMaster>("get_inventory"),
                    x => x.MatchStloc(2),
                    x => x.MatchLdarga(5)
                )
            )
            {
                // Stepping back one leaves the cursor before ldarga 5, which is also the branch
                // target after the delegate, so execution resumes at the original instruction.
                c.Index -= 1;
                var label = c.Next;

                // Loads the inventory (local 2), the body (argument 1) and the proc chain mask
                // (argument 5) in the delegate's parameter order.
                c.Emit(OpCodes.Ldloc_2);
                c.Emit(OpCodes.Ldarg_1);
                c.Emit(OpCodes.Ldarg, 5);
                c.EmitDelegate<Action<Inventory, CharacterBody, ProcChainMask>>((inventory, body, procChainMask) =>
                {
                    // Skipped when the mask already carries LoaderLightning or the body has
                    // ScytheCooldown. LoaderLightning is then added to the mask passed on to Heal.
                    if (!(procChainMask.HasProc(ProcType.LoaderLightning) || body.HasBuff(ScytheCooldown)))
                    {
                        procChainMask.AddProc(ProcType.LoaderLightning);

                        int healCount = inventory.GetItemCountEffective(RoR2Content.Items.HealOnCrit);
                        if (healCount > 0 && body.healthComponent)
                        {
                            // The sound plays wherever this runs, while the cooldown and heal
                            // happen only on the server.
                            Util.PlaySound("Play_item_proc_crit_heal", body.gameObject);
                            float num2 = GetStackedStats(scytheHeal.Value, scytheHealStack.Value, healCount);

                            if (NetworkServer.active)
                            {
                                body.AddTimedBuff(ScytheCooldown, scytheCooldownTime.Value);
                                body.healthComponent.Heal(num2, procChainMask, true);
                            }
                        }
                    }
                });
                c.Emit(OpCodes.Br, label);

                if (
                    c.TryGotoNext(
                        move,
                        x => x.MatchLdcR4(4f)
                    )
                )
                {
                    // The first matching 4 float constant after the inserted code has its operand
                    // set to 0, which leaves the instruction layout unchanged.
                    c.Next.Operand = 0f;
                    if (
                        c.TryGotoNext(
                            move,
                            x => x.MatchLdcR4(4f)
                        )
                    )
                    {
                        c.Next.Operand = 0f;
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
    }
}
