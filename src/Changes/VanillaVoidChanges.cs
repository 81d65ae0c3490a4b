/*
 * Rebalances four items from the vanillaVoid mod by rewriting or replacing their methods at
 * runtime and by overriding their description text from VoidConfigs. Initialize checks each item's
 * enable setting. For each enabled item it installs the hook and writes the new text, and it
 * creates the dread buff before the burden hooks that read it. IL_CryoAoe and IL_VVProcessHit
 * splice delegates into existing IL, while the burden hooks replace their targets outright and
 * DreadExecuteThreshold raises the execute threshold of any body carrying DreadBuff. The lotus and
 * burden code keep per-object state on components (LotusHandler, ExeToken) and reuse sphere
 * searches and hurt box buffers that must be cleared after each pass.
 */
using static GalvoVel.Changes.Configs;
using HarmonyLib;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using R2API;
using RoR2;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using static vanillaVoid.Items.CrystalLotus;
using MonoMod.Utils;
using UnityEngine.Events;
using RoR2BepInExPack;

namespace GalvoVel.Changes {
    public static class VanillaVoidChanges {

        /// <summary>
        /// The hook objects are held in static fields so they stay referenced after Initialize
        /// returns; a MonoMod hook takes effect as soon as it is constructed.
        /// </summary>
        static ILHook cryoHook;
        static Hook cryoConfigHook;

        static ILHook lotusNovaHook;
        static GameObject lotusClapEffect;

        static Hook burdenDeathHook;
        static Hook burdenExecuteHook;

        public static void Initialize() {
            // Each block reads its enable setting only when Initialize runs, so a disabled item
            // gets neither its hook nor its new text.
            if (VoidConfigs.coolantEnable.Value) {
                MethodInfo methodInfo = AccessTools.Method(typeof(vanillaVoid.Items.CryoCanister), "CryoAoe2");
                // The ILHook rewrites CryoAoe2 through IL_CryoAoe, which replaces the radius, the
                // damage and the frost application inside that method.
                cryoHook = new ILHook(methodInfo, IL_CryoAoe);

                string radiusStack = Modules.Utils.GetStackDesc(VoidConfigs.coolantRadiusStack.Value, "m");
                string durationStack = Modules.Utils.GetStackDesc(VoidConfigs.coolantDurationStack.Value, "s");
                // Fractions are scaled to percentages for display, so a coolantDamage of 1.5 is
                // shown as 150%.
                string damageStack = Modules.Utils.GetStackDesc(VoidConfigs.coolantDamageStack.Value * 100, "%");
                string coolantDesc = $"Killing an enemy inflicts <style=cIsUtility>{VoidConfigs.coolantFrostCount.Value} stacks of Frost</style> on all enemies within <style=cIsUtility>{VoidConfigs.coolantRadius.Value}m{radiusStack}</style> for <style=cIsUtility>{VoidConfigs.coolantDuration.Value}s{durationStack}</style>, dealing <style=cIsDamage>{VoidConfigs.coolantDamage.Value * 100}%{damageStack}</style> base damage. <style=cIsUtility>Frost</style> causes enemies to <style=cIsDamage>Freeze</style> after <style=cIsUtility>6 stacks</style>. <style=cIsVoid>Corrupts all Gasoline</style>.";
                // AddOverlay replaces the text shown for this language token, leaving the item's
                // own definition as it is.
                LanguageAPI.AddOverlay("VV_ITEM_CRYOCANISTER_ITEM_DESCRIPTION", coolantDesc);

                string coolantPickup = $"Killing enemies damages surrounding enemies and inflicts frost. <style=cIsVoid>Corrupts all Gasoline</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_CRYOCANISTER_ITEM_PICKUP", coolantPickup);
            }

            if (VoidConfigs.lotusEnable.Value) {
                MethodInfo methodInfo = AccessTools.Method(typeof(vanillaVoid.Items.CrystalLotus), "CrystalLotusNova");
                lotusNovaHook = new ILHook(methodInfo, IL_LotusNova);

                string lotusDesc = $"At the start of each <style=cIsDamage>teleporter event</style>, a <style=cIsUtility>slowing field</style> is generated that <style=cIsUtility>reduces enemy movement speed and projectile speed by 100%</style>. Slow effect decays over <style=cIsUtility>{VoidConfigs.lotusDuration.Value}s <style=cStack>(+{VoidConfigs.lotusDurationStack.Value}s per stack)</style></style>.";
                LanguageAPI.AddOverlay("VV_ITEM_BARRIERLOTUS_ITEM_DESCRIPTION", lotusDesc);

                string lotusPickup = $"Slows enemies and their projectiles during telporter events. <style=cIsVoid>Corrupts all Gasoline</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_BARRIERLOTUS_ITEM_PICKUP", lotusPickup);
            }

