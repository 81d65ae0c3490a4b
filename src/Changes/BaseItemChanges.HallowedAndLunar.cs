/*
 * Replaces game methods with hook bodies that change three items. For the restoring item, pending
 * restorations are drained and processed when the behaviour is disabled, and its roll succeeds if
 * any one of several per-stack checks passes. For the blight zone, a start hook builds the
 * damage-over-time info and particle shapes and sets `_setupComplete`, which gates the update
 * hook. That hook grows the radius every frame and drives a one-second server tick that inflicts
 * the dot on nearby enemies. Lunar hooks give equipment activations a rising failure chance,
 * shrink the equipment cooldown scale through IL, cut experience and raise prices per copy held in
 * the party.
 */
using HG;
using RoR2;
using RoR2.Audio;
using RoR2.Items;
using GalvoVel.Modules;
using On;
using UnityEngine;
using UnityEngine.Networking;
using RoR2.Orbs;
using RoR2.ConVar;
using UnityEngine.TextCore;
using System.Runtime.CompilerServices;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using Unity;
using System.Collections.Generic;
using RoR2.Projectile;
using System;
using R2API;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class HallowedItemChanges
        {
            /// <summary>
            /// Handles one queued restoration, either buff-based or item-transformation-based, and
            /// plays the restore effect only when one of the two paths set `restored`.
            /// </summary>
            private void DreamProcessRestoration(LowHealthOrbSpawnerBehavior self, in LowHealthOrbSpawnerBehavior.RestorationInfo restorationInfo)
            {
                Inventory.ItemTransformation.TryTransformResult tryTransformResult = default(Inventory.ItemTransformation.TryTransformResult);
                float duration = 0f;
                bool restored = false;
                Inventory inventory = self.body.inventory;
                // Without an inventory, neither the buff path nor the transformation path can run,
                // so the entry is dropped.
                if (!inventory)
                {
                    return;
                }
                Inventory.ItemTransformation.TryTransformResult consumeResult;
                if ((bool)restorationInfo.buffDef)
                {
                    // The buff path runs only when the flag bit tested here is clear; otherwise
                    // the entry is ignored and nothing is restored.
                    if (((uint)restorationInfo.buffDef.flags & 4u) == 0)
                    {
                        ItemIndex itemIndex = ItemIndex.None;
                        ItemDef[] itemAssociation = restorationInfo.buffDef.itemAssociation;
                        // Takes the first associated item the body still effectively holds. If
                        // none is held, `itemIndex` stays None.
                        foreach (ItemDef itemDef in itemAssociation)
                        {
                            if ((bool)itemDef && inventory.GetItemCountEffective(itemDef) > 0)
                            {
                                itemIndex = itemDef.itemIndex;
                                break;
                            }
                        }
                        // An entry whose first held item is the spawner itself is skipped. A None
                        // index still passes this check, so the buff is cleared without a
                        // notification.
                        if (itemIndex != DLC4Content.Items.LowHealthOrbSpawner.itemIndex)
                        {
                            if (itemIndex != ItemIndex.None)
                            {
                                CharacterMaster master = self.body.master;
                                ItemIndex spawnerItemIndex = DLC4Content.Items.LowHealthOrbSpawner.itemIndex;
                                CharacterMasterNotificationQueue.CustomOverrideInfo cooldownInfo = new CharacterMasterNotificationQueue.CustomOverrideInfo();
                                cooldownInfo.titleText = Language.GetString(LowHealthOrbSpawnerBehavior.NotificationTitleToken);
                                cooldownInfo.descriptionText = Language.GetStringFormatted(LowHealthOrbSpawnerBehavior.NotificationCooldownToken, new object[1] { Language.GetString(ItemCatalog.GetItemDef(itemIndex).nameToken) });
                                cooldownInfo.iconColor = ColorCatalog.GetColor((ColorCatalog.ColorIndex)35);
                                CharacterMasterNotificationQueue.SendCustomNotification(master, spawnerItemIndex, cooldownInfo);
                            }
                            // The cooldown buff inherits the longest remaining duration of the
                            // buff being cleared, so it must be read before `ClearAllBuffs`
                            // removes it.
                            if (self.body.TryGetTimedBuffHighestTotalDuration(restorationInfo.buffDef.buffIndex, out duration) && duration > 0f)
                            {
                                self.body.AddTimedBuff(DLC4Content.Buffs.LowHealthOrbSpawnerCooldown, duration);
                            }
                            self.body.ClearAllBuffs(restorationInfo.buffDef);
                            restored = true;
                        }
                    }
                }
                else if (restorationInfo.transformResult.totalTransformed > 0)
                {
                    // Uses up one copy of the spawner item first. The reverse transformation below
                    // is attempted only if this one succeeds.
                    Inventory.ItemTransformation consumeTransformation = new Inventory.ItemTransformation
                    {
                        originalItemIndex = DLC4Content.Items.LowHealthOrbSpawner.itemIndex,
                        newItemIndex = DLC4Content.Items.LowHealthOrbSpawnerConsumed.itemIndex,
                        maxToTransform = 1,
                        transformationType = ItemTransformationTypeIndex.DoNotProcOnRepeatInfection,
                        doNotSendNotification = true
                    };
                    if (consumeTransformation.TryTransform(inventory, out consumeResult))
                    {
                        // Reverses the earlier transformation by turning the given item back into
                        // the taken item, up to the count that was originally transformed.
                        Inventory.ItemTransformation itemTransformation = new Inventory.ItemTransformation
                        {
                            originalItemIndex = restorationInfo.transformResult.givenItem.itemIndex,
                            newItemIndex = restorationInfo.transformResult.takenItem.itemIndex,
                            minToTransform = 1,
                            maxToTransform = restorationInfo.transformResult.totalTransformed,
                            transformationType = ItemTransformationTypeIndex.TransferPermanentItems,
                            doNotSendNotification = true
                        };
                        // If this reverse step fails after the spawner was already consumed, no
                        // notification or effect follows.
                        if (itemTransformation.TryTransform(inventory, out tryTransformResult))
                        {
                            CharacterMasterNotificationQueue.CustomOverrideInfo consumedInfo = new CharacterMasterNotificationQueue.CustomOverrideInfo();
                            consumedInfo.titleText = Language.GetString(LowHealthOrbSpawnerBehavior.NotificationTitleToken);
                            // The notification names the item handed back by the reverse
                            // transformation, read from its result.
                            consumedInfo.descriptionText = Language.GetStringFormatted(LowHealthOrbSpawnerBehavior.NotificationConsumedToken, new object[1] { Language.GetString(ItemCatalog.GetItemDef(tryTransformResult.givenItem.itemIndex).nameToken) });
                            consumedInfo.iconColor = ColorCatalog.GetColor((ColorCatalog.ColorIndex)35);
                            CharacterMasterNotificationQueue.SendCustomNotification(self.body.master, DLC4Content.Items.LowHealthOrbSpawner.itemIndex, consumedInfo);
                            restored = true;
                        }
                    }
                }
                // `transmit: true` sends the effect to clients as well as spawning it locally.
                if (restored && (bool)LowHealthOrbSpawnerBehavior.EffectPrefab)
                {
                    EffectData effectData = new EffectData
                    {
                        origin = self.body.corePosition
                    };
                    effectData.SetHurtBoxReference(self.body.mainHurtBox);
                    EffectManager.SpawnEffect(LowHealthOrbSpawnerBehavior.EffectPrefab, effectData, transmit: true);
                }
            }

            /// <summary>
            /// Runs in place of the original disable without calling `orig`. It unsubscribes first,
            /// so neither handler runs for this behaviour while the queue is drained.
            /// </summary>
            public void OnDreamDisable(Action<LowHealthOrbSpawnerBehavior> orig, LowHealthOrbSpawnerBehavior self)
            {
                Inventory.ItemTransformation.onItemTransformedServerGlobal -= new Action<Inventory.ItemTransformation.TryTransformResult>(self.OnItemTransformed);
                CharacterBody.onBuffFirstStackGained -= new Action<CharacterBody, BuffDef>(self.OnFirstBuffStackGained);
                if (!self.body)
                {
                    return;
                }
                // Pending restorations are processed only while the body still effectively holds
                // the spawner. Otherwise they stay in the queue unprocessed.
                if ((bool)self.body.inventory && self.body.inventory.GetItemCountEffective(DLC4Content.Items.LowHealthOrbSpawner) > 0)
                {
                    while (self.restorationQueue.TryDequeue(out var restorationInfo))
                    {
                        DreamProcessRestoration(self, in restorationInfo);
                    }
                }
                // Both spawner buffs are removed whether or not the queue was drained.
                if (self.body.HasBuff(DLC4Content.Buffs.LowHealthOrbSpawnerReady))
                {
                    self.body.ClearAllBuffs(DLC4Content.Buffs.LowHealthOrbSpawnerReady);
                }
                if (self.body.HasBuff(DLC4Content.Buffs.LowHealthOrbSpawnerCooldown))
                {
                    self.body.ClearAllBuffs(DLC4Content.Buffs.LowHealthOrbSpawnerCooldown);
                }
            }

            /// <summary>
            /// Replaces the original roll. It makes one check per Ready stack and returns 1 on the
            /// first success, or 0 if every check fails or there are no stacks. Example: 3 stacks
            /// at a 10% chance give three checks.
            /// </summary>
            public float OnDreamRoll(Func<LowHealthOrbSpawnerBehavior, float> orig, LowHealthOrbSpawnerBehavior self)
            {
                int buffCount = self.body.GetBuffCount(DLC4Content.Buffs.LowHealthOrbSpawnerReady);
                for (int i = 0; i < buffCount; i++)
                {
                    // `dreamChance` is a percent value, since `Util.CheckRoll` takes a percent.
                    // The master is passed along with it.
                    if (Util.CheckRoll(Configs.HallowedConfigs.dreamChance.Value, self.body.master))
                    {
                        return 1f;
                    }
                }

                return 0f;
            }

            /// <summary>
            /// Replaces the zone's start logic without calling `orig`. It fills every field the
            /// update and tick hooks read, then sets `_setupComplete` so they begin working.
            /// </summary>
            public void OnCorpseStart(Action<BlightZoneController> orig, BlightZoneController self)
            {
                self._targetSearch = new SphereSearch();
                self._teamIndex = self.GetComponent<TeamComponent>().teamIndex;
                int teamBlightZoneStackCount = self.GetTeamBlightZoneStackCount();
                // One dot template is shared by every target of this zone. Its damage scales with
                // the team's stack count as read at start.
                self._blightDotInfo = new InflictDotInfo
                {
                   dotIndex = Buffs.carrionDecayIndex,
                   duration = 3f,
                   damageMultiplier = Utils.GetStackedStats(Configs.HallowedConfigs.corpseDamage.Value, Configs.HallowedConfigs.corpseDamageStack.Value, teamBlightZoneStackCount)
                };
                // The timer starts at zero, so the first server tick blights immediately instead
                // of waiting a second.
                self.blightCooldownTime = 0f;
                self._cooldownTimer = 0f;
                self._radius = self.minimumBaseRadius;
                self._setupComplete = true;
                self._currentBlightCount = self.GetTeamBlightZoneStackCount();

                Utils.DumpComponents(self.areaVisualizer);

                // Mesh renderer and filter are destroyed, so the zone is shown only through its
                // particles.
                if (self.areaVisualizer.GetComponent<MeshRenderer>())
                {
                    GameObject.Destroy(self.areaVisualizer.GetComponent<MeshRenderer>());
                }
                ParticleSystem[] blightParticles = self._blightParticles;
                for (int i = 0; i < blightParticles.Length; i++)
                {
                    ParticleSystem.ShapeModule shape = blightParticles[i].shape;
                    // Unit-scale sphere shapes make the particle radius alone set the visible
                    // size.
                    shape.shapeType = ParticleSystemShapeType.Sphere;
                    shape.scale = new Vector3(1f, 1f, 1f);

                    ParticleSystem.MainModule main = blightParticles[i].main;
                    Log.Message(main.duration);
                    // Extends each particle system's duration by a stacked value computed from
                    // `corpseDuration - 5` and the per-stack setting.
                    float stackedValue = Utils.GetStackedStats(Configs.HallowedConfigs.corpseDuration.Value - 5f, Configs.HallowedConfigs.corpseDurationStack.Value, self._currentBlightCount);
                    main.duration += stackedValue;
                }
                if (self.areaVisualizer.GetComponent<MeshFilter>())
                {
                    GameObject.Destroy(self.areaVisualizer.GetComponent<MeshFilter>());
                }
            }

            /// <summary>
            /// Replaces the original update without calling `orig`. Radius growth and particle
            /// emission run only after setup, while the timer method checks setup itself.
            /// </summary>
            public void OnCorpseUpdate(Action<BlightZoneController> orig, BlightZoneController self)
            {
                if (self._setupComplete)
                {
                    // `minimumGrowthDuration` is used as a rate in units per second. Example: a
                    // value of 2 adds about 0.033 per frame at 60 fps.
                    self._radius += Time.deltaTime * self.minimumGrowthDuration;
                    ParticleSystem[] blightParticles = self._blightParticles;
                    for (int i = 0; i < blightParticles.Length; i++)
                    {
                        ParticleSystem.EmissionModule emission = blightParticles[i].emission;
                        // Emission grows with the square of radius over 5 and never decreases.
                        // Example: at radius 10 the rate multiplier becomes at least 4.
                        emission.rateMultiplier = Mathf.Max(blightParticles[i].shape.radius / 5f * (blightParticles[i].shape.radius / 5f), emission.rateMultiplier);
                    }
                }
                UpdateCorpseTimer(self, Time.deltaTime);
                self.UpdateVisualizerScale(Time.deltaTime);
            }

            /// <summary>
            /// Eases the visualizer scale toward `_radius` and copies the eased value to every
            /// particle shape radius.
            /// </summary>
            private void UpdateCorpseVisuals(BlightZoneController self, float deltaTime)
            {
                if (!self.areaVisualizer || !self._setupComplete)
                {
                    return;
                }

                if (self.areaVisualizer)
                {
                    Utils.DumpComponents(self.areaVisualizer);
                }

                float velocity = 0f;
                float currentScale = self.areaVisualizer.transform.localScale.x;
                // Velocity restarts at zero on every call, so each frame's step depends only on
                // the current gap and the 0.1 smoothing time. The result is clamped so scale never
                // goes negative.
                float radius = Mathf.Max(Mathf.SmoothDamp(currentScale, self._radius, ref velocity, 0.1f, float.PositiveInfinity, deltaTime), 0f);
                self.areaVisualizer.transform.localScale = Vector3.one * radius;
                ParticleSystem[] blightParticles = self._blightParticles;
                for (int i = 0; i < blightParticles.Length; i++)
                {
                    ParticleSystem.ShapeModule shape = blightParticles[i].shape;
                    shape.radius = radius;
                }
            }

            /// <summary>
            /// Server-only tick: the countdown runs every frame, and each time it reaches zero it
            /// resets to one second and blights if the team still holds the item.
            /// </summary>
            public void UpdateCorpseTimer(BlightZoneController self, float deltaTime)
            {
                if (!NetworkServer.active || !self._setupComplete)
                {
                    return;
                }

                if (self._cooldownTimer > 0f)
                {
                    // The decrement happens before the check in the same call, so the frame that
                    // crosses zero fires at once.
                    self._cooldownTimer -= deltaTime;
                }

                if (self._cooldownTimer <= 0f)
                {
                    self._cooldownTimer = 1f;
                    // The stack count is refreshed each tick, so a team that loses every copy
                    // stops blighting. The dot damage set at start is not recomputed here.
                    self._currentBlightCount = self.GetTeamBlightZoneStackCount();
                    if (self._currentBlightCount > 0)
                    {
                        BlightEnemiesInRadius(self, self._teamIndex);
                    }
                }
            }

            /// <summary>
            /// Gathers team members holding the blight item and applies the dot to every enemy
            /// inside the current radius. Each hit is credited to a randomly chosen holder.
            /// </summary>
            private void BlightEnemiesInRadius(BlightZoneController self, TeamIndex teamIndex)
            {
                // Pooled lists are returned by the `using` blocks, including on the early return
                // when no holder exists.
                using (HG.CollectionPool<CharacterBody, List<CharacterBody>>.RentCollection(out var holders))
                {
                    foreach (TeamComponent teamComponent in TeamComponent.GetTeamMembers(teamIndex))
                    {
                        if ((bool)teamComponent && (bool)teamComponent.body)
                        {
                            Inventory inventory = teamComponent.body.inventory;
                            if ((bool)inventory && inventory.GetItemCountEffective(DLC4Content.Items.BlightZone) > 0)
                            {
                                holders.Add(teamComponent.body);
                            }
                        }
                    }
                    if (holders.Count <= 0)
                    {
                        return;
                    }

                    using (HG.CollectionPool<HurtBox, List<HurtBox>>.RentCollection(out var hurtBoxes))
                    {
                        self._targetSearch.origin = self.transform.position;
                        self._targetSearch.mask = LayerIndex.entityPrecise.mask;
                        self._targetSearch.radius = self._radius;
                        self._targetSearch.RefreshCandidates();
                        // The filters keep enemy-team hurtboxes only, one per entity, so each
                        // enemy receives a single dot per tick.
                        self._targetSearch.FilterCandidatesByHurtBoxTeam(TeamMask.GetEnemyTeams(teamIndex));
                        self._targetSearch.FilterCandidatesByDistinctHurtBoxEntities();
                        self._targetSearch.OrderCandidatesByDistance();
                        self._targetSearch.GetHurtBoxes(hurtBoxes);
                        foreach (HurtBox hurtBox in hurtBoxes)
                        {
                            // The shared dot info is overwritten for each target before
                            // inflicting, so only victim and attacker change between calls.
                            self._blightDotInfo.victimObject = hurtBox.healthComponent.body.gameObject;
                            self._blightDotInfo.hitHurtBox = hurtBox.healthComponent.body.mainHurtBox;
                            // The upper bound is exclusive, so the index is always valid for the
                            // non-empty holder list.
                            int holderIndex = UnityEngine.Random.RandomRangeInt(0, holders.Count);
                            self._blightDotInfo.attackerObject = holders[holderIndex].gameObject;
                            DotController.InflictDot(ref self._blightDotInfo);
                        }
                    }
                }
            }

            /// <summary>
            /// Runs in place of the original destroy; `orig` is never called.
            /// </summary>
            public void OnCorpseDestroy(Action<BlightZoneController> orig, BlightZoneController self)
            {
            }

            /// <summary>
            /// Writes one packed zero only for non-initial updates, and reports dirty exactly then.
            /// The initial state carries no payload.
            /// </summary>
            public bool OnCorpseSerialize(Func<BlightZoneController, NetworkWriter, bool, bool> orig, BlightZoneController self, NetworkWriter writer, bool initialState)
            {
                if (!initialState)
                {
                    writer.WritePackedUInt32(0u);
                }
                return !initialState;
            }

            /// <summary>
            /// Reads the same single packed value for non-initial updates, so the stream stays
            /// aligned with the serializer.
            /// </summary>
            public void OnCorpseDeserialize(Action<BlightZoneController, NetworkReader, bool> orig, BlightZoneController self, NetworkReader reader, bool initialState)
            {
                if (!initialState)
                {
                    reader.ReadPackedUInt32();
                }
            }

            /// <summary>
            /// Replaces the hooked holdout method without calling `orig`.
            /// </summary>
            public void OnHoldoutBlight(Action<HoldoutZoneController> orig, HoldoutZoneController self)
            {
                // Nothing goes here!
            }

            /// <summary>
            /// Supplies null in place of the ItemDef that `orig` would return; `orig` is never
            /// called.
            /// </summary>
            public ItemDef RemoveItemBehaviour(Func<ItemDef> orig)
            {
                return null;
            }
        }

        public class LunarItemChanges
        {
            private Xoroshiro128Plus rng;

            /// <summary>
            /// Each rework is registered only when its config flag is on, which also decides
            /// whether its description tokens are overridden.
            /// </summary>
            public void Initialize()
            {
                if (Configs.LunarConfigs.gestureEnable.Value)
                {
                    IL.RoR2.Inventory.CalculateEquipmentCooldownScale += IL_EquipmentScale;
                    On.RoR2.EquipmentSlot.Execute += OnGestureExecute;

                    string gestureChanceDesc = Utils.GetStackDesc(Configs.LunarConfigs.gestureChanceStack.Value, "%");
                    // Cooldown settings are fractions and are multiplied by 100 for display. The
                    // chance settings are shown as they are because they are already percents.
                    string gestureCooldownDesc = Utils.GetStackDesc(Configs.LunarConfigs.gestureCooldownStack.Value * 100f, "%");

                    string desc = $"Your Equipment <style=cIsUtility>automatically activates</style> whenever it's available, and has its <style=cIsUtility>cooldown reduced</style> by <style=cIsUtility>50%</style> <style=cStack>(+{Configs.LunarConfigs.gestureRechargeStack.Value * 100f}% per stack)</style>. Your Equipment activations have a <style=cDeath>{Configs.LunarConfigs.gestureChance.Value}%{gestureChanceDesc} chance to fail</style> and <style=cDeath>increase the next cooldown by {Configs.LunarConfigs.gestureCooldown.Value * 100f}%{gestureCooldownDesc}</style>, with the chance increasing with each consecutive use of the Equipment.";
                    LanguageAPI.Add("ITEM_AUTOCASTEQUIPMENT_DESC", desc);

                    string pickupDesc = $"Your Equipment automatically activates with a drastically reduced cooldown... <color=#FF7F7F>BUT it has an increasing chance to fail with each consecutive use.</color>";
                    LanguageAPI.Add("ITEM_AUTOCASTEQUIPMENT_PICKUP", pickupDesc);
                }

                if (Configs.LunarConfigs.solitudeEnable.Value)
                {
                    On.RoR2.TeamManager.GetLongstandingSolitudeItemCostScale += OnItemCostScale;
                    On.RoR2.ExperienceManager.AwardExperience += OnAwardExperience;

                    string desc = $"<style=cIsUtility>On level up</style> gain <style=cIsDamage>1</style> <style=cStack>(+1 per stack)</style> <style=cIsDamage>free unlock</style> for the next purchase, but all gold is converted to experience. All gold prices are <style=cIsHealth>increased by {Configs.LunarConfigs.solitudeCost.Value * 100f}%</style> <style=cStack>(+{Configs.LunarConfigs.solitudeCost.Value * 100f}% per stack)</style>, and all experience gained is <style=cIsHealth>reduced by {Configs.LunarConfigs.solitudeExp.Value * 100f}%</style> <style=cStack>(+{Configs.LunarConfigs.solitudeExp.Value * 100f}% per stack)</style>.";
                    LanguageAPI.Add("ITEM_ONLEVELUPFREEUNLOCK_DESC", desc);
                }
            }

            /// <summary>
            /// Server-side wrapper around equipment execution. A successful failure roll skips
            /// `orig`, so the equipment does not fire and its charge is spent with a longer
            /// cooldown.
            /// </summary>
            public void OnGestureExecute(On.RoR2.EquipmentSlot.orig_Execute orig, RoR2.EquipmentSlot self)
            {
                if (NetworkServer.active && self.characterBody && self.characterBody.inventory)
                {
                    Inventory inventory = self.characterBody.inventory;
                    // `GestureRechargeDebuff` lasts only until the next execution, which removes
                    // it and refreshes the slot's inventory state.
                    if (self.characterBody.HasBuff(Buffs.GestureRechargeDebuff))
                    {
                        self.characterBody.RemoveBuff(Buffs.GestureRechargeDebuff);
                        self.UpdateInventory();
                    }
                    int gestureCount = inventory.GetItemCountEffective(RoR2.RoR2Content.Items.AutoCastEquipment);
                    if (gestureCount > 0)
                    {
                        int debuffCount = self.characterBody.GetBuffCount(Buffs.GestureDebuff);
                        // Both chance terms scale with consecutive uses plus one. Example: a
                        // chance of 5 after two successful uses gives a base of 15.
                        float baseChance = Configs.LunarConfigs.gestureChance.Value * (debuffCount + 1);
                        float chancePerStack = Configs.LunarConfigs.gestureChanceStack.Value * (debuffCount + 1);

                        float gestureChance = Utils.GetStackedStats(baseChance, chancePerStack, gestureCount);

                        Log.Message(gestureChance);
                        // A successful roll means the activation fails. It resets the
                        // consecutive-use count to zero and adds the recharge debuff.
                        if (Util.CheckRoll(gestureChance))
                        {
                            self.characterBody.SetBuffCount(Buffs.GestureDebuff.buffIndex, 0);
                            self.characterBody.AddBuff(Buffs.GestureRechargeDebuff);
                            self.UpdateInventory();

                            EffectData data = new EffectData
                            {
                                origin = self.characterBody.transform.position,
                                rotation = Quaternion.identity
                            };
                            EffectManager.SpawnEffect(Main.gestureFailEffect, data, transmit: true);

                            EquipmentLocation equipmentLocation = self.activeEquipmentLocation;
                            self.inventory.DeductEquipmentCharges(ref equipmentLocation, 1);
                            EquipmentState equipmentState = self.inventory.GetEquipment(ref equipmentLocation);
                            // The new charge-finish time is now plus the definition's cooldown
                            // times (1 + stacked penalty). Example: a penalty of 0.5 on a 45 s
                            // cooldown gives 67.5 s, with zero charges.
                            EquipmentState newState = new EquipmentState(equipmentState.equipmentIndex, Run.FixedTimeStamp.now + equipmentState.equipmentDef.cooldown * (1f + Utils.GetStackedStats(Configs.LunarConfigs.gestureCooldown.Value, Configs.LunarConfigs.gestureCooldownStack.Value, gestureCount)), 0, expires: false);
                            inventory.SetEquipment(ref newState, ref equipmentLocation);
                            return;
                        }
                        // A passed activation raises the consecutive-use count, which increases
                        // the next failure chance.
                        self.characterBody.SetBuffCount(Buffs.GestureDebuff.buffIndex, debuffCount + 1);
                    }
                    else
                    {
                        // Without the item, the consecutive-use count is cleared so an old streak
                        // cannot carry over.
                        self.characterBody.SetBuffCount(Buffs.GestureDebuff.buffIndex, 0);
                    }
                }
                orig(self);
            }

            /// <summary>
            /// Injects code into the cooldown-scale calculation. On the path just after the matched
            /// `ble`, it computes the local multiplier itself and then jumps to the branch target.
            /// </summary>
            public void IL_EquipmentScale(ILContext il)
            {
                ILCursor c = new(il);
                int multiplierLocal = -1;
                int countLocal = -1;
                ILLabel label = c.DefineLabel();

                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchBle(out label),
                    x => x.MatchLdloc(out multiplierLocal),
                    x => x.MatchLdcR4(0.5f),
                    x => x.MatchLdcR4(0.85f),
                    x => x.MatchLdloc(out countLocal))
                )
                {
                    // After the five-instruction match the cursor sits past the last `ldloc`.
                    // Moving back four places it directly after the `ble`, before the original
                    // `0.5`/`0.85` sequence.
                    c.Index -= 4;
                    // Moving after labels makes any branch that targeted this spot enter the
                    // injected code.
                    c.MoveAfterLabels();
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldloc, multiplierLocal);
                    c.Emit(OpCodes.Ldloc, countLocal);
                    c.EmitDelegate<Func<Inventory, float, int, float>>((self, multiplier, count) =>
                    {
                        // Halves the multiplier and then scales it by `(1 - gestureRechargeStack)`
                        // for each copy beyond the first. Example: stack 0.15 with 3 copies turns
                        // 1 into 0.36125.
                        multiplier *= 0.5f * Mathf.Pow(1 - Configs.LunarConfigs.gestureRechargeStack.Value, count - 1);
                        return multiplier;
                    });
                    c.Emit(OpCodes.Stloc, multiplierLocal);

                    // The jump to the `ble` target skips the original instructions, so only the
                    // injected multiplier applies.
                    c.Emit(OpCodes.Br, label);
                }
                else
                {
                    // If the pattern is not found, the method is left unchanged and only an error
                    // is logged.
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            /// <summary>
            /// Bodies without the item get experience unchanged. For holders, the number of copies
            /// in the whole party sets how many cuts are applied.
            /// </summary>
            public void OnAwardExperience(On.RoR2.ExperienceManager.orig_AwardExperience orig, RoR2.ExperienceManager self, Vector3 origin, CharacterBody body, ulong amount)
            {
                if (body == null || body.inventory == null || body.inventory.GetItemCountEffective(RoR2.DLC2Content.Items.OnLevelUpFreeUnlock) < 1)
                {
                    orig(self, origin, body, amount);
                    return;
                }

                ulong originalExp = amount;
                int solitudeCount = RoR2.TeamManager.LongstandingSolitudesInParty();

                for (int i = 0; i < solitudeCount; i++)
                {
                    // Cuts are a flat share of the original amount while more than half remains,
                    // then a share of what is left. Example: 100 at 0.2 with four copies gives 80,
                    // 60, 40, then 32.
                    if (amount > originalExp / 2)
                    {
                        amount -= (ulong)Math.Ceiling(originalExp * Configs.LunarConfigs.solitudeExp.Value);
                    }
                    else
                    {
                        amount -= (ulong)Math.Ceiling(amount * Configs.LunarConfigs.solitudeExp.Value);
                    }
                }

                orig(self, origin, body, amount);
            }

            /// <summary>
            /// Replaces the original price scale with a linear rise per copy in the party. Example:
            /// two copies at 0.25 give 1.5.
            /// </summary>
            public float OnItemCostScale(On.RoR2.TeamManager.orig_GetLongstandingSolitudeItemCostScale orig)
            {
                return 1f + RoR2.TeamManager.LongstandingSolitudesInParty() * Configs.LunarConfigs.solitudeCost.Value;
            }

            /// <summary>
            /// Supplies null in place of the ItemDef that `orig` would return; `orig` is never
            /// called.
            /// </summary>
            public ItemDef RemoveItemBehaviour(Func<ItemDef> orig)
            {
                return null;
            }
        }

        public partial class EquipmentChanges
        {
            private Xoroshiro128Plus rng;
        }
    }
}
