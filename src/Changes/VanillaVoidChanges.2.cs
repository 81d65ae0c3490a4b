/*
 * Reworks several void items from another plugin while the game runs, with each item behind its
 * own config switch. Initialize is the single entry point. For each enabled item it installs an IL
 * edit or a detour on that item's method. It then overlays the item's description and pickup text,
 * built from the same config values the hooked code reads. The Cryocanister and Ionic Core patches
 * edit IL in place, the Crystal Lotus patch replaces a whole method body, and both Burden Blade
 * detours skip the hooked methods entirely.
 */
using HarmonyLib;
using MonoMod.Cil;
using Mono.Cecil.Cil;
using R2API;
using RoR2;
using System;
using UnityEngine;
using UnityEngine.AddressableAssets;
using UnityEngine.Networking;
using MonoMod.RuntimeDetour;
using vanillaVoid;
using vanillaVoid.Items;
using RoR2BepInExPack;
using System.Reflection;
using System.Collections;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using RoR2.Projectile;
using static GalvoVel.Plugin;
using GalvoVel.Modules;

namespace GalvoVel.Changes
{
    public static class VanillaVoidChanges
    {
        /// <summary>
        /// Loaded synchronously once, when the class is first used; OnBurdenDeath spawns it as the
        /// expanding wave visual.
        /// </summary>
        public static GameObject burdenWavePrefab = Addressables.LoadAssetAsync<GameObject>(GameAssetPathsBetter.RoR2_Base_DeathProjectile.DeathProjectileTickEffect_prefab).WaitForCompletion();
        /// <summary>
        /// Hook objects are kept in static fields so they stay referenced for the whole session;
        /// nothing in this class disposes them.
        /// </summary>
        private static ILHook cryoHook;
        private static Hook cryoConfigHook;
        private static ILHook lotusNovaHook;
        /// <summary>
        /// Set after the shared clap effect prefab has been scaled once, so later lotus pulses do
        /// not enlarge it again.
        /// </summary>
        private static bool lotusClapScaled;
        private static Hook burdenDeathHook, burdenExecuteHook;
        
        /// <summary>
        /// Stays null until CreateDreadBuff runs, which only happens under the Burden Blade switch.
        /// </summary>
        public static BuffDef DreadBuff;

        /// <summary>
        /// Runs once at load. Each item block is independent, so turning one switch off leaves that
        /// item's hooked code and text untouched.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            // Spitfire Cryocanister
            if (Main.coolantEnable.Value)
            {

                // IL_CryoAoe rewrites the radius, damage and Frost steps inside CryoAoe2.
                MethodInfo cryoCanisterAoE = AccessTools.Method(typeof(CryoCanister), nameof(CryoCanister.CryoAoe2));
                cryoHook = new ILHook(cryoCanisterAoE, IL_CryoAoe);


                // GetStackDesc builds the per-stack suffix for the tooltip. Damage values are
                // fractions in config, so they are scaled by 100 for display: 0.5 shows as 50.
                string radStack = Main.GetStackDesc(Main.coolantRadiusStack.Value, "m");
                string durationStack = Main.GetStackDesc(Main.coolantDurationStack.Value, "s");
                string damageStack = Main.GetStackDesc(Main.coolantDamageStack.Value*100, "%");
                // The text quotes the same config entries the IL edit reads, so tooltip and
                // behaviour change together. The 6-stack freeze figure is fixed text and is not
                // read from config.
                string desc = $"Killing an enemy inflicts <style=cIsUtility>{Main.coolantFrostCount.Value} stacks of Frost</style> on all enemies within <style=cIsUtility>{Main.coolantRadius.Value}m{radStack}</style> for <style=cIsUtility>{Main.coolantDuration.Value}s{durationStack}</style>, dealing <style=cIsDamage>{Main.coolantDamage.Value * 100f}%{damageStack}</style> base damage. <style=cIsUtility>Frost</style> causes enemies to <style=cIsDamage>Freeze</style> after <style=cIsUtility>6 stacks</style>. <style=cIsVoid>Corrupts all Gasoline</style>.";
                // The overlay makes this text show in place of the item's own description token.
                LanguageAPI.AddOverlay("VV_ITEM_CRYOCANISTER_ITEM_DESCRIPTION", desc);
                string pickup = $"Killing enemies damages surrounding enemies and inflicts frost. <style=cIsVoid>Corrupts all Gasoline</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_CRYOCANISTER_ITEM_PICKUP", pickup);

            }



