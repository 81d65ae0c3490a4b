/*
 * Rewrites several legendary item behaviours through IL and On hooks: each IL method walks its
 * target's instructions with an ILCursor, matches a known instruction pattern, then swaps a
 * constant, overwrites a local or jumps past vanilla code, logging an error with the method name
 * when a pattern is not found. The desk plant rework spans four hooks: the kill hook tags the
 * spawned ward with its killer, the enter and update hooks set radius and lifetime from config,
 * and the heal hook hurts enemies and scales ally healing by how many it hit. CreateSonorousPrefab
 * must run before CreateSonorousSpawnCard, since the card stores the prefab. The stage start and
 * inventory hooks keep sonorousCount and Main.sonorousDrops in step with players'
 * ItemDropChanceOnKill stacks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using GalvoVel.Modules;
using EntityStates;
using HG;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using R2API;
using RoR2;
using RoR2.Navigation;
using RoR2.Skills;
using RoR2BepInExPack.GameAssetPathsBetter;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;

namespace GalvoVel.Changes {

    public partial class BaseItemChanges {
        public partial class LegendaryItemChanges {

            /// <summary>
            /// Places a delegate on the path the brtrue after the novaOnHeal load falls through to
            /// (the value being zero). The delegate adds the hooked method's first argument to
            /// devilOrbHealPool, then branches to the brtrue's own target, so both paths rejoin at
            /// that label and the vanilla instructions in between are skipped.
            /// </summary>
            public void IL_OpinionHeal(ILContext il) {
                ILCursor cursor = new ILCursor(il);
                MoveType after = MoveType.After;
                ILLabel label = cursor.DefineLabel();
                if(cursor.TryGotoNext(after, 
                x => x.MatchLdarg(0), 
                x => x.MatchLdflda(out _), 
                x => x.MatchLdfld<HealthComponent.ItemCounts>("novaOnHeal"))) {
                    if(cursor.TryGotoNext(after, x => x.MatchBrtrue(out label))) {
                        cursor.Emit(OpCodes.Ldarg_0);
                        cursor.Emit(OpCodes.Ldarg_1);
                        cursor.EmitDelegate<Action<HealthComponent, float>>((self, amount) => {
                            // The pool is capped at fullCombinedHealth; for example, pool 80,
                            // amount 50 and combined health 100 give min(130, 100) = 100.
                            self.devilOrbHealPool = Mathf.Min(self.devilOrbHealPool + amount, self.fullCombinedHealth);
                        });
                        // Without this jump, the vanilla instructions between the brtrue and its
                        // target would still run after the delegate.
                        cursor.Emit(OpCodes.Br, label);
                    }
                    else {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                }
                else {
                    // A failed first match leaves the method unchanged, and the numbered message
                    // tells which of the two searches missed.
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
            }

            /// <summary>
            /// Makes two changes. The first match finds a 2.5 constant followed by a novaOnHeal
            /// load and turns that constant into 0. The second finds a 2.5 being stored into a
            /// local and overwrites that local with a config-based value.
            /// </summary>
            public void IL_OpinionUpdate(ILContext il) {
                ILCursor cursor = new ILCursor(il);
                MoveType after = MoveType.After;
                int damageLocal = -1;
                if(cursor.TryGotoNext(x => x.MatchLdcR4(2.5f), 
                x => x.MatchLdarg(0), 
                x => x.MatchLdflda(out _), 
                x => x.MatchLdfld<HealthComponent.ItemCounts>("novaOnHeal"))) {
                    // The search used the default move type, so Next is the matched ldc.r4 itself
                    // and its operand is changed in place.
                    cursor.Next.Operand = 0f;
                    // Moving after the stloc lets the emitted code overwrite the local immediately
                    // after vanilla stores 2.5 into it.
                    if(cursor.TryGotoNext(after, x => x.MatchLdcR4(2.5f), x => x.MatchStloc(out damageLocal))) {
                        cursor.Emit(OpCodes.Ldarg_0);
                        cursor.EmitDelegate<Func<HealthComponent, float>>((self) => {
                            // Both config values are multiplied by 10 before stacking. The
                            // stacking rule itself comes from Utils.GetStackedStats, with the
                            // novaOnHeal count as the number of stacks.
                            return Utils.GetStackedStats(Configs.LegendaryConfigs.opinionDamage.Value * 10, Configs.LegendaryConfigs.opinionDamageStack.Value * 10, self.itemCounts.novaOnHeal);
                        });
                        cursor.Emit(OpCodes.Stloc, damageLocal);
                    }
                    else {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                }
                else {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
            }

            /// <summary>
            /// Records the killer on a spawned desk plant. After the Plant count is read from the
            /// inventory held in inventoryLocal, the code finds the next dup and steps back before
            /// it. It then duplicates the stack value the vanilla dup copies, and a delegate takes
            /// that copy with the hooked method's first argument as a DamageReport.
            /// </summary>
            public void IL_DeskPlantKill(ILContext il) {
                ILCursor cursor = new ILCursor(il);
                MoveType after = MoveType.After;
                int inventoryLocal = -1;
                if(cursor.TryGotoNext(after, 
                x => x.MatchLdloc(out inventoryLocal), 
                x => x.MatchLdsfld(typeof(RoR2Content.Items), "Plant"), 
                x => x.MatchCallvirt<Inventory>("GetItemCountEffective"))) {
                    if(cursor.TryGotoNext(after, x => x.MatchDup())) {
                        // Inserting the extra dup before the vanilla dup means the delegate
                        // consumes only its own copy, leaving the stack exactly as vanilla
                        // expects.
                        cursor.Index -= 1;
                        cursor.Emit(OpCodes.Dup);
                        cursor.Emit(OpCodes.Ldarg_1);
                        cursor.EmitDelegate<Action<GameObject, DamageReport>>((plantObject, report) => {
                            DeskPlantToken token = plantObject.GetComponent<DeskPlantToken>();
                            // Objects without a DeskPlantToken are left alone.
                            if(token) token.ownerBody = report.attackerBody;
                        });
                    }
                    else {
                        Log.Error(il.Method.Name + " Hook 1 failed!");
                    }
                }
                else {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            /// <summary>
            /// The radius is set before orig runs, so vanilla entry code already sees the config
            /// value scaled by itemCount. The controller is fetched here because it is read before
            /// orig assigns anything.
            /// </summary>
            public void OnDeskPlantEnter(On.RoR2.DeskPlantController.MainState.orig_OnEnter orig, DeskPlantController.MainState self) {
                self.controller = self.GetComponent<DeskPlantController>();
                self.controller.healingRadius = Utils.GetStackedStats(Configs.LegendaryConfigs.plantRadius.Value, Configs.LegendaryConfigs.plantRadiusStack.Value, self.controller.itemCount);
                orig(self);
            }

            /// <summary>
            /// orig is never called, so this fully replaces the update. Age advances by
            /// Time.deltaTime each call, and on the server the plant enters DeathState once age
            /// reaches the stacked duration from config. The hook reads self.controller, which
            /// relies on OnDeskPlantEnter having set it.
            /// </summary>
            public void OnDeskPlantUpdate(On.RoR2.DeskPlantController.MainState.orig_FixedUpdate orig, DeskPlantController.MainState self) {
                self.fixedAge += Time.deltaTime;
                if(NetworkServer.active && self.fixedAge >= Utils.GetStackedStats(Configs.LegendaryConfigs.plantDuration.Value, Configs.LegendaryConfigs.plantDurationStack.Value, self.controller.itemCount)) {
                    self.outer.SetNextState(new DeskPlantController.DeathState());
                    return;
                }
            }

            /// <summary>
            /// Wards carrying a DeskPlantToken get the custom damage-and-heal behaviour instead of
            /// the original. Every other HealingWard falls back to orig.
            /// </summary>
            public void OnDeskPlantHeal(On.RoR2.HealingWard.orig_HealOccupants orig, HealingWard self) {
                if(self.gameObject.GetComponent<DeskPlantToken>()) {
                    CharacterBody owner = self.gameObject.GetComponent<DeskPlantToken>().ownerBody;
                    int hits = 0;
                    // The hurt box list is rented from a pool and returned when the using block
                    // ends.
                    using(CollectionPool<HurtBox, List<HurtBox>>.RentCollection(out List<HurtBox> hurtBoxesList)) {
                        SphereSearch sphereSearch = new SphereSearch();
                        sphereSearch.origin = self.transform.position;
                        sphereSearch.mask = LayerIndex.entityPrecise.mask;
                        sphereSearch.radius = self.radius;
                        sphereSearch.RefreshCandidates();
                        // Only teams hostile to the ward's team are kept, and only one hurt box
                        // per entity, so an enemy with several boxes adds one to hits.
                        sphereSearch.FilterCandidatesByHurtBoxTeam(TeamMask.GetEnemyTeams(self.teamFilter.teamIndex));
                        sphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                        sphereSearch.OrderCandidatesByDistance();
                        sphereSearch.GetHurtBoxes(hurtBoxesList);
                        foreach(HurtBox hurtBox in hurtBoxesList) {
                            // hits is counted before the server check, so it reflects every enemy
                            // in range whether or not damage is applied on this side.
                            hits++;
                            if(NetworkServer.active) {
                                // Damage is teamlessDamageCoefficient × plantDamage × 12 / 2. For
                                // example, coefficient 1 and plantDamage 2 give 12. The damage is
                                // NonLethal, uses a 0.5 proc coefficient, and credits the plant
                                // object as attacker.
                                DamageInfo damageInfo = new DamageInfo {
                                    attacker = self.gameObject,
                                    inflictedHurtbox = hurtBox,
                                    position = hurtBox.transform.position,
                                    damage = Run.instance.teamlessDamageCoefficient * Configs.LegendaryConfigs.plantDamage.Value * 12f / 2,
                                    procCoefficient = 0.5f,
                                    crit = false,
                                    damageColorIndex = DamageColorIndex.Electrocution,
                                    procChainMask = default(ProcChainMask),
                                    damageType = new DamageTypeCombo(DamageType.NonLethal, DamageTypeExtended.Generic, DamageSource.NoneSpecified)
                                };
                                hurtBox.healthComponent.TakeDamage(damageInfo);
                            }
                        }
                    }
                    ReadOnlyCollection<TeamComponent> teamMembers = TeamComponent.GetTeamMembers(self.teamFilter.teamIndex);
                    // Comparing squared distance to the squared radius avoids a square root for
                    // each team member.
                    float radiusSquared = self.radius * self.radius;
                    Vector3 position = self.transform.position;
                    for(int j = 0; j < teamMembers.Count; j++) {
                        if((teamMembers[j].transform.position - position).sqrMagnitude <= radiusSquared) {
                            HealthComponent healthComponent = teamMembers[j].GetComponent<HealthComponent>();
                            if(healthComponent) {
                                // The heal is a halved fraction of fullHealth that grows per enemy
                                // hit. For example, plantHeal 0.02, plantDamageHeal 0.01, 3 hits
                                // and 1000 health give 1000 × (0.02 + 0.03) / 2 = 25.
                                float healAmount = healthComponent.fullHealth * (Configs.LegendaryConfigs.plantHeal.Value + Configs.LegendaryConfigs.plantDamageHeal.Value * hits) / 2;
                                // Zero or negative results skip the Heal call.
                                if(healAmount > 0f) {
                                    healthComponent.Heal(healAmount, default(ProcChainMask), true);
                                }
                            }
                        }
                    }
                }
                else {
                    orig(self);
                }
            }

            /// <summary>
            /// Right after the AlienHead count is stored into its local, 0 is written over it, so
            /// the rest of the hooked method sees no AlienHead stacks.
            /// </summary>
            public void IL_RemoveAlienStats(ILContext il) {
                ILCursor cursor = new ILCursor(il);
                int alienHeadCountLocal = -1;
                if(cursor.TryGotoNext(MoveType.After,
                x => x.MatchLdsfld(typeof(RoR2Content.Items), "AlienHead"), 
                x => x.MatchCallvirt<Inventory>("GetItemCountEffective"),
                x => x.MatchStloc(out alienHeadCountLocal))
                ) {
                    cursor.Emit(OpCodes.Ldc_I4_0);
                    cursor.Emit(OpCodes.Stloc, alienHeadCountLocal);
                }
                else {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            /// <summary>
            /// Clones the boss shrine into a free shrine with its own tokens, materials and
            /// SonorousWhispersController in place of the vanilla shrine behaviours. The result is
            /// stored in sonorousShrinePrefab for the spawn card.
            /// </summary>
            private void CreateSonorousPrefab() {
                sonorousShrinePrefab = Addressables.LoadAssetAsync<GameObject>(RoR2_Base_ShrineBoss.ShrineBoss_prefab).WaitForCompletion().InstantiateClone("BraleriaSonorousShrinePrefab");
                
                LanguageAPI.Add("BRALERIA_SHRINE_SONOROUS_NAME", "Shrine of Whispers");
                LanguageAPI.Add("BRALERIA_SHRINE_SONOROUS_CONTEXT", "Pray to Shrine of Whispers");
                LanguageAPI.Add("BRALERIA_SHRINE_SONOROUS_DESCRIPTION", "Summons an elite boss monster nearby.");
                LanguageAPI.Add("BRALERIA_SHRINE_SONOROUS_USE_MESSAGE", "<style=cShrine>The whispers answer your call...</style>");
                LanguageAPI.Add("BRALERIA_SHRINE_SONOROUS_USE_MESSAGE_1P", "<style=cShrine>The whispers answer your call...</style>");
                LanguageAPI.Add("BRALERIA_SHRINE_SONOROUS_USE_MESSAGE_2P", "<style=cShrine>The whispers answer your call...</style>");

                var greenMat = Addressables.LoadAssetAsync<Material>(RoR2_Base_Titan.matTitanGold_mat).WaitForCompletion();
                var blueMat = Addressables.LoadAssetAsync<Material>(RoR2_Base_ShrineGoldshoresAccess.matShrineGoldshoresAccessSymbol_mat).WaitForCompletion();
                var yellowMat = Addressables.LoadAssetAsync<Material>(RoR2_DLC2_lemuriantemple_Assets.matLTCrystal_mat).WaitForCompletion();

                // Renderers whose string form contains "Symbol" get blueMat; all others get
                // greenMat.
                foreach(var meshRenderer in sonorousShrinePrefab.GetComponentsInChildren<MeshRenderer>()) {
                    if(meshRenderer.ToString().Contains("Symbol")) {
                        meshRenderer.material = blueMat;
                    }
                    else {
                        meshRenderer.material = greenMat;
                    }
                }

                // Each vanilla shrine behaviour is removed only if the clone has it, so the same
                // code works whichever of them are present.
                if(sonorousShrinePrefab.GetComponent<ShrineHealingBehavior>()) GameObject.DestroyImmediate(sonorousShrinePrefab.GetComponent<ShrineHealingBehavior>());
                if(sonorousShrinePrefab.GetComponent<ShrineColossusAccessBehavior>()) GameObject.DestroyImmediate(sonorousShrinePrefab.GetComponent<ShrineColossusAccessBehavior>());
                if(sonorousShrinePrefab.GetComponent<ShrineBossBehavior>()) GameObject.DestroyImmediate(sonorousShrinePrefab.GetComponent<ShrineBossBehavior>());
                sonorousShrinePrefab.AddComponent<SonorousWhispersController>();

                var purchaseInteraction = sonorousShrinePrefab.GetComponent<PurchaseInteraction>();
                if(purchaseInteraction) {
                    purchaseInteraction.contextToken = "BRALERIA_SHRINE_SONOROUS_CONTEXT";
                    // No cost type, zero cost and no difficulty scaling keep the shrine free on
                    // every stage.
                    purchaseInteraction.costType = CostTypeIndex.None;
                    purchaseInteraction.cost = 0;
                    purchaseInteraction.isShrine = true;
                    purchaseInteraction.automaticallyScaleCostWithDifficulty = false;
                    purchaseInteraction.displayNameToken = "BRALERIA_SHRINE_SONOROUS_NAME";
                }

                var inspectDef = ScriptableObject.CreateInstance<InspectDef>();
                var inspectInfo = new RoR2.UI.InspectInfo();
                inspectInfo.DescriptionToken = "BRALERIA_SHRINE_SONOROUS_DESCRIPTION";
                inspectInfo.TitleToken = "BRALERIA_SHRINE_SONOROUS_NAME";
                inspectInfo.Visual = Addressables.LoadAssetAsync<Sprite>(RoR2_Base_Common_MiscIcons.texShrineIconOutlined_png).WaitForCompletion();
                inspectDef.Info = inspectInfo;
                // Every inspect provider in the hierarchy shares the single InspectDef built
                // above.
                foreach(var inspectInfoComponent in sonorousShrinePrefab.GetComponentsInChildren(typeof(GenericInspectInfoProvider))) {
                    var genericInspectInfo = (GenericInspectInfoProvider)inspectInfoComponent;
                    genericInspectInfo.InspectInfo = inspectDef;
                }

                foreach(var specialObjectAttributesComponent in sonorousShrinePrefab.GetComponentsInChildren(typeof(SpecialObjectAttributes))) {
                    var specialObjectAttributes = (SpecialObjectAttributes)specialObjectAttributesComponent;
                    // Nulling these lists and clearing the breakout name leaves nothing for
                    // special object handling to disable or detach. The name and portrait are
                    // taken from the shrine's token and icon.
                    specialObjectAttributes.behavioursToDisable = null;
                    specialObjectAttributes.breakoutStateMachineName = "";
                    specialObjectAttributes.childObjectsToDisable = null;
                    specialObjectAttributes.objectsToDetach = null;
                    specialObjectAttributes.renderersToDisable = null;
                    specialObjectAttributes.bestName = "BRALERIA_SHRINE_SONOROUS_NAME";
                    specialObjectAttributes.portraitIcon = inspectInfo.Visual.texture;
                }
            }

            /// <summary>
            /// Builds the card that OnSonorousPopulateScene spawns directly. forbiddenFlags keep
            /// the shrine off nodes marked NoChestSpawn or NoShrineSpawn, and occupyPosition with
            /// Golem hull reserves its spot.
            /// </summary>
            private void CreateSonorousSpawnCard() {
                InteractableSpawnCard interactableSpawnCard = ScriptableObject.CreateInstance<InteractableSpawnCard>();
                interactableSpawnCard.name = "iscBraleriaSonorousShrineSpawnCard";
                interactableSpawnCard.directorCreditCost = 0;
                interactableSpawnCard.prefab = sonorousShrinePrefab;
                interactableSpawnCard.sendOverNetwork = true;
                interactableSpawnCard.maxSpawnsPerStage = 0;
                interactableSpawnCard.forbiddenFlags = NodeFlags.NoChestSpawn | NodeFlags.NoShrineSpawn;
                interactableSpawnCard.occupyPosition = true;
                interactableSpawnCard.hullSize = HullClassification.Golem;
                sonorousShrineSpawnCard = interactableSpawnCard;
            }

            /// <summary>
            /// Jumps straight to the label the vanilla ble takes when the ItemDropChanceOnKill
            /// count is zero or less. As a result, the guarded block never runs, whatever the stack
            /// count.
            /// </summary>
            public void IL_RemoveSonorousKill(ILContext il) {
                ILCursor cursor = new ILCursor(il);
                ILLabel label = cursor.DefineLabel();
                if(cursor.TryGotoNext(MoveType.After, 
                x => x.MatchLdsfld(typeof(DLC2Content.Items), "ItemDropChanceOnKill"),
                x => x.MatchCallvirt<Inventory>("GetItemCountEffective"),
                x => x.MatchLdcI4(0),
                x => x.MatchBle(out label))
                ) {
                    cursor.Emit(OpCodes.Br, label);
                }
                else {
                    Log.Error(il.Method.Name + " Hook 1 failed!");
                }
            }

            public void OnSonorousPopulateScene(On.RoR2.SceneDirector.orig_PopulateScene orig, SceneDirector self) {
                // orig runs first, so the shrines are placed after vanilla population.
                orig(self);
                if(SceneInfo.instance.countsAsStage || SceneInfo.instance.sceneDef.allowItemsToSpawnObjects) {
                    // A fresh generator seeded from the director's rng ties shrine placement to
                    // the scene's seed.
                    Xoroshiro128Plus placementRng = new Xoroshiro128Plus(self.rng.nextUlong);
                    int drops = 0;
                    foreach(CharacterMaster characterMaster in CharacterMaster.readOnlyInstancesList) {
                        // Counts every CharacterMaster, player or not, that holds at least one
                        // stack; stack size is ignored. For example, masters with 3 and 1 stacks
                        // give two placement attempts.
                        if(characterMaster.inventory.GetItemCountEffective(DLC2Content.Items.ItemDropChanceOnKill) > 0) drops++;
                    }
                    for(int i = 0; i < drops; i++) {
                        // Placement is random, and an attempt that returns no object is not
                        // retried.
                        DirectorCore.instance.TrySpawnObject(new DirectorSpawnRequest(sonorousShrineSpawnCard, new DirectorPlacementRule {
                            placementMode = DirectorPlacementRule.PlacementMode.Random
                        }, placementRng));
                    }
                }
            }

            /// <summary>
            /// On the server, sums ItemDropChanceOnKill stacks across player-controlled bodies
            /// only. It sets both Main.sonorousDrops and sonorousCount to that total, giving
            /// OnSonorousChanged its baseline. Unlike OnSonorousPopulateScene, this counts stacks
            /// rather than owners.
            /// </summary>
            public void OnSonorousStart(Stage stage) {
                if(NetworkServer.active) {
                    int drops = 0;
                    foreach(var body in CharacterBody.instancesList) {
                        if(body != null && body.inventory != null) {
                            if(!body.isPlayerControlled) continue;
                            drops += body.inventory.GetItemCountEffective(DLC2Content.Items.ItemDropChanceOnKill);
                        }
                    }
                    Main.sonorousDrops = drops;
                    sonorousCount = drops;
                }
            }

            /// <summary>
            /// Recounts the same player total on any inventory change and applies only the
            /// difference; the inventory argument itself is not read. For example, sonorousCount 3
            /// and a new total of 5 add 2 to both counters. Main.sonorousDrops is shifted rather
            /// than reset, so any gap between it and sonorousCount carries over.
            /// </summary>
            public void OnSonorousChanged(Inventory inventory) {
                if(NetworkServer.active) {
                    int drops = 0;
                    foreach(var body in CharacterBody.instancesList) {
                        if(body != null && body.inventory != null) {
                            if(!body.isPlayerControlled) continue;
                            drops += body.inventory.GetItemCountEffective(DLC2Content.Items.ItemDropChanceOnKill);
                        }
                    }
                    int dropChange = drops - sonorousCount;
                    if(dropChange != 0) {
                        Main.sonorousDrops += dropChange;
                        sonorousCount += dropChange;
                        Log.Message(sonorousCount + " " + Main.sonorousDrops);
                    }
                }
            }

            /// <summary>
            /// Replaces two float constants with config values, matched by value alone. The first
            /// ldc.r4 2 in the method becomes teslaDamage, and the first 35 after it becomes
            /// teslaRange.
            /// </summary>
            public void IL_TeslaUpdate(ILContext il) {
                ILCursor cursor = new ILCursor(il);
                MoveType after = MoveType.After;
                if(cursor.TryGotoNext(after, 
                x => x.MatchLdcR4(2f))) {
                    // Stepping back one after an After move makes Next the matched constant, so
                    // its operand is replaced in place.
                    cursor.Index -= 1;
                    cursor.Next.Operand = Configs.LegendaryConfigs.teslaDamage.Value;
                    if(cursor.TryGotoNext(after, x => x.MatchLdcR4(35f))) {
                        cursor.Index -= 1;
                        cursor.Next.Operand = Configs.LegendaryConfigs.teslaRange.Value;
                    }
                    else {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                }
                else {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
            }

            /// <summary>
            /// The first match captures the local holding the Dagger count. The second finds
            /// vanilla storing 1.5 × count into another local and overwrites it with
            /// Utils.GetStackedStats of the dagger config values for the same count.
            /// </summary>
            public void IL_DaggerDeath(ILContext il) {
                ILCursor cursor = new ILCursor(il);
                MoveType after = MoveType.After;
                int daggerCountLocal = -1;
                int daggerDamageLocal = -1;
                if(cursor.TryGotoNext(after,
                x => x.MatchLdloc(out _),
                x => x.MatchLdsfld(typeof(RoR2Content.Items), "Dagger"),
                x => x.MatchCallvirt<Inventory>("GetItemCountEffective"),
                x => x.MatchStloc(out daggerCountLocal))
                ) {
                    if(cursor.TryGotoNext(after, 
                    x => x.MatchLdcR4(1.5f),
                    x => x.MatchLdloc(daggerCountLocal),
                    x => x.MatchConvR4(),
                    x => x.MatchMul(),
                    x => x.MatchStloc(out daggerDamageLocal))) {
                        cursor.Emit(OpCodes.Ldloc, daggerCountLocal);
                        cursor.EmitDelegate<Func<int, float>>((itemCount) => {
                            return Utils.GetStackedStats(Configs.LegendaryConfigs.daggerDamage.Value, Configs.LegendaryConfigs.daggerDamageStack.Value, itemCount);
                        });
                        cursor.Emit(OpCodes.Stloc, daggerDamageLocal);
                    }
                    else {
                        Log.Error(il.Method.Name + " Hook 1.2 failed!");
                    }
                }
                else {
                    Log.Error(il.Method.Name + " Hook 1.1 failed!");
                }
            }

            public void OnNetworkSendToPool(On.RoR2.SharedSufferingManager.orig_SendToDamagePool orig, SharedSufferingManager self, DamageReport report) {
                // The configured value is written to _damageSentToPool before every call to the
                // original.
                self._damageSentToPool = Configs.LegendaryConfigs.networkDamage.Value;
                orig(self, report);
            }
        }
    }
}
