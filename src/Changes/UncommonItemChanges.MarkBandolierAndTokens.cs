/*
 * Reworks several uncommon items by patching game methods with IL hooks and hand-written
 * replacements. The mark hook runs right after the stock mark proc call and applies or refreshes
 * the mark with a duration scaled by stacks, while OnProcDeathMark empties the stock proc. Ammo
 * pickups give Bandolier holders a buff matching their stack count, and the death hook zeroes the
 * stock Bandolier count and instead rolls to spawn an ammo pack for the killer's team. Two
 * MonoBehaviours handle the beacon's drone summon and pulse, and a heal flag set on a fixed
 * interval.
 */
using System;
using System.Collections.Generic;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;
using R2API;
using System.Runtime.CompilerServices;
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using UnityEngine.AddressableAssets;
using RoR2BepInExPack;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using Path = System.IO.Path;

namespace GalvoVel.Changes;

public partial class BaseItemChanges
{
    public partial class UncommonItemChanges
    {
        public void IL_DeathMarkProcessHit(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType moveType = MoveType.Before;
            MoveType after = MoveType.After;
            int attackerMasterLoc = -1;
            // With MoveType.After the cursor lands just past the ProcDeathMark call, so the
            // emitted code runs after the stock proc on every hit that reaches it.
            if (c.TryGotoNext(
                    after,
                    x => x.MatchLdloc(out attackerMasterLoc),
                    x => x.MatchCall(typeof(GlobalEventManager), "ProcDeathMark")
                ))
            {
                // The delegate receives these two parameters as the DamageInfo and the victim
                // GameObject.
                c.Emit(OpCodes.Ldarg_1);
                c.Emit(OpCodes.Ldarg_2);
                c.EmitDelegate<Action<DamageInfo, GameObject>>((damageInfo, victim) =>
                {
                    CharacterBody attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                    CharacterBody victimBody = victim.GetComponent<CharacterBody>();
                    if (attackerBody != null && victimBody != null)
                    {
                        int itemCountEffective = attackerBody.inventory.GetItemCountEffective(RoR2Content.Items.DeathMark);
                        // Proc coefficient scales the roll, so with markChance 10 and a 0.5
                        // coefficient the roll is 5 percent, with the attacker master's luck
                        // applied.
                        if(itemCountEffective > 0 && Util.CheckRoll(UncommonConfigs.markChance.Value * damageInfo.procCoefficient, attackerBody.master))
                        {
                            float markTime = Modules.Utils.GetStackedStats(UncommonConfigs.markDuration.Value, 
                                                                            UncommonConfigs.markDurationStack.Value, 
                                                                            itemCountEffective);

                            // A fresh mark is added once; if one is already present its timer is
                            // set to markTime instead, so repeated hits refresh the duration
                            // rather than stacking the buff.
                            if (!victimBody.HasBuff(RoR2Content.Buffs.DeathMark)) victimBody.AddTimedBuff(RoR2Content.Buffs.DeathMark, markTime);
                            else victimBody.SetTimedBuffDurationIfPresent(RoR2Content.Buffs.DeathMark, markTime, true);
                        }
                    }
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        /// <summary>
        /// Never calls orig, so while hooked the stock mark proc does nothing.
        /// </summary>
        void OnProcDeathMark(On.RoR2.GlobalEventManager.orig_ProcDeathMark orig, GameObject victim, CharacterBody victimBody, CharacterMaster attackerMaster)
        {
            // do nothing
        }

        void ModifyAmmoPack()
        {
            Modules.Utils.DumpComponents(ammoPack);
        }

        /// <summary>
        /// Replaces the stock trigger without calling orig, so on the server only same-team bodies
        /// with a Bandolier and a SkillLocator consume the pack; everyone else passes through it
        /// untouched.
        /// </summary>
        void OnAmmoTrigger(On.RoR2.AmmoPickup.orig_OnTriggerStay orig, AmmoPickup self, Collider other)
        {
            if (other.gameObject.TryGetComponent<CharacterBody>(out var characterBody))
            {
                if (NetworkServer.active && self.alive)
                {
                    TeamIndex objectTeam = TeamComponent.GetObjectTeam(other.gameObject);
                    if (objectTeam == self.teamFilter.teamIndex)
                    {
                        if (characterBody.inventory &&
                            characterBody.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier) > 0)
                        {
                            SkillLocator skillLocator = other.GetComponent<SkillLocator>();
                            if (skillLocator)
                            {
                                // pick up as normal
                                characterBody.OnPickup(CharacterBody.PickupClass.Minor);
                                // Sets rather than adds: with 3 Bandoliers the buff count becomes
                                // 3 no matter how many packs were taken before.
                                characterBody.SetBuffCount(Buffs.SpareAmmunition.buffIndex, characterBody.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier));

                                // Marking the pack dead before destroying it stops other colliders
                                // from picking it up again before the destroy takes effect.
                                self.alive = false;
                                EffectManager.SimpleEffect(self.pickupEffect, self.transform.position, Quaternion.identity, true);
                                UnityEngine.Object.Destroy(self.baseObject);
                                return;
                            }
                        }
                    }
                }
            }
        }

        public void IL_BandolierDeath(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType after = MoveType.After;
            int bandolierCountLoc = -1;
            
            if (c.TryGotoNext(
                    after,
                    x => x.MatchLdsfld(typeof(RoR2Content.Items).GetField("Bandolier")),
                    x => x.MatchCallvirt<Inventory>("GetItemCountEffective"),
                    x => x.MatchStloc(out bandolierCountLoc)
                ))
            {
                // Overwrites the local just filled with the Bandolier count with 0, so the rest of
                // the method sees no Bandolier and skips its stock drop logic.
                c.Emit(OpCodes.Ldc_I4_0);
                c.Emit(OpCodes.Stloc, bandolierCountLoc);

                c.Emit(OpCodes.Ldarg_1); // report
                c.EmitDelegate<Action<DamageReport>>(report =>
                {
                    CharacterMaster attacker = report.attackerMaster;
                    CharacterBody victim = report.victimBody;

                    // The drop goes to the attacker's team, so the pack's TeamFilter is set to
                    // match before it is spawned on the network.
                    if (attacker.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier) > 0)
                    {
                        if (Util.CheckRoll(UncommonConfigs.bandolierChance.Value, attacker))
                        {
                            GameObject ammo = UnityEngine.Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/AmmoPack"), victim.corePosition, UnityEngine.Random.rotation);
                            TeamFilter teamFilter = ammo.GetComponent<TeamFilter>();
                            if (teamFilter)
                            {
                                teamFilter.teamIndex = attacker.teamIndex;
                            }
                            NetworkServer.Spawn(ammo);
                        }
                    }
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }

        /// <summary>
        /// Loaded synchronously when the class is first initialized.
        /// </summary>
        public static ItemDef phasingDef = Addressables.LoadAssetAsync<ItemDef>(GameAssetPathsBetter.RoR2_Base_Phasing.Phasing_asset).WaitForCompletion();

        
        /// <summary>
        /// Ignores orig and always yields null, so whatever uses this hook gets no ItemDef.
        /// </summary>
        public ItemDef RemoveItemBehaviour(Func<ItemDef> orig)
        {
            return null;
        }

        public static GameObject ammoPack = LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/AmmoPack");

        // control the strike drone deploy on use
        public class DroneBeaconController : MonoBehaviour
        {
            public PurchaseInteraction purchaseInteraction;
            public float stopwatch;

            private void Start()
            {
                // basic setup
                purchaseInteraction = gameObject.GetComponent<PurchaseInteraction>();

                // link to item used event
                purchaseInteraction.onPurchase.AddListener(SummonStrikeDrones);
            }

            /// <summary>
            /// Runs from the purchase event; drone count comes from the whole player team's
            /// FreeChest stacks, counting dead but connected players.
            /// </summary>
            public void SummonStrikeDrones(Interactor interactor)
            {
                CharacterBody activator = interactor.GetComponent<CharacterBody>();
                if (!activator)
                    return;

                // stat calculation
                int freeChests = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(DLC1Content.Items.FreeChest.itemIndex)
                {
                    requiresAlive = false,
                    requiresConnected = true,
                    onlyPlayerControlledCharacters = true,
                    requiredTeam = TeamIndex.Player
                });
                int totalDrones = Modules.Utils.GetStackedStatsInt(UncommonConfigs.shippingDrones.Value, UncommonConfigs.shippingDroneStack.Value, freeChests);

                // drone summoning loop
                if (NetworkServer.active)
                {
                    float distance = 3;

                    // Each yaw places one drone 3 units out along a direction pitched by -30
                    // degrees around the beacon, raised 4 more units, and turned 180 degrees to
                    // face back toward the beacon.
                    foreach (float yaw in new DegreeSlices(totalDrones, 0.5f))
                    {
                        Quaternion offsetRotation = Quaternion.Euler(-30, yaw, 0);
                        Quaternion spawnRot = Quaternion.Euler(0f, yaw + 180, 0f);
                        Vector3 position = base.transform.position + offsetRotation * (Vector3.forward * distance);
                        position.y += 4f;
                        
                        CharacterMaster characterMaster = new MasterSummon
                        {
                            masterPrefab = LegacyResourcesAPI.Load<GameObject>("Prefabs/CharacterMasters/DroneBackupMaster"),
                            position = position,
                            rotation = spawnRot,
                            summonerBodyObject = activator.gameObject,
                            ignoreTeamMemberLimit = true,
                            useAmbientLevel = true
                        }.Perform();

                        if (characterMaster && characterMaster.GetBody())
                        {
                            // Each summoned body gets the StrikeDroneDebuff.
                            characterMaster.GetBody().AddBuff(Buffs.StrikeDroneDebuff);
                        }
                    }
                }

                // disable object
                purchaseInteraction.available = false;
            }

            /// <summary>
            /// Every 2 seconds, while the beacon can still be used, a pulse effect is sent to
            /// clients 3 units above it; once the purchase disables it the pulses stop.
            /// </summary>
            private void FixedUpdate()
            {
                stopwatch += Time.fixedDeltaTime;
                if (stopwatch >= 2.0 && purchaseInteraction && purchaseInteraction.available)
                {
                    stopwatch = 0;
                    // make him glow
                    Vector3 pos = base.transform.position;
                    pos.y += 3;

                    EffectData effectData = new EffectData
                    {
                        origin = pos
                    };

                    EffectManager.SpawnEffect(Main.beaconPulseEffect, effectData, transmit: true);
                }
            }
        }

        // causes the DaisyField to heal on a fixed interval.
        public class DaisyFieldToken : MonoBehaviour
        {
            public static float interval = 1f;

            // Component references for closely related components
            public HoldoutZoneController zoneController;

            public float stopwatch;
            public bool healReady = false;

            // The bodies healed since the last tick, each at most once a tick.
            public HashSet<CharacterBody> healedBodies = new HashSet<CharacterBody>();

            public void FixedUpdate()
            {
                // Subtracting the interval instead of zeroing keeps the leftover time, so 1.02
                // seconds becomes 0.02 and ticks do not drift.
                stopwatch += Time.deltaTime;
                if (stopwatch >= interval)
                {
                    stopwatch -= interval;

                    // The flag stays set from the first tick on; each tick empties the healed set.
                    healReady = true;
                    healedBodies.Clear();
                }
            }
        }
    }
}