            // Crystal Lotus
            if (Main.lotusEnable.Value)
            {
                MethodInfo lotusNova = AccessTools.Method(typeof(CrystalLotus), nameof(CrystalLotus.CrystalLotusNova));
                // IL_LotusNova swaps out the whole body of CrystalLotusNova, so none of that
                // method's own logic runs.
                lotusNovaHook = new ILHook(lotusNova, IL_LotusNova);

                // Only the base and per-stack decay times come from config; the 100% slow figure
                // is fixed text.
                string desc = $"At the start of each <style=cIsDamage>teleporter event</style>, a <style=cIsUtility>slowing field</style> is generated that <style=cIsUtility>reduces enemy movement speed and projectile speed by 100%</style>. Slow effect decays over <style=cIsUtility>{Main.lotusDuration.Value}s <style=cStack>(+{Main.lotusDurationStack.Value}s per stack)</style></style>.";
                LanguageAPI.AddOverlay("VV_ITEM_BARRIERLOTUS_ITEM_DESCRIPTION", desc);
                string pickup = $"Slows enemies and their projectiles during telporter events. <style=cIsVoid>Corrupts all Gasoline</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_BARRIERLOTUS_ITEM_PICKUP", pickup);
            }

            // Ionic Core
            if (Main.coreEnable.Value)
            {
                // ProcessHitEnemy is patched only under the Ionic Core switch. The same patch
                // carries the Ignition Tank burn, so that burn only exists while this option is
                // on.
                IL.RoR2.GlobalEventManager.ProcessHitEnemy += IL_VVProcessHit;
                string durationStack = Main.GetStackDesc(Main.coreDurationStack.Value, "s");
                // The 30% and 20% drown figures are literal text; nothing in this class computes
                // them.
                string desc = $"<style=cIsUtility>{Main.coreSlowChance.Value}%</style> chance on hit to apply <style=cIsDamage>slowing tar</style> for <style=cIsUtility>{Main.coreDuration.Value}s</style>{durationStack}. <style=cIsUtility>Slow</style> effects also <style=cIsDamage>drown</style> enemies, dealing <style=cIsDamage>30%</style> <style=cStack>(+20% per stack)</style> base damage per <style=cIsUtility>10% slow</style>. <style=cIsVoid>Corrupts all Ignition Tanks</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_CORE_ITEM_DESCRIPTION", desc);
                string pickup = $"Slowed enemies take damage over time. Chance to apply slowing tar on hit. <style=cIsVoid>Corrupts all Ignition Tanks</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_CORE_ITEM_PICKUP", pickup);
            }



            // Burden Blade
            if (Main.burdenEnable.Value)
            {
                // Must run before the hooks below, because they and the execute callback read
                // DreadBuff.
                CreateDreadBuff();

                MethodInfo burdenDeath = AccessTools.Method(typeof(ExeBlade), nameof(ExeBlade.ExeBladeExtraDeath));
                // The detour never calls the method it wraps, so the wave and dread in
                // OnBurdenDeath fully replace the item's own kill effect.
                burdenDeathHook = new Hook(burdenDeath, OnBurdenDeath);

                MethodInfo burdenExecute = AccessTools.Method(typeof(SwordToken), nameof(SwordToken.PrepExecutions));
                // PrepExecutions is replaced by a coroutine that pulses from the sword object and
                // then destroys it.
                burdenExecuteHook = new Hook(burdenExecute, OnBurdenPrepExecution);

                // Lets dread raise a victim's execute fraction through ExecuteAPI.
                ExecuteAPI.CalculateAdditiveExecuteThreshold += DreadExecuteThreshold;

                string radStack = Main.GetStackDesc(Main.burdenRadiusStack.Value, "m");
                string damageStack = Main.GetStackDesc(Main.burdenDamageStack.Value * 100, "%");
                // The threshold is a fraction in config and is displayed times 100, so 0.15 reads
                // as 15% max hp.
                string desc = $"Slaying an <style=cIsDamage>elite monster</style> releases a wave in a <style=cIsUtility>{Main.burdenRadius.Value}m</style>{radStack} area around you, dealing <style=cIsDamage>{Main.burdenDamage.Value*100}%</style>{damageStack} base damage and inflicting <style=cIsVoid>dread</style> for <style=cIsUtility>{Main.burdenDuration.Value}s</style>. Foes afflicted with <style=cIsVoid>dread</style> are <style=cIsHealth>instantly killed</style> below <style=cIsHealth>{Main.burdenThreshold.Value * 100}% max hp</style>. <style=cIsVoid>Corrupts all Old Guillotines</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_EXEBLADE_ITEM_DESCRIPTION", desc);
                string pickup = $"Killing elite monsters damages nearby enemies and executes them at low health. <style=cIsVoid>Corrupts all Old Guillotines</style>.";
                LanguageAPI.AddOverlay("VV_ITEM_EXEBLADE_ITEM_PICKUP", pickup);
            }
        }

        /// <summary>
        /// Registers dread using the void plugin's blade icon from its asset bundle, tinted
        /// magenta, with canStack set to false.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void CreateDreadBuff()
        {
            DreadBuff = Buffs.AddNewBuff("BraleriaDreadBuff", vanillaVoidPlugin.MainAssets.LoadAsset<Sprite>("bladeIcon512.png"), Color.magenta, false, true, canStack: false);
        }


        /// <summary>
        /// Writes the coolant settings into the item's own config entries and then runs orig, so
        /// orig reads these values for damage and range.
        /// </summary>
        private static void OnCryoAoe(Action<CryoCanister, DamageReport> orig, CryoCanister self, DamageReport obj)
        {
            self.baseDamageAOE.Value = Main.coolantDamage.Value;
            self.stackingDamageAOE.Value = Main.coolantDamageStack.Value;
            self.aoeRangeBase.Value = Main.coolantRadius.Value;
            self.aoeRangeStacking.Value = Main.coolantRadiusStack.Value;
            orig(self, obj);
        }

        /// <summary>
        /// Rewrites CryoAoe2 in three places. The locals holding the stacked radius and the stacked
        /// damage are overwritten with values from this mod's coolant settings. The single Frost
        /// application inside the per-target loop is then branched over and replaced by
        /// coolantFrostCount applications. Each search starts where the last one stopped, so if an
        /// early match fails, that step logs an error and later searches begin from the earlier
        /// spot.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_CryoAoe(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.Before;
            MoveType after = MoveType.After;



            int num = -1;
            // Finds the read of aoeRangeStacking, then the first store after it; num records the
            // index of the local that store writes.
            if (c.TryGotoNext(after, x => x.MatchLdfld<CryoCanister>("aoeRangeStacking")))
            {
                if (c.TryGotoNext(after,
                        x => x.MatchStloc(out num)))
                {
                    // Loads the CryoCanister instance and the DamageReport so the delegate can
                    // count the killer's effective stacks.
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    c.EmitDelegate<Func<CryoCanister, DamageReport, float>>((self, obj) =>
                    {
                        // The stack count comes from the attacker's inventory, so the radius
                        // scales with the killer's effective count of this item.
                        float lolno = Main.GetStackedStats(Main.coolantRadius.Value, Main.coolantRadiusStack.Value, obj.attackerBody.inventory.GetItemCountEffective(self.ItemDef));
                        return lolno;

                    });
                    // Overwrites the local right after the hooked method's own store, so every
                    // later read of it sees the config-based radius.
                    c.Emit(OpCodes.Stloc, num);

                }
                else Log.Error(il.Method.Name + " Hook 2 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 1 failed!");

            int num2 = -1;
            // Same pattern for damage: the store after the stackingDamageAOE read is overwritten
            // with coolantDamage and coolantDamageStack, scaled by stack count.
            if (c.TryGotoNext(after, x => x.MatchLdfld<CryoCanister>("stackingDamageAOE")))
            {
                if (c.TryGotoNext(after,
                        x => x.MatchStloc(out num2)))
                {
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    c.EmitDelegate<Func<CryoCanister, DamageReport, float>>((self, obj) =>
                    {
                        float lolno = Main.GetStackedStats(Main.coolantDamage.Value, Main.coolantDamageStack.Value, obj.attackerBody.inventory.GetItemCountEffective(self.ItemDef));
                        return lolno;

                    });
                    c.Emit(OpCodes.Stloc, num2);

                }
                else Log.Error(il.Method.Name + " Hook 4 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 3 failed!");

            int num3 = -1;
            // Matches the start of the per-target loop: the counter set to 0, the jump to the loop
            // test, and then the element fetched by index and stored in num3, which the delegate
            // below reads as the current HurtBox.
            if (c.TryGotoNext(after,
                x => x.MatchLdcI4(0),
                x => x.MatchStloc(out _),
                x => x.MatchBr(out _),
                x => x.MatchNop(),
                x => x.MatchLdloc(out _),
                x => x.MatchLdloc(out _),
                x => x.MatchCallvirt(out _),
                x => x.MatchStloc(out num3)
                ))
            {
                // Then matches the ten instructions that give one timed buff to that target's body
                // through AddTimedBuffAuthority.
                if (c.TryGotoNext(after,
                     x => x.MatchNop(),
                     x => x.MatchLdloc(num3),
                     x => x.MatchLdfld(out _),
                     x => x.MatchLdfld(out _),
                     x => x.MatchLdarg(0),
                     x => x.MatchCall(out _),
                     x => x.MatchCallvirt(out _),
                     x => x.MatchLdloc(out _),
                     x => x.MatchCallvirt<CharacterBody>("AddTimedBuffAuthority"),
                     x => x.MatchNop()
                     )) //account reduced time frost inflict
                {



                    // The instruction just past the matched block; it becomes the jump target that
                    // skips the block.
                    var num4 = c.Next;

                    


                    // Steps back over the ten matched instructions so the new code is inserted in
                    // front of the hooked buff call.
                    c.Index -= 10;
                    c.Emit(OpCodes.Ldarg_0);
                    c.Emit(OpCodes.Ldarg_1);
                    // Passes the loop's current HurtBox along with the item and the report.
                    c.Emit(OpCodes.Ldloc,num3);
                    c.EmitDelegate<Action<CryoCanister, DamageReport, HurtBox>>((self, obj, hurtBox) =>
                    {
                        // Duration is stacked by the killer's effective item count. The buff is
                        // then added once per configured Frost count, so a count of 3 calls
                        // AddTimedBuffAuthority three times with the same duration.
                        float lolno = Main.GetStackedStats(Main.coolantDuration.Value, Main.coolantDurationStack.Value, obj.attackerBody.inventory.GetItemCountEffective(self.ItemDef));
                        for (var i = 0; i < Main.coolantFrostCount.Value; i++)
                        {

                            hurtBox.healthComponent.body.AddTimedBuffAuthority(DLC2Content.Buffs.Frost.buffIndex, lolno);
                        }
                        

                    });
                    // Jumps past the ten matched instructions, so the single buff application in
                    // the hooked method no longer runs.
                    c.Emit(OpCodes.Br, num4);
                }
                else Log.Error(il.Method.Name + " Hook 6 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 5 failed!");
        }


        /// <summary>
        /// Emits at the very start of CrystalLotusNova. The four arguments are passed to a delegate
        /// that holds all the nova logic, followed by ret, so the method's own body is never
        /// reached. The delegate ends by calling orig, so the zone's normal healing novas still
        /// run.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void IL_LotusNova(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            c.Emit(OpCodes.Ldarg_0);
            c.Emit(OpCodes.Ldarg_1);
            c.Emit(OpCodes.Ldarg_2);
            c.Emit(OpCodes.Ldarg_3);
            c.EmitDelegate<Action<CrystalLotus, On.RoR2.HoldoutZoneController.orig_UpdateHealingNovas, HoldoutZoneController, bool>>((lotus, orig, self, isCharging) =>
            {
                // Stacks are summed over every player master. teamIndex ends as the team of the
                // last player enumerated, or Neutral if there are none, and the field later
                // belongs to that team.
                int lotusStack = 0;
                TeamIndex teamIndex = TeamIndex.Neutral;
                foreach (PlayerCharacterMasterController playerCharacterMasterController in PlayerCharacterMasterController.instances)
                {
                    lotusStack += playerCharacterMasterController.master.inventory.GetItemCountEffective(ItemBase<CrystalLotus>.instance.ItemDef);
                    teamIndex = playerCharacterMasterController.master.teamIndex;

                }

                // The handler on the zone holds all per-zone lotus state; it exists only after the
                // setup below has run once.
                CrystalLotus.LotusHandler lotusHandler = self.gameObject.GetComponent<CrystalLotus.LotusHandler>();

                // Decay time from config, stacked by the combined player count.
                float lotusDuration = Main.GetStackedStats(Main.lotusDuration.Value, Main.lotusDurationStack.Value, lotusStack);

                // A value of 1 means no slowing; it stays 1 unless an existing handler is partway
                // through decay.
                float num = 1f;
                if (lotusHandler)
                {
                    // The timer advances by one fixed step on each call.
                    lotusHandler.lotusTimer += Time.fixedDeltaTime;
                    // Below 1 the slow is still decaying. The curve is sampled at the elapsed
                    // fraction of the decay time, so 2s into a 4s duration samples it at 0.5.
                    if (lotusHandler.slowCoeffValue < 1f)
                    {
                        // While rise is set, the rising coefficient is also sampled, on its own
                        // fixed 1.15s scale.
                        if (lotusHandler.rise)
                        {
                            num = lotus.speedCurve.Evaluate(lotusHandler.lotusTimer / lotusDuration);
                            lotusHandler.slowCoeffValue = num;
                            lotusHandler.risingCoeffValue = CrystalLotus.speedCurveRise.Evaluate(lotusHandler.lotusTimer / 1.15f);
                        }
                        else
                        {
                            num = lotus.speedCurve.Evaluate(lotusHandler.lotusTimer / lotusDuration);
                            lotusHandler.slowCoeffValue = num;
                        }

                        // Once the curve reaches 1 the slow has worn off. The value is pinned at
                        // 1, and both the projectile slow and the buff ward are switched off until
                        // the next pulse.
                        if (num >= 1f)
                        {
                            num = 1f;
                            lotusHandler.slowCoeffValue = 1f;
                            lotusHandler.slowComp.enabled = false;
                            lotusHandler.buffComp.enabled = false;
                        }
                    }
                }

                // Field creation and pulsing happen only on the server, only while some player
                // holds the item, and never on a zero fixed step.
                if (lotusStack > 0)
                {
                    if (NetworkServer.active && Time.fixedDeltaTime > 0f)
                    {
                        // On the first call with the item, this builds the handler and the
                        // networked field that carries the slow.
                        if (!lotusHandler)
                        {

                            lotusHandler = self.gameObject.AddComponent<CrystalLotus.LotusHandler>();
                            // Each handler gets its own material copy, so changes to it leave the
                            // shared lotus material alone.
                            Material lotusMaterial = UnityEngine.Object.Instantiate<Material>(lotus.lotusMaterial);
                            lotusHandler.matInstance = lotusMaterial;
                            lotusHandler.slowCoeffValue = 1;
                            Vector3 corePosition = self.gameObject.transform.position; //spawning astro field
                            // Spawned at the zone's position and networked so clients see the
                            // field.
                            GameObject lotusInst = UnityEngine.Object.Instantiate<GameObject>(vanillaVoidPlugin.lotusCollider, corePosition, new Quaternion(0, 0, 0, 0));
                            NetworkServer.Spawn(lotusInst);
                            TeamFilter tf = lotusInst.GetComponent<TeamFilter>();
                            // The filter takes the players' team; invertTeamFilter on the ward
                            // then aims the slow at the other teams.
                            tf.teamIndex = teamIndex;
                            lotusInst.layer = 12; //((hurtBox) >> 12 stops high orbits) & ((character body) >> 10 stops shopping PUT PLAYERS BACK ON GO UP)
                            TeamFilter teamFilter = lotusInst.GetComponent<TeamFilter>();
                            SlowDownProjectiles slowDownProjectiles = lotusInst.GetComponent<SlowDownProjectiles>();
                            slowDownProjectiles.teamFilter = teamFilter;
                            BuffWard buffWard = lotusInst.GetComponent<BuffWard>();
                            buffWard.radius = self.currentRadius;
                            buffWard.buffDef = CrystalLotus.lotusSlow;
                            buffWard.invertTeamFilter = true;
                            // The ward starts disabled; only a pulse below enables it.
                            buffWard.enabled = false;
                            buffWard.buffDuration = 2f;
                            buffWard.buffTimer = 1f;
                            lotusHandler.slowComp = slowDownProjectiles;
                            lotusHandler.buffComp = buffWard;
                            lotusHandler.lotusColliderInstance = lotusInst;
                            lotusHandler.previousPulseFraction = 0f;
                            // LotusToken on the field points back at the handler, so code on the
                            // field can reach the zone's state.
                            CrystalLotus.LotusToken component = lotusInst.AddComponent<CrystalLotus.LotusToken>();
                            component.handler = lotusHandler;
                        }
                        else
                        {
                            // Later calls keep the field centred on the zone.
                            lotusHandler.lotusColliderInstance.transform.position = self.gameObject.transform.position;
                        }
                        GameObject lotusColliderInstance = lotusHandler.lotusColliderInstance;
                        SphereCollider sphereCollider = lotusColliderInstance.GetComponent<SphereCollider>();
                        // The collider and ward radius follow the zone's current radius on every
                        // call, so the field grows and shrinks with it.
                        sphereCollider.radius = self.currentRadius;
                        BuffWard buffWard2 = lotusColliderInstance.GetComponent<BuffWard>();
                        buffWard2.radius = self.currentRadius;
                        SlowDownProjectiles slowDownProjectiles2 = lotusColliderInstance.GetComponent<SlowDownProjectiles>();
                        // Projectile slow follows the curve value computed above; 1 leaves
                        // projectiles at full speed.
                        slowDownProjectiles2.slowDownCoefficient = num;
                        // After a pulse, this gate waits one second of fixed steps before the
                        // charge is checked again.
                        if (lotusHandler.secondsUntilAttempt > 0f)
                        {
                            lotusHandler.secondsUntilAttempt -= Time.fixedDeltaTime;
                        }
                        else
                        {
                            // A drop in zone charge since the last check clears the pulse flag, so
                            // a zone whose charge fell can pulse again.
                            if (lotusHandler.currentCharge > self.charge)
                            {
                                lotusHandler.previousPulseFraction = 0f;
                                lotusHandler.currentCharge = self.charge;
                            }
                            // A fully charged zone starts ending the slow once, guarded by
                            // isEnding.
                            if (self.charge >= 1f)
                            {
                                if (lotusColliderInstance && !lotusHandler.isEnding)
                                {
                                    lotusHandler.EndSlowIntermediate();
                                }
                            }
                            lotusHandler.currentCharge = self.charge;
                            // previousPulseFraction works as a one-shot flag: the pulse fires
                            // once, then waits until a charge drop clears the flag.
                            if (lotusHandler.previousPulseFraction != 1f)
                            {
                                lotusHandler.previousPulseFraction = 1f;
                                // Resetting the timer samples both curves at 0, the start of the
                                // slow.
                                lotusHandler.lotusTimer = 0f;
                                lotusHandler.slowCoeffValue = lotus.speedCurve.Evaluate(lotusHandler.lotusTimer / lotusDuration);
                                lotusHandler.risingCoeffValue = CrystalLotus.speedCurveRise.Evaluate(lotusHandler.lotusTimer / 1.15f);
                                lotusHandler.slowComp.enabled = true;
                                lotusHandler.buffComp.enabled = true;
                                // Buffs every team except the field's own right away, without
                                // waiting for the ward's own update; the radius is passed squared.
                                for (TeamIndex teamIndex2 = TeamIndex.Neutral; teamIndex2 < TeamIndex.Count; teamIndex2++)
                                {

                                    if (teamIndex2 != lotusHandler.buffComp.teamFilter.teamIndex) //this where the first 5 seconds happen
                                    {
                                        lotusHandler.buffComp.BuffTeam(TeamComponent.GetTeamMembers(teamIndex2), lotusHandler.buffComp.calculatedRadius * lotusHandler.buffComp.calculatedRadius, lotusHandler.buffComp.transform.position);
                                    }
                                }
                                lotusHandler.PlayEffect(self.gameObject);
                                lotusHandler.rise = true;
                                lotusHandler.secondsUntilAttempt = 1f;
                                string effectNoVisualPrefab = "RoR2/DLC1/VoidSuppressor/SuppressorClapEffect.prefab";
                                // The clap prefab is edited in place, so these settings apply to
                                // the shared asset for every later spawn.
                                GameObject gameObject = Addressables.LoadAssetAsync<GameObject>(effectNoVisualPrefab).WaitForCompletion();
                                EffectComponent effectComponent = gameObject.GetComponent<EffectComponent>();
                                effectComponent.applyScale = true;
                                effectComponent.referencedObject = gameObject;
                                // Scaling the shared prefab would compound with each pulse, so
                                // lotusClapScaled limits it to one 4x enlargement for the session.
                                if (!lotusClapScaled)
                                {
                                    gameObject.transform.localScale *= 4f;
                                    lotusClapScaled = true;
                                }
                                // Spawned at the stored teleporter position rather than the
                                // zone's, with a zero normal.
                                EffectManager.SimpleImpactEffect(gameObject, CrystalLotus.teleporterPos, new Vector3(0f, 0f, 0f), true);

                            }
                        }
                    }

                }
                // Called every time, whether or not any lotus logic ran, so the healing novas keep
                // working.
                orig(self, isCharging);
            });
            // Returns before the body of CrystalLotusNova.
            c.Emit(OpCodes.Ret);
        }



        /// <summary>
        /// Detours ExeBladeExtraDeath without calling orig. On a server-side elite kill, it spawns
        /// an execute pulse at the killer and a wave scaled to the stacked radius. It then deals
        /// non-lethal void damage to enemies in range and gives them dread, which
        /// DreadExecuteThreshold turns into an execute.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBurdenDeath(Action<ExeBlade, DamageReport> orig, ExeBlade self, DamageReport dmgReport)
        {
           
            if (dmgReport.attacker && dmgReport.attackerBody && dmgReport.victim && dmgReport.victimBody && dmgReport.victimIsElite)
            {
                // ExeToken marks a victim that has already been handled. It is added before any
                // effect, so later death events for the same body do nothing.
                ExeToken exeDebounce = dmgReport.victimBody.GetComponent<ExeToken>();
                if (!exeDebounce)
                {
                    if (NetworkServer.active)
                    {
                        CharacterBody body = dmgReport.victimBody;
                        dmgReport.victimBody.gameObject.AddComponent<ExeToken>();
                        CharacterBody attackerBody = dmgReport.attackerBody;
                        if (attackerBody.inventory)
                        {
                            int itemCountEffective = attackerBody.inventory.GetItemCountEffective(ItemBase<ExeBlade>.instance.ItemDef);
                            if (itemCountEffective > 0)
                            {
                                float effectiveRadius = Main.GetStackedStats(Main.burdenRadius.Value, Main.burdenRadiusStack.Value, itemCountEffective);
                                float AOEDamageMult = Main.GetStackedStats(Main.burdenDamage.Value, Main.burdenDamageStack.Value, itemCountEffective); ;
                                // The search and buffer are shared statics on ExeBlade that
                                // NewBurdenExecution also uses. The buffer is cleared after use so
                                // the next caller starts empty.
                                SphereSearch exeBladeSphereSearch = ExeBlade.exeBladeSphereSearch;
                                List<HurtBox> exeBladeHurtBoxBuffer = ExeBlade.exeBladeHurtBoxBuffer;

                                EffectData effectDataPulse = new EffectData
                                {
                                    origin = dmgReport.attacker.transform.position
                                };
                                effectDataPulse.SetNetworkedObjectReference(dmgReport.attacker);
                                EffectManager.SpawnEffect(RoR2.HealthComponent.AssetReferences.executeEffectPrefab, effectDataPulse, true);

                                // Wave scale is the radius divided by 10, so a 25m stacked radius
                                // gives scale 2.5.
                                EffectData effectDataWave = new EffectData
                                {
                                    origin = dmgReport.attacker.transform.position,
                                    scale = effectiveRadius/10f
                                };
                                effectDataWave.SetNetworkedObjectReference(dmgReport.attacker);
                                EffectManager.SpawnEffect(burdenWavePrefab, effectDataWave, true);

                                Vector3 corePosition = dmgReport.attacker.transform.position;
                                exeBladeSphereSearch.origin = corePosition;
                                exeBladeSphereSearch.mask = LayerIndex.entityPrecise.mask;
                                exeBladeSphereSearch.radius = effectiveRadius;
                                exeBladeSphereSearch.RefreshCandidates();
                                // Keeps only hurtboxes on teams the killer's team may harm, one
                                // per entity, nearest first.
                                exeBladeSphereSearch.FilterCandidatesByHurtBoxTeam(TeamMask.GetUnprotectedTeams(dmgReport.attackerBody.teamComponent.teamIndex));
                                exeBladeSphereSearch.FilterCandidatesByDistinctHurtBoxEntities();
                                exeBladeSphereSearch.OrderCandidatesByDistance();
                                exeBladeSphereSearch.GetHurtBoxes(exeBladeHurtBoxBuffer);
                                exeBladeSphereSearch.ClearCandidates();
                                // Damage is the killer's base damage times the stacked multiplier,
                                // so 12 damage at 1.5 gives 18 per target.
                                float AOEDamage = dmgReport.attackerBody.damage * AOEDamageMult;
                                for (int i = 0; i < exeBladeHurtBoxBuffer.Count; i++)
                                {
                                    HurtBox hurtBox = exeBladeHurtBoxBuffer[i];
                                    // Skips hurtboxes with no body, and the killer's own health
                                    // component.
                                    if (hurtBox.healthComponent && hurtBox.healthComponent.body && hurtBox.healthComponent != dmgReport.attackerBody.healthComponent)
                                    {
                                        // NonLethal keeps the wave from killing by itself; the
                                        // kill comes from dread raising the execute threshold.
                                        DamageInfo lolDI = new DamageInfo
                                        {
                                            attacker = attackerBody.gameObject,
                                            crit = attackerBody.RollCrit(),
                                            damage = AOEDamage,
                                            position = corePosition,
                                            procCoefficient = self.bladeCoefficient.Value,
                                            damageType = DamageType.NonLethal,
                                            damageColorIndex = DamageColorIndex.Void
                                        };
                                        hurtBox.healthComponent.TakeDamage(lolDI);
                                        // Each application lasts burdenDuration seconds.
                                        hurtBox.healthComponent.body.AddTimedBuff(DreadBuff, Main.burdenDuration.Value);
                                    }
                                }
                                exeBladeHurtBoxBuffer.Clear();
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// ExecuteAPI callback. For a victim with dread, it raises the execute fraction to
        /// burdenThreshold when the fraction is at or below it, and leaves a higher fraction from
        /// other sources alone. With a threshold of 0.2, an incoming 0.1 becomes 0.2 and an
        /// incoming 0.3 stays 0.3.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void DreadExecuteThreshold(CharacterBody victimBody, ref float executeFraction)
        {
            if (victimBody.HasBuff(DreadBuff) && executeFraction <= Main.burdenThreshold.Value)
            {
                executeFraction = Main.burdenThreshold.Value;
            }
        }

        /// <summary>
        /// Ignores orig and runs NewBurdenExecution as a coroutine on the SwordToken, so the
        /// coroutine lives only as long as that component's object.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnBurdenPrepExecution(Action<SwordToken, SphereSearch, List<HurtBox>, int, DamageReport> orig, SwordToken self, SphereSearch search, List<HurtBox> buffer, int count, DamageReport dmgRep)
        {
            self.StartCoroutine(NewBurdenExecution(search, buffer, count, self.gameObject, dmgRep));
        }

        /// <summary>
        /// Pulses once from the sword's position with the same wave as OnBurdenDeath, stacked by
        /// bladeCount. After half a second it shows a debuff effect and destroys the sword object.
        /// If the attacker body is gone, the pulse is skipped but the delayed cleanup still
        /// happens.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static IEnumerator NewBurdenExecution(SphereSearch exeBladeSphereSearch, List<HurtBox> exeBladeHurtBoxBuffer, int bladeCount, GameObject bladeObject, DamageReport dmgReport)
        {
            float damage = dmgReport.damageInfo.damage;
            float cmbHP = dmgReport.victim.combinedHealth;
            HealthComponent bladeObjHPC = bladeObject.GetComponent<HealthComponent>();
            CharacterBody attackerBody = dmgReport.attackerBody;
            // Radius and damage stack by the blade count passed in, not by a fresh inventory read.
            float effectiveRadius = Main.GetStackedStats(Main.burdenRadius.Value, Main.burdenRadiusStack.Value, bladeCount);
            float AOEDamageMult = Main.GetStackedStats(Main.burdenDamage.Value, Main.burdenDamageStack.Value, bladeCount);
            if (attackerBody)
            {
                EffectData effectDataPulse = new EffectData
                {
                    origin = bladeObject.transform.position
                };
                effectDataPulse.SetNetworkedObjectReference(bladeObject);
                EffectManager.SpawnEffect(HealthComponent.AssetReferences.executeEffectPrefab, effectDataPulse, true);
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
                float AOEDamage = dmgReport.attackerBody.damage * AOEDamageMult;
                for (int i = 0; i < exeBladeHurtBoxBuffer.Count; i++)
                {
                    HurtBox hurtBox = exeBladeHurtBoxBuffer[i];
                    // Excludes the sword object's own health component, not the attacker's.
                    if (hurtBox.healthComponent && hurtBox.healthComponent.body && hurtBox.healthComponent != bladeObjHPC)
                    {
                        // The proc coefficient comes from the item singleton, since no ExeBlade
                        // instance is passed in.
                        DamageInfo damageInfoAOE = new DamageInfo
                        {
                            attacker = attackerBody.gameObject,
                            crit = attackerBody.RollCrit(),
                            damage = AOEDamage,
                            position = corePosition,
                            procCoefficient = ItemBase<ExeBlade>.instance.bladeCoefficient.Value,
                            damageType = DamageType.NonLethal,
                            damageColorIndex = DamageColorIndex.Void
                        };
                        hurtBox.healthComponent.TakeDamage(damageInfoAOE);
                        hurtBox.healthComponent.body.AddTimedBuff(DreadBuff, Main.burdenDuration.Value);
                    }
                }
                exeBladeHurtBoxBuffer.Clear();
            }
            // Half-second pause before the sword is removed.
            yield return new WaitForSeconds(0.5f);
            EffectData effectData = new EffectData
            {
                origin = bladeObject.transform.position
            };
            effectData.SetNetworkedObjectReference(bladeObject);
            EffectManager.SpawnEffect(HealthComponent.AssetReferences.permanentDebuffEffectPrefab, effectData, true);
            // Destroying the sword object also ends this coroutine, since the coroutine runs on
            // that object.
            UnityEngine.Object.Destroy(bladeObject);
        }

        /// <summary>
        /// Inserts a call into ProcessHitEnemy just before the ldloc that follows the stored
        /// aimOrigin. The inserted delegate applies an Ignition Tank burn gated by a cooldown and
        /// the Ionic Core tar roll. It then resumes at that ldloc, so the rest of ProcessHitEnemy
        /// runs as before.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_VVProcessHit(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            MoveType move = MoveType.Before;
            MoveType after = MoveType.After;
            int ignitionLocal = -1;
            // Anchors on reading aimOrigin, storing it and loading the next local. ignitionLocal
            // captures that local's index, and the delegate takes it as the attacker's Inventory.
            if (c.TryGotoNext(after,
                x => x.MatchCallvirt<CharacterBody>("get_aimOrigin"),
                x => x.MatchStloc(out _),
                x => x.MatchLdloc(out ignitionLocal)
                )) //sotv ignition fail
            {
                // Steps back one instruction so the insertion lands before that ldloc, which is
                // kept as the resume target.
                c.Index -= 1;
                var cont = c.Next;
                // Local 1, local 0, argument 1 and argument 2 become attacker body, victim body,
                // DamageInfo and victim object; this order must match the delegate's parameter
                // list.
                c.Emit(OpCodes.Ldloc_1);
                c.Emit(OpCodes.Ldloc_0);
                c.Emit(OpCodes.Ldarg_1);
                c.Emit(OpCodes.Ldloc, ignitionLocal);
                c.Emit(OpCodes.Ldarg_2);
                c.EmitDelegate<Action<CharacterBody, CharacterBody, DamageInfo, Inventory, GameObject>>((characterBody, victimBody, damageInfo, inventory, victim) =>
                {
                    bool burn = true;
                    // Hits already flagged IgniteOnHit, and attackers with the AffixRed buff, are
                    // left out of this burn.
                    if ((damageInfo.damageType & DamageType.IgniteOnHit) > DamageType.Generic || characterBody.HasBuff(RoR2Content.Buffs.AffixRed)) burn = false;
                    if (burn)
                    {
                        int igniteStack = inventory.GetItemCountEffective(DLC1Content.Items.StrengthenBurn);

                        // The IgnitionCooldown buff on the attacker limits the burn to one per
                        // cooldown window.
                        if (igniteStack > 0 && !characterBody.HasBuff(Main.IgnitionCooldown))
                        {
                            float burnMod = Main.ignitionBurnDamage.Value;
                            // Burn total is the hit's damage times ignitionBurnDamage, so 200
                            // damage at 0.5 gives 100 over the burn, with no stack cap from this
                            // attacker.
                            InflictDotInfo inflictDotInfo = new InflictDotInfo
                            {
                                attackerObject = damageInfo.attacker,
                                victimObject = victim,
                                totalDamage = damageInfo.damage * burnMod,
                                damageMultiplier = 1f,
                                dotIndex = DotController.DotIndex.Burn,
                                maxStacksFromAttacker = uint.MaxValue,
                                hitHurtBox = damageInfo.inflictedHurtbox
                            };
                            // When the attacker object has an OilController, the upgrade check
                            // uses the inventory of its projectile owner's body; otherwise it uses
                            // the inventory passed in.
                            if (damageInfo.attacker.GetComponent<OilController>())
                            {
                                var projectileController = damageInfo.attacker.GetComponent<RoR2.Projectile.ProjectileController>();
                                var attacker = projectileController && projectileController.owner ? projectileController.owner.GetComponent<CharacterBody>() : null;
                                if (projectileController && attacker)
                                {
                                    // CheckDotForUpgrade takes the info by ref, so it can change
                                    // it before InflictDot.
                                    RoR2.StrengthenBurnUtils.CheckDotForUpgrade(attacker.inventory, ref inflictDotInfo);
                                }
                            }
                            else
                            {
                                RoR2.StrengthenBurnUtils.CheckDotForUpgrade(inventory, ref inflictDotInfo);
                            }
                            DotController.InflictDot(ref inflictDotInfo);
                            // The base cooldown is divided by ConvertReductionIntoStackingDivision
                            // of the tank count, so more tanks give a shorter cooldown.
                            float duration = Main.ignitionCooldownTime.Value / Main.ConvertReductionIntoStackingDivision(Main.ignitionCooldownStack.Value, igniteStack);
                            characterBody.AddTimedBuff(Main.IgnitionCooldown, duration);
                        }
                    }

                    if (victimBody && Main.coreEnable.Value)
                    {
                        // The core item is looked up by name on every hit; the null check below
                        // covers a failed lookup.
                        ItemDef igniteOnKillItem = ItemCatalog.GetItemDef(ItemCatalog.FindItemIndex("VV_ITEM_CORE_ITEM"));
                        // The chance is a percentage scaled by the hit's proc coefficient and
                        // rolled with the attacker master's luck, so 10 at proc 0.5 is a 5% roll.
                        if (igniteOnKillItem != null && inventory.GetItemCountEffective(igniteOnKillItem) > 0 && characterBody.master && Util.CheckRoll(Main.coreSlowChance.Value * damageInfo.procCoefficient, characterBody.master))
                        {
                            float duration = Main.GetStackedStats(Main.coreDuration.Value, Main.coreDurationStack.Value, inventory.GetItemCountEffective(igniteOnKillItem));
                            // ClayGoo is the tar debuff; its duration stacks with the core count.
                            victimBody.AddTimedBuff(RoR2Content.Buffs.ClayGoo, duration);
                        }
                    }

                });
                // Branches to the kept ldloc, the very next instruction, so control continues into
                // the rest of ProcessHitEnemy.
                c.Emit(OpCodes.Br, cont);
            }
            else Log.Error(il.Method.Name + " Hook 1 failed!");
        }




    }
}
