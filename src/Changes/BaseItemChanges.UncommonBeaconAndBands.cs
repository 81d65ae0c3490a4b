/*
 * Rewrites game methods at load time through IL edits and On-hooks so that several uncommon items
 * use configured damage, stacking and cooldown values, and some old effects are switched off. Each
 * IL method finds a fixed pattern of instructions and then either swaps a float literal or
 * overwrites a local right after the game computes it; if a pattern is missing, it logs an error
 * and leaves that method unchanged. The support beacon is built in a fixed order:
 * CreateBeaconPrefab fills beaconPrefab, then CreateBeaconSpawnCard wraps it in beaconSpawnCard,
 * and OnBeaconPopulateScene spawns that card. The DroneBeaconController component marks beacon
 * objects, and the supply-drop state hooks check for it to decide whether the game's own state
 * logic runs.
 */
using System;
using System.Linq;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using R2API;
using RoR2;
using UnityEngine;
using UnityEngine.AddressableAssets;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class UncommonItemChanges
        {
            /// <summary>
            /// Replaces the first 2.4 float literal with the configured damage, then the next 0.85
            /// literal after it with the configured per-stack value. The second search only runs if
            /// the first one matched.
            /// </summary>
            public void IL_DroneDynamiteUpdate(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                // With the default MoveType.Before, the cursor stops in front of the matched
                // literal, so c.Next is that ldc.r4 and setting its Operand changes the constant
                // in place.
                if (c.TryGotoNext(
                    x => x.MatchLdcR4(2.4f)))
                {
                    c.Next.Operand = Configs.UncommonConfigs.dynamiteDamage.Value;
                    if (c.TryGotoNext(
                        x => x.MatchLdcR4(0.85f)))
                    {
                        c.Next.Operand = Configs.UncommonConfigs.dynamiteDamageStack.Value;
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
            /// Clones the captain supply drop plating prefab under a new name, removes components
            /// that would make it act like a deployable, and turns it into a free interactable with
            /// its own name, inspect and ping data. It must run before CreateBeaconSpawnCard, which
            /// reads beaconPrefab.
            /// </summary>
            void CreateBeaconPrefab()
            {
                beaconPrefab = PrefabAPI.InstantiateClone(Addressables.LoadAssetAsync<GameObject>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Captain.CaptainSupplyDrop__Plating_prefab).WaitForCompletion(), "BraleriaDroneBeaconPrefab");
                // Modules.Utils.DumpComponents is called on the clone before any component is
                // removed, so its output reflects the prefab as cloned.
                Modules.Utils.DumpComponents(beaconPrefab);
                LanguageAPI.Add("BRALERIA_DRONEBEACON_NAME", "UES Support Beacon");
                LanguageAPI.Add("BRALERIA_DRONEBEACON_CONTEXT", "Activate UES Support Beacon");
                LanguageAPI.Add("BRALERIA_DRONEBEACON_DESCRIPTION", "Summons strike drones to fight for you.");
                LanguageAPI.Add("BRALERIA_DRONEBEACON_USE_MESSAGE", "<style=cShrine>{0} calls down air support.</style>");
                LanguageAPI.Add("BRALERIA_DRONEBEACON_USE_MESSAGE_2P", "<style=cShrine>You called down air support.</style>");
                // Each removal is guarded, so a component that is already missing is simply
                // skipped and no exception is thrown.
                if (beaconPrefab.GetComponent<ProxyInteraction>())
                {
                    GameObject.DestroyImmediate(beaconPrefab.GetComponent<ProxyInteraction>());
                }
                if (beaconPrefab.GetComponent<EventFunctions>())
                {
                    GameObject.DestroyImmediate(beaconPrefab.GetComponent<EventFunctions>());
                }
                if (beaconPrefab.GetComponent<RoR2.Projectile.ProjectileDamage>())
                {
                    GameObject.DestroyImmediate(beaconPrefab.GetComponent<RoR2.Projectile.ProjectileDamage>());
                }
                if (beaconPrefab.GetComponent<RoR2.Deployable>())
                {
                    GameObject.DestroyImmediate(beaconPrefab.GetComponent<RoR2.Deployable>());
                }
                if (beaconPrefab.GetComponent<RoR2.GenericEnergyComponent>())
                {
                    GameObject.DestroyImmediate(beaconPrefab.GetComponent<RoR2.GenericEnergyComponent>());
                }
                beaconPrefab.AddComponent<RoR2.PurchaseInteraction>();
                // DroneBeaconController is the marker that OnShippingStateEnter,
                // OnShippingStateUpdate and OnShippingStateExit look for to tell the beacon apart
                // from a real captain supply drop.
                beaconPrefab.AddComponent<DroneBeaconController>();

                RoR2.PurchaseInteraction purchaseInteraction = beaconPrefab.GetComponent<RoR2.PurchaseInteraction>();
                if (purchaseInteraction)
                {
                    purchaseInteraction.contextToken = "BRALERIA_DRONEBEACON_CONTEXT";
                    // CostTypeIndex.None with a cost of 0 and no difficulty scaling makes
                    // activation free at every difficulty.
                    purchaseInteraction.costType = RoR2.CostTypeIndex.None;
                    purchaseInteraction.cost = 0;
                    purchaseInteraction.automaticallyScaleCostWithDifficulty = false;
                    purchaseInteraction.isShrine = false;
                    purchaseInteraction.displayNameToken = "BRALERIA_DRONEBEACON_NAME";
                }

                var inspectDef = ScriptableObject.CreateInstance<InspectDef>();
                RoR2.UI.InspectInfo inspectDefInfo = new RoR2.UI.InspectInfo();
                inspectDefInfo.DescriptionToken = "BRALERIA_DRONEBEACON_DESCRIPTION";
                inspectDefInfo.TitleToken = "BRALERIA_DRONEBEACON_NAME";
                // The same outlined shrine sprite is loaded again further down for the ping icon,
                // and its texture becomes the portrait of every SpecialObjectAttributes.
                inspectDefInfo.Visual = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Common_MiscIcons.texShrineIconOutlined_png).WaitForCompletion();
                inspectDef.Info = inspectDefInfo;

                GenericInspectInfoProvider inspectInfoProvider = beaconPrefab.AddComponent<GenericInspectInfoProvider>();
                inspectInfoProvider.InspectInfo = inspectDef;
                inspectInfoProvider.canBeInspected = true;

                PingInfoProvider pingInfoProvider = beaconPrefab.AddComponent<PingInfoProvider>();
                pingInfoProvider.pingIconOverride = Addressables.LoadAssetAsync<Sprite>(RoR2BepInExPack.GameAssetPathsBetter.RoR2_Base_Common_MiscIcons.texShrineIconOutlined_png).WaitForCompletion();

                var displayNameProvider = beaconPrefab.GetComponent<GenericDisplayNameProvider>();
                displayNameProvider.displayToken = "BRALERIA_DRONEBEACON_NAME";

                // Every SpecialObjectAttributes in the hierarchy, including the root, has its
                // disable, detach and breakout settings cleared, so nothing from the original
                // prefab is hidden or detached through these fields.
                foreach (var childComponent in beaconPrefab.GetComponentsInChildren(typeof(RoR2.SpecialObjectAttributes)))
                {
                    RoR2.SpecialObjectAttributes specialObjectAttributes = (RoR2.SpecialObjectAttributes)childComponent;
                    specialObjectAttributes.behavioursToDisable = null;
                    specialObjectAttributes.breakoutStateMachineName = "";
                    specialObjectAttributes.childObjectsToDisable = null;
                    specialObjectAttributes.objectsToDetach = null;
                    specialObjectAttributes.renderersToDisable = null;
                    specialObjectAttributes.bestName = "BRALERIA_DRONEBEACON_NAME";
                    specialObjectAttributes.portraitIcon = inspectDefInfo.Visual.texture;
                }
            }
            /// <summary>
            /// Builds the spawn card the director uses to place beaconPrefab. A credit cost of 0
            /// means placing it spends no credits, and the forbidden flags keep it off nodes marked
            /// as unsuitable for chests or shrines.
            /// </summary>
            void CreateBeaconSpawnCard()
            {
                InteractableSpawnCard interactableSpawnCard = ScriptableObject.CreateInstance<InteractableSpawnCard>();
                interactableSpawnCard.name = "iscBraleriaDroneBeaconSpawnCard";
                interactableSpawnCard.directorCreditCost = 0;
                interactableSpawnCard.prefab = beaconPrefab;
                interactableSpawnCard.sendOverNetwork = true;
                interactableSpawnCard.maxSpawnsPerStage = 0;
                interactableSpawnCard.forbiddenFlags = RoR2.Navigation.NodeFlags.NoChestSpawn | RoR2.Navigation.NodeFlags.NoShrineSpawn;
                interactableSpawnCard.occupyPosition = true;
                // Golem hull size means only nodes with room for a golem-sized body are used,
                // which limits where the beacon can land.
                interactableSpawnCard.hullSize = HullClassification.Golem;
                beaconSpawnCard = interactableSpawnCard;
            }
            /// <summary>
            /// Runs the game's scene population first and then adds at most one beacon. It only
            /// acts on scenes that count as stages or allow items to spawn objects, and whose type
            /// is Stage or UntimedStage.
            /// </summary>
            public void OnBeaconPopulateScene(On.RoR2.SceneDirector.orig_PopulateScene orig, SceneDirector self)
            {
                orig.Invoke(self);
                if ((SceneInfo.instance.countsAsStage || SceneInfo.instance.sceneDef.allowItemsToSpawnObjects)
                    && (SceneInfo.instance.sceneDef.sceneType == SceneType.Stage || SceneInfo.instance.sceneDef.sceneType == SceneType.UntimedStage))
                {
                    // Seeding a separate generator with one value taken from the director's rng
                    // makes the beacon's placement follow the run seed. It also advances the
                    // director's stream by one value.
                    Xoroshiro128Plus rng = new Xoroshiro128Plus(self.rng.nextUlong);
                    bool hasItem = false;
                    // This scans every CharacterMaster and not just players, so any master holding
                    // at least one effective FreeChest causes a single beacon to spawn. Holding
                    // more than one still gives one beacon.
                    foreach(var master in RoR2.CharacterMaster.readOnlyInstancesList)
                    {
                        if (master.inventory.GetItemCountEffective(DLC1Content.Items.FreeChest) > 0)
                        {
                            hasItem = true;
                            break;
                        }
                    }
                    if (hasItem)
                    {
                        DirectorPlacementRule placementRule = new DirectorPlacementRule
                        {
                            placementMode = DirectorPlacementRule.PlacementMode.Random
                        };
                        // TrySpawnObject may fail to find a spot; the result is not checked, so on
                        // failure the stage simply has no beacon.
                        DirectorCore.instance.TrySpawnObject(new RoR2.DirectorSpawnRequest(beaconSpawnCard, 
                            placementRule, 
                            rng));
                    }
                }
            }
            /// <summary>
            /// For a beacon the game's OnEnter never runs. Instead, the energy indicator children
            /// are destroyed and the model is switched on directly. All other supply drops take the
            /// normal path through orig.
            /// </summary>
            public void OnShippingStateEnter(On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.orig_OnEnter orig, EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self)
            {
                if (self.gameObject.GetComponent<DroneBeaconController>() != null)
                {
                    // FindModelChild is called twice per name, once as the null check and once for
                    // the object to destroy.
                    if(self.FindModelChild("EnergyIndicatorContainer")) UnityEngine.Object.Destroy(self.FindModelChild("EnergyIndicatorContainer").gameObject);
                    if (self.FindModelChild("EnergyIndicator")) UnityEngine.Object.Destroy(self.FindModelChild("EnergyIndicator").gameObject);
                    self.GetModelTransform().gameObject.SetActive(true);
                }
                else
                {
                    orig(self);
                }
            }
            /// <summary>
            /// For a beacon, orig is never called, so the supply drop's per-frame state logic never
            /// runs for it.
            /// </summary>
            public void OnShippingStateUpdate(On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.orig_Update orig, EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self)
            {
                if (self.gameObject.GetComponent<DroneBeaconController>() != null)
                {

                }
                else
                {
                    orig(self);
                }
            }
            /// <summary>
            /// As with Update, a beacon skips the game's OnExit completely, while other supply
            /// drops keep it.
            /// </summary>
            public void OnShippingStateExit(On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.orig_OnExit orig, EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState self)
            {
                if (self.gameObject.GetComponent<DroneBeaconController>() != null)
                {

                }
                else
                {
                    orig(self);
                }
            }
            /// <summary>
            /// After the FreeChest field load, this finds the next ble and emits an unconditional
            /// br to that ble's own target right after it. The code the ble would fall through to
            /// is then never reached, so the game's own FreeChest step in this method is bypassed
            /// and the beacon spawn in OnBeaconPopulateScene stands in for it.
            /// </summary>
            public void IL_BeaconPopulateScene(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                // This label is only a placeholder; MatchBle(out label) replaces it with the
                // branch target that was found.
                ILLabel label = c.DefineLabel();
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdsfld(typeof(DLC1Content.Items), "FreeChest")))
                {
                    if (c.TryGotoNext(MoveType.After,
                        x => x.MatchBle(out label)))
                    {
                        c.Emit(OpCodes.Br, label);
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
            /// Adds barrier from the configured base and per-stack values whenever a body holding
            /// the item picks something up, before the game's own OnPickup runs. Bodies without an
            /// inventory or health component, or without the item, only get the original call.
            /// </summary>
            void OnCompulsionPickup(On.RoR2.CharacterBody.orig_OnPickup orig, CharacterBody self, CharacterBody.PickupClass pickupClass)
            {
                if(self.inventory && self.inventory.GetItemCountEffective(DLC3Content.Items.SpeedOnPickup) > 0 && self.healthComponent)
                {
                    int itemCount = self.inventory.GetItemCountEffective(DLC3Content.Items.SpeedOnPickup);
                    // The item count is read a second time after the guard.
                    // Modules.Utils.GetStackedStats turns the base value, the stack value and that
                    // count into the amount of barrier added.
                    self.healthComponent.AddBarrier(Modules.Utils.GetStackedStats(Configs.UncommonConfigs.compulsionBarrier.Value, Configs.UncommonConfigs.compulsionBarrierStack.Value, itemCount));
                }
                orig(self, pickupClass);
            }
            /// <summary>
            /// Finds the local that stores the SpeedOnPickup buff count, then the next 0.03 literal
            /// that is directly followed by a load of that local, and replaces the literal with the
            /// configured stat value. This changes the value that each buff stack is multiplied by.
            /// </summary>
            public void IL_CompulsionStats(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int buffCountLoc = -1;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdsfld(typeof(DLC3Content.Buffs), "SpeedOnPickup"),
                    x => x.MatchCall(typeof(CharacterBody), "GetBuffCount"),
                    x => x.MatchStloc(out buffCountLoc)))
                {
                    if (c.TryGotoNext(
                        x => x.MatchLdcR4(0.03f),
                        x => x.MatchLdloc(buffCountLoc)))
                    {
                        // The two-predicate match without MoveType.After leaves the cursor before
                        // the ldc.r4, so c.Next is the literal and not the ldloc.
                        c.Next.Operand = Configs.UncommonConfigs.compulsionStats.Value;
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
            /// Captures the local holding the Missile item count, then finds the damage computed as
            /// 3 times that count and stored to a second local. Right after that store, the emitted
            /// code overwrites the same local with the configured stacked value, so the game's
            /// product is computed but never used.
            /// </summary>
            public void IL_ProcessAtG(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int itemCountLoc = -1;
                int damageLoc = -1;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdloc(out _),
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "Missile"),
                    x => x.MatchCallvirt(typeof(Inventory), "GetItemCountEffective"),
                    x => x.MatchStloc(out itemCountLoc)))
                {
                    if (c.TryGotoNext(MoveType.After,
                        x => x.MatchLdcR4(3),
                        x => x.MatchLdloc(itemCountLoc),
                        x => x.MatchConvR4(),
                        x => x.MatchMul(),
                        x => x.MatchStloc(out damageLoc)))
                    {
                        // The emitted sequence loads the count, calls the delegate and stores the
                        // float. With count 2, the game's 3 × 2 = 6 is replaced by
                        // GetStackedStats(atgDamage, atgDamageStack, 2).
                        c.Emit(OpCodes.Ldloc, itemCountLoc);
                        c.EmitDelegate<Func<int, float>>((itemCount) =>
                        {
                            return Modules.Utils.GetStackedStats(Configs.UncommonConfigs.atgDamage.Value, Configs.UncommonConfigs.atgDamageStack.Value, itemCount);
                        });
                        c.Emit(OpCodes.Stloc, damageLoc);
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
            /// Works like IL_ProcessAtG but keyed on the FireRing count. The value stored from 3
            /// times that count is replaced by the configured stacked damage.
            /// </summary>
            public void IL_ProcessKjaros(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int itemCountLoc = -1;
                int damageLoc = -1;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdloc(out _),
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "FireRing"),
                    x => x.MatchCallvirt(typeof(Inventory), "GetItemCountEffective"),
                    x => x.MatchStloc(out itemCountLoc)))
                {
                    if (c.TryGotoNext(MoveType.After,
                        x => x.MatchLdcR4(3),
                        x => x.MatchLdloc(itemCountLoc),
                        x => x.MatchConvR4(),
                        x => x.MatchMul(),
                        x => x.MatchStloc(out damageLoc)))
                    {
                        c.Emit(OpCodes.Ldloc, itemCountLoc);
                        c.EmitDelegate<Func<int, float>>((itemCount) =>
                        {
                            return Modules.Utils.GetStackedStats(Configs.UncommonConfigs.kjaroDamage.Value, Configs.UncommonConfigs.kjaroDamageStack.Value, itemCount);
                        });
                        c.Emit(OpCodes.Stloc, damageLoc);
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
            /// Works like IL_ProcessAtG but keyed on the IceRing count, and the pattern looks for
            /// the 2.5 literal in place of 3. The stored product is then overwritten with the
            /// configured stacked damage.
            /// </summary>
            public void IL_ProcessRunalds(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int itemCountLoc = -1;
                int damageLoc = -1;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdloc(out _),
                    x => x.MatchLdsfld(typeof(RoR2Content.Items), "IceRing"),
                    x => x.MatchCallvirt(typeof(Inventory), "GetItemCountEffective"),
                    x => x.MatchStloc(out itemCountLoc)))
                {
                    if (c.TryGotoNext(MoveType.After,
                        x => x.MatchLdcR4(2.5f),
                        x => x.MatchLdloc(itemCountLoc),
                        x => x.MatchConvR4(),
                        x => x.MatchMul(),
                        x => x.MatchStloc(out damageLoc)))
                    {
                        c.Emit(OpCodes.Ldloc, itemCountLoc);
                        c.EmitDelegate<Func<int, float>>((itemCount) =>
                        {
                            return Modules.Utils.GetStackedStats(Configs.UncommonConfigs.runaldDamage.Value, Configs.UncommonConfigs.runaldDamageStack.Value, itemCount);
                        });
                        c.Emit(OpCodes.Stloc, damageLoc);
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
            /// Finds where the game raises 0.85 to the item count with Mathf.Pow and stores it,
            /// then overwrites that stored value with a multiplier from the delegate. The
            /// delegate's result no longer comes from Pow.
            /// </summary>
            public void IL_EquipmentScale(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int itemCountLoc = -1;
                int cooldownScaleLoc = -1;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdcR4(0.85f),
                    x => x.MatchLdloc(out itemCountLoc),
                    x => x.MatchConvR4(),
                    x => x.MatchCall(typeof(Mathf), "Pow"),
                    x => x.MatchStloc(out cooldownScaleLoc)))
                {
                    c.Emit(OpCodes.Ldloc, itemCountLoc);
                    c.EmitDelegate<Func<int, float>>((itemCount) =>
                    {
                        // Each stack adds 0.15 to a budget that is used in 0.3 chunks, and each
                        // chunk counts half as much as the one before. Count 0 returns 1. Count 1
                        // gives 1 − 0.15 = 0.85. Count 3 gives 1 − 0.3 − 0.15/2 = 0.625. The
                        // result approaches but never reaches 0.4.
                        float multiplier = 1;
                        float stepLeft = 0.15f * itemCount;
                        int divider = 1;
                        int x;
                        for (x = 1; stepLeft > 0; x = x + 1)
                        {
                            // The last chunk is clamped to whatever is left of the budget, so only
                            // a partial chunk is taken off.
                            float step = UnityEngine.Mathf.Min(0.3f, stepLeft);
                            multiplier -= step / divider;
                            stepLeft -= 0.3f;
                            divider *= 2;
                        }
                        return multiplier;
                    });
                    c.Emit(OpCodes.Stloc, cooldownScaleLoc);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }
            /// <summary>
            /// Finds the KillMoveSpeed buff field load and then searches backwards for the nearest
            /// 0.25 literal before it, setting that literal to 0. The per-buff value it feeds then
            /// adds nothing.
            /// </summary>
            public void IL_HarpoonRecalcStats(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int loc1 = -1;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdsfld(typeof(DLC1Content.Buffs), "KillMoveSpeed")))
                {
                    // TryGotoPrev leaves the cursor before the matched literal, so c.Next is the
                    // ldc.r4 being changed.
                    if (c.TryGotoPrev(
                        x => x.MatchLdcR4(0.25f)))
                    {
                        c.Next.Operand = 0f;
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
            /// After the MoveSpeedOnKill field load, this finds the next local store and then emits
            /// a store of 0 to that local. Any code after this point in the method reads a count of
            /// zero, whatever the inventory holds.
            /// </summary>
            public void IL_HarpoonDeath(MonoMod.Cil.ILContext il)
            {
                ILCursor c = new ILCursor(il);
                int itemCountLoc = -1;
                if (c.TryGotoNext(MoveType.After,
                    x => x.MatchLdsfld(typeof(DLC1Content.Items), "MoveSpeedOnKill")))
                {
                    if (c.TryGotoNext(MoveType.After,
                        x => x.MatchStloc(out itemCountLoc)))
                    {
                        c.Emit(OpCodes.Ldc_I4_0);
                        c.Emit(OpCodes.Stloc, itemCountLoc);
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
            /// This On-hook replaces Start and never calls orig, so the game's Start body does not
            /// run for this behaviour.
            /// </summary>
            private void RemoveOldTransmitterBehaviour1(On.RoR2.TeleportOnLowHealthBehavior.orig_Start orig, TeleportOnLowHealthBehavior self)
            {

            }
            /// <summary>
            /// This replaces TryAdd without calling orig, so the behaviour's TryAdd does nothing.
            /// </summary>
            private void RemoveOldTransmitterBehaviour2(On.RoR2.TeleportOnLowHealthBehavior.orig_TryAdd orig, TeleportOnLowHealthBehavior self)
            {

            }
            /// <summary>
            /// This replaces Update without calling orig, so no per-frame logic of the behaviour
            /// runs.
            /// </summary>
            private void RemoveOldTransmitterBehaviour3(On.RoR2.TeleportOnLowHealthBehavior.orig_Update orig, TeleportOnLowHealthBehavior self)
            {

            }
            /// <summary>
            /// Always returns false and never calls orig, whatever health component, item count or
            /// free-use flag is passed in.
            /// </summary>
            private static bool RemoveOldTransmitterBehaviour4(Func<HealthComponent, int, bool, bool> orig, HealthComponent healthComponent, int itemCount, bool isFreeUse = false)
            {
                return false;
            }
            /// <summary>
            /// This replaces OnDisable without calling orig, so nothing from the original Start
            /// needs to be undone here.
            /// </summary>
            private void RemoveOldTransmitterBehaviour5(On.RoR2.TeleportOnLowHealthBehavior.orig_OnDisable orig, TeleportOnLowHealthBehavior self)
            {
                
            }
        }
    }
}