            if (VoidConfigs.coreEnable.Value) {
                // ProcessHitEnemy runs on every hit, so the delegate spliced in by IL_VVProcessHit
                // runs once per hit.
                IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_VVProcessHit;
                string durationStack = Modules.Utils.GetStackDesc(VoidConfigs.coreDurationStack.Value, "s");
                string coreCorruptDesc = $"<style=cIsUtility>{VoidConfigs.coreSlowChance.Value}%</style> chance on hit to apply <style=cIsDamage>slowing tar</style> for <style=cIsUtility>{VoidConfigs.coreDuration.Value}s</style>{durationStack}. <style=cIsUtility>Slow</style> effects also <style=cIsDamage>drown</style> enemies, dealing <style=cIsDamage>30%</style> <style=cStack>(+20% per stack)</style> base damage per <style=cIsUtility>10% slow</style>. <style=cIsVoid>Corrupts all Ignition Tanks</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_CORE_ITEM_DESCRIPTION", coreCorruptDesc);

                string coreCorruptPickup = $"Slowed enemies take damage over time. Chance to apply slowing tar on hit. <style=cIsVoid>Corrupts all Ignition Tanks</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_CORE_ITEM_PICKUP", coreCorruptPickup);
            }

            if (VoidConfigs.burdenEnable.Value) {
                // This must run before the hooks and the execute callback below, because all of
                // them read DreadBuff.
                CreateDreadBuff();
                MethodInfo methodInfo = AccessTools.Method(typeof(vanillaVoid.Items.ExeBlade), "ExeBladeExtraDeath");
                // OnBurdenDeath never calls orig, so ExeBladeExtraDeath's own body is replaced by
                // the wave in that handler.
                burdenDeathHook = new Hook(methodInfo, OnBurdenDeath);

                MethodInfo prepExecutionsMethod = AccessTools.Method(typeof(vanillaVoid.Items.SwordToken), "PrepExecutions");
                // OnBurdenPrepExecution likewise replaces PrepExecutions with the
                // NewBurdenExecution coroutine.
                burdenExecuteHook = new Hook(prepExecutionsMethod, OnBurdenPrepExecution);

                // R2API calls DreadExecuteThreshold during every execute check, which lets dread
                // lift a victim's threshold.
                R2API.ExecuteAPI.CalculateAdditiveExecuteThreshold += DreadExecuteThreshold;

                string damageStack = Modules.Utils.GetStackDesc(VoidConfigs.burdenDamageStack.Value * 100, "%");
                string radiusStack = Modules.Utils.GetStackDesc(VoidConfigs.burdenRadiusStack.Value, "m");
                string burdenCorruptDesc = $"Slaying an <style=cIsDamage>elite monster</style> releases a wave in a <style=cIsUtility>{VoidConfigs.burdenRadius.Value}m</style>{radiusStack} area around you, dealing <style=cIsDamage>{VoidConfigs.burdenDamage.Value * 100}%</style>{damageStack} base damage and inflicting <style=cIsVoid>dread</style> for <style=cIsUtility>{VoidConfigs.burdenDuration.Value}s</style>. Foes afflicted with <style=cIsVoid>dread</style> are <style=cIsHealth>instantly killed</style> below <style=cIsHealth>{VoidConfigs.burdenThreshold.Value * 100}% max hp</style>. <style=cIsVoid>Corrupts all Old Guillotines</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_EXEBLADE_ITEM_DESCRIPTION", burdenCorruptDesc);

                string burdenCorruptPickup = $"Killing elite monsters damages nearby enemies and executes them at low health. <style=cIsVoid>Corrupts all Old Guillotines</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_EXEBLADE_ITEM_PICKUP", burdenCorruptPickup);
            }
        }

        /// <summary>
        /// Stays null until CreateDreadBuff runs, which happens only when burdenEnable is on.
        /// </summary>
        public static BuffDef DreadBuff;
        static void CreateDreadBuff()
        {
            // Uses the blade icon from vanillaVoid's asset bundle tinted magenta; the other
            // arguments are passed to Buffs.AddNewBuff as given.
            DreadBuff = GalvoVel.Modules.Buffs.AddNewBuff("BraleriaDreadBuff", vanillaVoid.vanillaVoidPlugin.MainAssets.LoadAsset<Sprite>("bladeIcon512.png"), Color.magenta, false, true, false, false, false, false, false, BuffDef.Flags.None);
        }

        /// <summary>
        /// Writes the configured base and stacking values into the item's own config entries and
        /// then calls the original method, which reads them.
        /// </summary>
        static void OnCryoAoe(Action<vanillaVoid.Items.CryoCanister, DamageReport> orig, vanillaVoid.Items.CryoCanister self, DamageReport damageReport) {
            self.baseDamageAOE.Value = VoidConfigs.coolantDamage.Value;
            self.stackingDamageAOE.Value = VoidConfigs.coolantDamageStack.Value;
            self.aoeRangeBase.Value = VoidConfigs.coolantRadius.Value;
            self.aoeRangeStacking.Value = VoidConfigs.coolantRadiusStack.Value;
            orig(self, damageReport);
        }

        /// <summary>
        /// Makes three patches in order, each searching forward from where the previous one left
        /// the cursor: it overwrites the radius local, overwrites the damage local, and replaces
        /// the single frost buff call in the per-target loop.
        /// </summary>
        public static void IL_CryoAoe(ILContext il) {
            ILCursor c = new ILCursor(il);
            MoveType after = MoveType.After;

            int radiusLocal = -1;
            // Finds the read of aoeRangeStacking and then the next stloc, capturing that local's
            // index in radiusLocal, the local the method has just computed the radius into.
            if (c.TryGotoNext(after,
                x => x.MatchLdfld(typeof(vanillaVoid.Items.CryoCanister), "aoeRangeStacking"))) {
                if (c.TryGotoNext(after,
                    x => x.MatchStloc(out radiusLocal))) {
                    // Arguments 0 and 1 are the CryoCanister instance and the DamageReport, so the
                    // delegate can read the attacker's inventory.
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    c.EmitDelegate<Func<vanillaVoid.Items.CryoCanister, DamageReport, float>>((self, damageReport) => {
                        // The radius is rebuilt from coolantRadius, coolantRadiusStack and the
                        // attacker's effective item count.
                        return Modules.Utils.GetStackedStats(VoidConfigs.coolantRadius.Value, VoidConfigs.coolantRadiusStack.Value, damageReport.attackerBody.inventory.GetItemCountEffective(self.ItemDef));
                    });
                    // Storing into the same local right after the original store means all later
                    // code uses the configured radius.
                    c.Emit(OpCodes.Stloc, radiusLocal);
                }
                else {
                    // A failed TryGotoNext leaves the cursor where it was, so the later patches
                    // still search from that point.
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                }
            }
            else {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }

            int damageLocal = -1;
            // The same pattern as the radius patch, applied to the local computed from
            // stackingDamageAOE.
            if (c.TryGotoNext(after,
                x => x.MatchLdfld(typeof(vanillaVoid.Items.CryoCanister), "stackingDamageAOE"))) {
                if (c.TryGotoNext(after,
                    x => x.MatchStloc(out damageLocal))) {
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    c.EmitDelegate<Func<vanillaVoid.Items.CryoCanister, DamageReport, float>>((self, damageReport) => {
                        // The damage multiplier is rebuilt from coolantDamage and
                        // coolantDamageStack in the same way.
                        return Modules.Utils.GetStackedStats(VoidConfigs.coolantDamage.Value, VoidConfigs.coolantDamageStack.Value, damageReport.attackerBody.inventory.GetItemCountEffective(self.ItemDef));
                    });
                    c.Emit(OpCodes.Stloc, damageLocal);
                }
                else {
                    Log.Error(il.Method.Name + " Hook 4 failed!");
                }
            }
            else {
                Log.Error(il.Method.Name + " Hook 3 failed!");
            }

            int hurtBoxLocal = -1;
            // Matches a loop header that fetches an element and stores it, capturing in hurtBoxLocal
            // the local that holds the current hurt box inside the loop.
            if (c.TryGotoNext(after,
                x => x.MatchLdcI4(0),
                x => x.MatchStloc(out _),
                x => x.MatchBr(out _),
                x => x.MatchNop(),
                x => x.MatchLdloc(out _),
                x => x.MatchLdloc(out _),
                x => x.MatchCallvirt(out _),
                x => x.MatchStloc(out hurtBoxLocal)
                )) {
                // Finds the ten-instruction sequence inside the loop that ends in
                // AddTimedBuffAuthority, and leaves the cursor just after it.
                if (c.TryGotoNext(after,
                    x => x.MatchNop(),
                    x => x.MatchLdloc(hurtBoxLocal),
                    x => x.MatchLdfld(out _),
                    x => x.MatchLdfld(out _),
                    x => x.MatchLdarg(0),
                    x => x.MatchCall(out _),
                    x => x.MatchCallvirt(out _),
                    x => x.MatchLdloc(out _),
                    x => x.MatchCallvirt<CharacterBody>(nameof(CharacterBody.AddTimedBuffAuthority)),
                    x => x.MatchNop()
                    )) {
                    // The label is the instruction after the sequence. Stepping back ten puts the
                    // cursor at the sequence's first nop, so the new code runs in its place, and
                    // the branch after it jumps over the original single buff call.
                    Instruction label = c.Next;
                    c.Index -= 10;
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    c.Emit(OpCodes.Ldloc, hurtBoxLocal);
                    c.EmitDelegate<Action<vanillaVoid.Items.CryoCanister, DamageReport, HurtBox>>((self, damageReport, hurtBox) => {
                        // With coolantFrostCount at 3 the loop calls AddTimedBuffAuthority three
                        // times, giving three Frost stacks that each last this stacked duration.
                        float frostDuration = Modules.Utils.GetStackedStats(VoidConfigs.coolantDuration.Value, VoidConfigs.coolantDurationStack.Value, damageReport.attackerBody.inventory.GetItemCountEffective(self.ItemDef));
                        for(int i = 0; i < VoidConfigs.coolantFrostCount.Value; i++) {
                            hurtBox.healthComponent.body.AddTimedBuffAuthority(DLC2Content.Buffs.Frost.buffIndex, frostDuration);
                        }
                    });
                    c.Emit(OpCodes.Br, label);
                }
                else {
                    Log.Error(il.Method.Name + " Hook 6 failed!");
                }
            }
            else {
                Log.Error(il.Method.Name + " Hook 5 failed!");
            }
        }

        /// <summary>
        /// Loaded synchronously when the class is first initialized. OnBurdenDeath uses it as the
        /// visible wave and scales it by radius.
        /// </summary>
        public static GameObject burdenWavePrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_DeathProjectile.DeathProjectileTickEffect_prefab).WaitForCompletion();

        /// <summary>
        /// Inserts at the very start of CrystalLotusNova a delegate that drives the lotus field. It
        /// receives the lotus instance, the orig delegate, the holdout zone and isCharging.
        /// </summary>
        private static void IL_LotusNova(ILContext il) {
            ILCursor c = new ILCursor(il);
            c.Emit(OpCodes.Ldarg_0);
            c.Emit(OpCodes.Ldarg_1);
            c.Emit(OpCodes.Ldarg_2);
            c.Emit(OpCodes.Ldarg_3);
            c.EmitDelegate<Action<vanillaVoid.Items.CrystalLotus, On.RoR2.HoldoutZoneController.orig_UpdateHealingNovas, HoldoutZoneController, bool>>((lotus, orig, self, isCharging) => {
                // Sums the effective lotus count across all player masters. teamIndex ends as the
                // last player's team, or Neutral when there are no players.
                int lotusCount = 0;
                TeamIndex teamIndex = TeamIndex.Neutral;
                foreach (PlayerCharacterMasterController instance in PlayerCharacterMasterController.instances) {
                    lotusCount += instance.master.inventory.GetItemCountEffective(vanillaVoid.Items.ItemBase<vanillaVoid.Items.CrystalLotus>.instance.ItemDef);
                    teamIndex = instance.master.teamIndex;
                }
                // The handler lives on the zone's GameObject, so each holdout zone keeps its own
                // timer, charge and collider.
                LotusHandler lotusHandler = self.gameObject.GetComponent<LotusHandler>();
                float slowDuration = Modules.Utils.GetStackedStats(VoidConfigs.lotusDuration.Value, VoidConfigs.lotusDurationStack.Value, lotusCount);
                // projectileSlowCoefficient stays 1 when there is no handler or the slow has already
                // decayed.
                float projectileSlowCoefficient = 1f;
                if (lotusHandler) {
                    // The timer advances by one fixed time step on each call and is reset to zero
                    // when a pulse fires.
                    lotusHandler.lotusTimer += Time.fixedDeltaTime;
                    if (lotusHandler.slowCoeffValue < 1f) {
                        if (lotusHandler.rise) {
                            // The curve input is the timer divided by the stacked duration: with a
                            // 10 s duration and 5 s elapsed the curve is sampled at 0.5.
                            projectileSlowCoefficient = lotus.speedCurve.Evaluate(lotusHandler.lotusTimer / slowDuration);
                            lotusHandler.slowCoeffValue = projectileSlowCoefficient;
                            lotusHandler.risingCoeffValue = speedCurveRise.Evaluate(lotusHandler.lotusTimer / 1.15f);
                        }
                        else {
                            projectileSlowCoefficient = lotus.speedCurve.Evaluate(lotusHandler.lotusTimer / slowDuration);
                            lotusHandler.slowCoeffValue = projectileSlowCoefficient;
                        }
                        // Once the curve reaches 1 the value is clamped and both the projectile
                        // slow and the buff ward are disabled until the next pulse re-enables
                        // them.
                        if (projectileSlowCoefficient >= 1f) {
                            projectileSlowCoefficient = 1f;
                            lotusHandler.slowCoeffValue = 1f;
                            lotusHandler.slowComp.enabled = false;
                            lotusHandler.buffComp.enabled = false;
                        }
                    }
                }
                if (lotusCount > 0) {
                    // Creating the field and firing pulses happen only on the server and only
                    // while the fixed time step is positive.
                    if (NetworkServer.active && Time.fixedDeltaTime > 0f) {
                        if (!lotusHandler) {
                            // The first call builds the handler, its own copy of the lotus
                            // material, and a networked collider object at the zone's position.
                            lotusHandler = self.gameObject.AddComponent<LotusHandler>();
                            lotusHandler.matInstance = UnityEngine.Object.Instantiate(lotus.lotusMaterial);
                            lotusHandler.slowCoeffValue = 1f;
                            Vector3 position = self.gameObject.transform.position;
                            GameObject colliderObject = UnityEngine.Object.Instantiate<GameObject>(vanillaVoid.vanillaVoidPlugin.lotusCollider, position, new Quaternion(0f, 0f, 0f, 0f));
                            NetworkServer.Spawn(colliderObject);
                            colliderObject.GetComponent<TeamFilter>().teamIndex = teamIndex;
                            colliderObject.layer = 12;
                            TeamFilter teamFilter = colliderObject.GetComponent<TeamFilter>();
                            RoR2.Projectile.SlowDownProjectiles slowDownProjectiles = colliderObject.GetComponent<RoR2.Projectile.SlowDownProjectiles>();
                            // The projectile slow uses the object's team filter, which was set to
                            // the players' team just above.
                            slowDownProjectiles.teamFilter = teamFilter;
                            BuffWard buffWard = colliderObject.GetComponent<BuffWard>();
                            // The ward starts disabled and is switched on by the pulse;
                            // invertTeamFilter makes it target teams other than the filter's team.
                            buffWard.radius = self.currentRadius;
                            buffWard.buffDef = lotusSlow;
                            buffWard.invertTeamFilter = true;
                            buffWard.enabled = false;
                            buffWard.buffDuration = 2f;
                            buffWard.buffTimer = 1f;
                            lotusHandler.slowComp = slowDownProjectiles;
                            lotusHandler.buffComp = buffWard;
                            lotusHandler.lotusColliderInstance = colliderObject;
                            lotusHandler.previousPulseFraction = 0f;
                            // LotusToken gives the collider object a reference back to its
                            // handler.
                            LotusToken lotusToken = colliderObject.AddComponent<LotusToken>();
                            lotusToken.handler = lotusHandler;
                        }
                        else {
                            // On later calls the collider is moved to follow the zone's position.
                            lotusHandler.lotusColliderInstance.transform.position = self.gameObject.transform.position;
                        }
                        GameObject lotusColliderInstance = lotusHandler.lotusColliderInstance;
                        SphereCollider colliderSphere = lotusColliderInstance.GetComponent<SphereCollider>();
                        // Both radii track the zone's current radius on every call, so the field
                        // resizes with the zone.
                        colliderSphere.radius = self.currentRadius;
                        BuffWard colliderBuffWard = lotusColliderInstance.GetComponent<BuffWard>();
                        colliderBuffWard.radius = self.currentRadius;
                        RoR2.Projectile.SlowDownProjectiles colliderSlowDown = lotusColliderInstance.GetComponent<RoR2.Projectile.SlowDownProjectiles>();
                        // A coefficient of 1 leaves projectiles at full speed, so the slow decays
                        // along with the curve.
                        colliderSlowDown.slowDownCoefficient = projectileSlowCoefficient;
                        // Each pulse sets this countdown to 1, so the charge checks below wait a
                        // second after a pulse.
                        if (lotusHandler.secondsUntilAttempt > 0f) {
                            lotusHandler.secondsUntilAttempt -= Time.fixedDeltaTime;
                        }
                        else {
                            // A charge lower than the recorded one means the zone's charge
                            // dropped, so the pulse is re-armed by zeroing previousPulseFraction.
                            if (lotusHandler.currentCharge > self.charge) {
                                lotusHandler.previousPulseFraction = 0f;
                                lotusHandler.currentCharge = self.charge;
                            }
                            if (self.charge >= 1f) {
                                // At full charge the slow is ended once; isEnding keeps
                                // EndSlowIntermediate from being called again.
                                if (lotusColliderInstance && !lotusHandler.isEnding) {
                                    lotusHandler.EndSlowIntermediate();
                                }
                            }
                            lotusHandler.currentCharge = self.charge;
                            // previousPulseFraction works as a flag, with 0 meaning armed and 1
                            // meaning fired, so one pulse fires per arming.
                            if (lotusHandler.previousPulseFraction != 1f) {
                                lotusHandler.previousPulseFraction = 1f;
                                lotusHandler.lotusTimer = 0f;
                                lotusHandler.slowCoeffValue = lotus.speedCurve.Evaluate(lotusHandler.lotusTimer / slowDuration);
                                lotusHandler.risingCoeffValue = speedCurveRise.Evaluate(lotusHandler.lotusTimer / 1.15f);
                                lotusHandler.slowComp.enabled = true;
                                lotusHandler.buffComp.enabled = true;
                                // Buffs every team except the ward's own right away instead of
                                // waiting for the ward's timer, passing the squared radius as
                                // BuffTeam expects.
                                for (TeamIndex team = TeamIndex.Neutral; (int)team < 6; team += 1) {
                                    if (team != lotusHandler.buffComp.teamFilter.teamIndex) {
                                        lotusHandler.buffComp.BuffTeam(TeamComponent.GetTeamMembers(team), lotusHandler.buffComp.calculatedRadius * lotusHandler.buffComp.calculatedRadius, lotusHandler.buffComp.transform.position);
                                    }
                                }
                                lotusHandler.PlayEffect(self.gameObject);
                                lotusHandler.rise = true;
                                lotusHandler.secondsUntilAttempt = 1f;

                                // Loads the suppressor clap effect and spawns it, networked, at
                                // the lotus item's recorded teleporter position.
                                string effectPrefab = "RoR2/DLC1/VoidSuppressor/SuppressorClapEffect.prefab";
                                GameObject effect = lotusClapEffect;
                                if (!effect) {
                                    effect = Addressables.LoadAssetAsync<GameObject>(effectPrefab).WaitForCompletion();
                                    lotusClapEffect = effect;
                                    EffectComponent effectComponent = effect.GetComponent<EffectComponent>();
                                    effectComponent.applyScale = true;
                                    effectComponent.referencedObject = effect;
                                    effect.transform.localScale *= 4f;
                                }
                                EffectManager.SimpleImpactEffect(effect, vanillaVoid.Items.CrystalLotus.teleporterPos, new Vector3(0, 0, 0), true);
                            }
                        }
                    }
                }
                // Calls orig with the zone and isCharging so the UpdateHealingNovas chain
                // continues.
                orig(self, isCharging);
            });
            c.Emit(OpCodes.Ret);
        }


        /// <summary>
        /// Replaces ExeBladeExtraDeath. When an elite dies it releases a damaging wave around the
        /// attacker that applies DreadBuff to the enemies it hits.
        /// </summary>
        static void OnBurdenDeath(Action<vanillaVoid.Items.ExeBlade, DamageReport> orig, vanillaVoid.Items.ExeBlade self, DamageReport dmgReport) {
            // Every reference used below must be present and the victim must be elite, otherwise
            // nothing happens.
            if (dmgReport.attacker && dmgReport.attackerBody && dmgReport.victim && dmgReport.victimBody && dmgReport.victimIsElite) {
                vanillaVoid.Items.ExeToken existingToken = dmgReport.victimBody.GetComponent<vanillaVoid.Items.ExeToken>();
                // The ExeToken marks a victim that has already produced a wave, so another call
                // for the same body does nothing. The token is added before the item count is
                // checked.
                if (!existingToken) {
                    if (NetworkServer.active) {
                        CharacterBody victimBody = dmgReport.victimBody;
                        dmgReport.victimBody.gameObject.AddComponent<vanillaVoid.Items.ExeToken>();
                        CharacterBody attackerBody = dmgReport.attackerBody;
                        if (attackerBody.inventory) {
                            int itemCountEffective = attackerBody.inventory.GetItemCountEffective(vanillaVoid.Items.ItemBase<vanillaVoid.Items.ExeBlade>.instance.ItemDef);
                            if (itemCountEffective > 0) {
                                // waveRadius and damageMultiplier are both stacked by the
                                // attacker's effective blade count.
                                float waveRadius = Modules.Utils.GetStackedStats(VoidConfigs.burdenRadius.Value, VoidConfigs.burdenRadiusStack.Value, itemCountEffective);
                                float damageMultiplier = Modules.Utils.GetStackedStats(VoidConfigs.burdenDamage.Value, VoidConfigs.burdenDamageStack.Value, itemCountEffective);
                                SphereSearch exeBladeSphereSearch = vanillaVoid.Items.ExeBlade.exeBladeSphereSearch;
                                List<HurtBox> exeBladeHurtBoxBuffer = vanillaVoid.Items.ExeBlade.exeBladeHurtBoxBuffer;
                                EffectData effectData = new EffectData {
                                    origin = dmgReport.attacker.transform.position
                                };
                                effectData.SetNetworkedObjectReference(dmgReport.attacker);
                                EffectManager.SpawnEffect(global::RoR2.HealthComponent.AssetReferences.executeEffectPrefab, effectData, true);
                                EffectData waveEffectData = new EffectData {
                                    origin = dmgReport.attacker.transform.position,
                                    scale = waveRadius / 10f
                                };
                                waveEffectData.SetNetworkedObjectReference(dmgReport.attacker);
                                EffectManager.SpawnEffect(burdenWavePrefab, waveEffectData, true);
                                Vector3 origin = dmgReport.attacker.transform.position;
                                exeBladeSphereSearch.origin = origin;
                                exeBladeSphereSearch.mask = LayerIndex.entityPrecise.mask;
                                exeBladeSphereSearch.radius = waveRadius;
                                // The search order matters: refresh candidates, keep teams the
                                // attacker can hurt, keep one hurt box per entity, sort by
                                // distance, copy into the buffer, then clear the candidates for
                                // the next user.
                                exeBladeSphereSearch.RefreshCandidates();
                                exeBladeSphereSearch.FilterCandidatesByHurtBoxTeam(TeamMask.GetUnprotectedTeams(dmgReport.attackerBody.teamComponent.teamIndex));
                                exeBladeSphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                                exeBladeSphereSearch.OrderCandidatesByDistance();
                                exeBladeSphereSearch.GetHurtBoxes(exeBladeHurtBoxBuffer);
                                exeBladeSphereSearch.ClearCandidates();
                                // Damage is the attacker's base damage times the multiplier, for
                                // example 12 × 1.5 = 18.
                                float waveDamage = dmgReport.attackerBody.damage * damageMultiplier;
                                for (int i = 0; i < exeBladeHurtBoxBuffer.Count; i++) {
                                    HurtBox hurtBox = exeBladeHurtBoxBuffer[i];
                                    // Skips hurt boxes without a body and the attacker's own
                                    // health component.
                                    if (hurtBox.healthComponent && hurtBox.healthComponent.body && hurtBox.healthComponent != dmgReport.attackerBody.healthComponent) {
                                        DamageInfo damageInfo = new DamageInfo {
                                            attacker = attackerBody.gameObject,
                                            crit = attackerBody.RollCrit(),
                                            damage = waveDamage,
                                            position = origin,
                                            procCoefficient = self.bladeCoefficient.Value,
                                            damageType = DamageType.AOE,
                                            damageColorIndex = DamageColorIndex.Void
                                        };
                                        hurtBox.healthComponent.TakeDamage(damageInfo);
                                        // Dread lasts burdenDuration seconds, and while it lasts
                                        // DreadExecuteThreshold lifts the victim's execute
                                        // threshold.
                                        hurtBox.healthComponent.body.AddTimedBuff(DreadBuff, Configs.VoidConfigs.burdenDuration.Value);
                                    }
                                }
                                // The buffer is a shared static list, so it is emptied to make the
                                // next wave start empty.
                                exeBladeHurtBoxBuffer.Clear();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Raises the threshold only when the victim has dread and the current fraction is no
        /// higher: with burdenThreshold 0.2, a fraction of 0.1 becomes 0.2, while 0.3 is left
        /// unchanged.
        /// </summary>
        static void DreadExecuteThreshold(CharacterBody victimBody, ref float executeFraction) {
            if (victimBody.HasBuff(DreadBuff) && executeFraction <= Configs.VoidConfigs.burdenThreshold.Value) {
                executeFraction = Configs.VoidConfigs.burdenThreshold.Value;
            }
        }

        /// <summary>
        /// Never calls orig. It starts NewBurdenExecution on the SwordToken's MonoBehaviour so the
        /// delay inside can run over later frames.
        /// </summary>
        static void OnBurdenPrepExecution(Action<vanillaVoid.Items.SwordToken, SphereSearch, List<HurtBox>, int, DamageReport> orig, vanillaVoid.Items.SwordToken self, SphereSearch search, List<HurtBox> buffer, int count, DamageReport dmgRep) {
            self.StartCoroutine(NewBurdenExecution(search, buffer, count, self.gameObject, dmgRep));
        }

        /// <summary>
        /// Performs the same wave as OnBurdenDeath but centered on the blade object and stacked by
        /// bladeCount. After half a second it plays the permanent debuff effect and destroys the
        /// blade object.
        /// </summary>
        static IEnumerator NewBurdenExecution(SphereSearch exeBladeSphereSearch, List<HurtBox> exeBladeHurtBoxBuffer, int bladeCount, GameObject bladeObject, DamageReport dmgReport) {
            float damage = dmgReport.damageInfo.damage;
            float cmbHP = dmgReport.victim.combinedHealth;
            HealthComponent bladeObjHPC = bladeObject.GetComponent<HealthComponent>();
            CharacterBody attackerBody = dmgReport.attackerBody;
            float effectiveRadius = Modules.Utils.GetStackedStats(VoidConfigs.burdenRadius.Value, VoidConfigs.burdenRadiusStack.Value, bladeCount);
            float AOEDamageMult = Modules.Utils.GetStackedStats(VoidConfigs.burdenDamage.Value, VoidConfigs.burdenDamageStack.Value, bladeCount);
            // Without an attacker body no wave is released, but the delayed effect and the
            // destruction below still happen.
            if (attackerBody) {
                EffectData effectDataPulse = new EffectData {
                    origin = bladeObject.transform.position
                };
                effectDataPulse.SetNetworkedObjectReference(bladeObject);
                EffectManager.SpawnEffect(global::RoR2.HealthComponent.AssetReferences.executeEffectPrefab, effectDataPulse, true);
                Vector3 corePosition = bladeObject.transform.position;
                exeBladeSphereSearch.origin = corePosition;
                exeBladeSphereSearch.mask = LayerIndex.entityPrecise.mask;
                exeBladeSphereSearch.radius = effectiveRadius;
                exeBladeSphereSearch.RefreshCandidates();
                exeBladeSphereSearch.FilterCandidatesByHurtBoxTeam(TeamMask.GetUnprotectedTeams(dmgReport.attackerBody.teamComponent.teamIndex));
                exeBladeSphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                exeBladeSphereSearch.OrderCandidatesByDistance();
                exeBladeSphereSearch.GetHurtBoxes(exeBladeHurtBoxBuffer);
                exeBladeSphereSearch.ClearCandidates();
                // With an attacker damage of 12 and a multiplier of 1.5, each target takes 18.
                float AOEDamage = dmgReport.attackerBody.damage * AOEDamageMult;
                for (int i = 0; i < exeBladeHurtBoxBuffer.Count; i++) {
                    HurtBox hurtBox = exeBladeHurtBoxBuffer[i];
                    // The blade object's own health component is excluded so the wave does not hit
                    // its source.
                    if (hurtBox.healthComponent && hurtBox.healthComponent.body && hurtBox.healthComponent != bladeObjHPC) {
                        DamageInfo damageInfoAOE = new DamageInfo {
                            attacker = attackerBody.gameObject,
                            crit = attackerBody.RollCrit(),
                            damage = AOEDamage,
                            position = corePosition,
                            procCoefficient = vanillaVoid.Items.ItemBase<vanillaVoid.Items.ExeBlade>.instance.bladeCoefficient.Value,
                            damageType = DamageType.AOE,
                            damageColorIndex = DamageColorIndex.Void
                        };
                        hurtBox.healthComponent.TakeDamage(damageInfoAOE);
                        hurtBox.healthComponent.body.AddTimedBuff(DreadBuff, Configs.VoidConfigs.burdenDuration.Value);
                    }
                }
                // The shared buffer is cleared so the next search starts empty.
                exeBladeHurtBoxBuffer.Clear();
            }
            // The blade object survives for half a second before it is destroyed.
            yield return new WaitForSeconds(0.5f);
            EffectData effectData = new EffectData {
                origin = bladeObject.transform.position
            };
            effectData.SetNetworkedObjectReference(bladeObject);
            EffectManager.SpawnEffect(global::RoR2.HealthComponent.AssetReferences.permanentDebuffEffectPrefab, effectData, true);
            UnityEngine.Object.Destroy(bladeObject);
            yield break;
        }

        /// <summary>
        /// Splices a tar slow roll into ProcessHitEnemy right after the attacker's aim origin is
        /// stored into a local.
        /// </summary>
        public static void IL_VVProcessHit(ILContext il) {
            ILCursor c = new ILCursor(il);
            MoveType after = MoveType.After;
            MoveType before = MoveType.Before;

            if (c.TryGotoNext(after,
                x => x.MatchCallvirt<CharacterBody>("get_aimOrigin"),
                x => x.MatchStloc(out _)
                )) {
                // nextInstruction records the instruction that followed the match, which the emitted
                // branch targets.
                Instruction nextInstruction = c.Next;
                // Arguments 1 and 2 are the DamageInfo and the victim GameObject, since argument 0
                // is the GlobalEventManager instance.
                c.Emit(OpCodes.Ldarg_1);
                c.Emit(OpCodes.Ldarg_2);

                c.EmitDelegate<Action<DamageInfo, GameObject>>((damageInfo, victim) => {
                    if (damageInfo.attacker) {
                        CharacterBody victimBody = victim.GetComponent<CharacterBody>();
                        CharacterBody attackerBody = damageInfo.attacker.GetComponent<CharacterBody>();
                        if (attackerBody && attackerBody.inventory && victimBody && Configs.VoidConfigs.coreEnable.Value) {
                            // The item is looked up by its name token on every hit; if it is not
                            // registered, coreItemdef is null and the hit is left alone.
                            ItemDef coreItemdef = ItemCatalog.GetItemDef(ItemCatalog.FindItemIndex("VV_ITEM_CORE_ITEM"));
                            if (coreItemdef != null && attackerBody.inventory.GetItemCountEffective(coreItemdef) > 0) {
                                // The chance is scaled by the hit's proc coefficient, so a 10%
                                // setting on a 0.5 coefficient hit rolls at 5%, and passing the
                                // master lets its luck apply.
                                if (attackerBody.master && Util.CheckRoll(Configs.VoidConfigs.coreSlowChance.Value * damageInfo.procCoefficient, attackerBody.master)) {
                                    float tarDuration = Modules.Utils.GetStackedStats(VoidConfigs.coreDuration.Value, VoidConfigs.coreDurationStack.Value, attackerBody.inventory.GetItemCountEffective(coreItemdef));
                                    // ClayGoo is applied as the tar slow, lasting the duration
                                    // stacked by the attacker's effective item count.
                                    victimBody.AddTimedBuff(RoR2Content.Buffs.ClayGoo, tarDuration);
                                }
                            }
                        }
                    }

                });

                c.Emit(OpCodes.Br, nextInstruction);
            } else {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
    }
}
