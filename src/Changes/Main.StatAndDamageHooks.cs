/*
 * Changes item stats and effects for a partial Main class through stat, death, damage and
 * skill-recharge handlers, a server-side hook that attaches item behaviours when an inventory
 * changes, and IL patches that rewrite constants or branches in the hooked game methods. Each
 * block is gated by its own config entry's Value, so a disabled entry leaves that item's hooked
 * behaviour unchanged. The buff definitions built in CreateBuffs are read by the recalc, recharge
 * and Planula code, so they must exist before those handlers run. Warbanners spawned on elite
 * kills are tracked in the shared warbannerInstances list, which caps how many stay alive. Most
 * numbers go through GetStackedStats, so the first stack gives the base value and each further
 * stack adds the stack value.
 */
using System;
using System.Reflection;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.CompilerServices;
using R2API;
using RoR2;
using RoR2.Audio;
using RoR2.Items;
using RoR2.ExpansionManagement;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.AddressableAssets;
using MonoMod.RuntimeDetour;
using MonoMod.Cil;
using BepInEx.Configuration;
using Mono.Cecil;
using Mono.Cecil.Cil;
using GalvoVel.Modules;

namespace GalvoVel.Changes
{
    public partial class Main
    {
        /// <summary>
        /// Returns methods of t, and of its nested types, whose names contain methodName, sorted by
        /// name so that callers can pick one by its index in a stable order.
        /// </summary>
        public static List<MethodInfo> GetAnonymousMethods(Type t, string methodName)
		{
			var output = new List<MethodInfo>();
            // DeclaredOnly restricts this to types declared directly on t, so nested types of
            // nested types are not searched.
            var nestedTypes = t.GetNestedTypes(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            for (int i = 0; i < nestedTypes.Length; i++)
            {
                // Only nested types whose name contains "<>" are searched, and every matching
                // method inside one is kept whatever its accessibility.
                if (!nestedTypes[i].Name.Contains("<>")) continue;

                var mInfos = nestedTypes[i].GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
                for (int j = 0; j < mInfos.Length; j++)
                {
                    if (mInfos[j].Name.Contains(methodName))
                        output.Add(mInfos[j]);
                }
            }

            // Methods declared directly on t are also scanned, but only those with "<" in their
            // name.
            var nestedMInfos = t.GetMethods(BindingFlags.DeclaredOnly | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.Instance | BindingFlags.Static);
            for (int i = 0; i < nestedMInfos.Length; i++)
            {
                if (!nestedMInfos[i].Name.Contains("<")) continue;

                if (nestedMInfos[i].Name.Contains(methodName))
                    output.Add(nestedMInfos[i]);
            }
			// Ordering by name is the only sort applied, so methods with equal names keep no
			// guaranteed relative order.
			return output.OrderBy(m => m.Name).ToList();
		}

        /// <summary>
        /// Registers every custom buff through Buffs.AddNewBuff and stores each in a field that the
        /// other handlers in this class read.
        /// </summary>
        private void CreateBuffs()
        {
            // WaitForCompletion blocks until the Addressables sprite is loaded, so the buff is
            // created with its icon already set.
            MeatBuff = Buffs.AddNewBuff("BraleriaMeatBuff", Addressables.LoadAssetAsync<Sprite>("RoR2/Base/Croco/texBuffRegenBoostIcon.tif").WaitForCompletion(), Color.green, true, false, false, false);
            IgnitionCooldown = Buffs.AddNewBuff("BraleriaIgnitionCooldown", Addressables.LoadAssetAsync<Sprite>("RoR2/DLC1/StrengthenBurn/texBuffStrongerBurnIcon.tif").WaitForCompletion(), Color.grey, false, true, true, false);
            ScytheCooldown = Buffs.AddNewBuff("BraleriaScytheCooldown", Addressables.LoadAssetAsync<Sprite>("RoR2/Base/Croco/texBuffRegenBoostIcon.tif").WaitForCompletion(), Color.grey, false, true, true, false);
            // opticsIcon and the other icon fields below are read as they stand when this runs, so
            // they need to hold their sprites before CreateBuffs is called.
            OpticsBuff = Buffs.AddNewBuff("BraleriaOpticsBuff", opticsIcon, Color.magenta, true, false, false, false);
            TransmitterCooldown = Buffs.AddNewBuff("BraleriaTransmitterCooldown", transmitterIcon, Color.gray, false, false, true, false);
            GenesisBuff = Buffs.AddNewBuff("BraleriaGenesisBuff", genesisIcon, new Color(0f, 0.75f, 1f, 0.8f), true, false, false, false);
            // Uses the same icon and colour as GenesisBuff and differs only in the last flag.
            GenesisBuffPrecise = Buffs.AddNewBuff("BraleriaGenesisBuffPrecise", genesisIcon, new Color(0f, 0.75f, 1f, 0.8f), true, false, false, true);
            SpareAmmunition = Buffs.AddNewBuff("BraleriaSpareAmmunition", ammoIcon, new Color(1f, 1f, 0f, 1f), true, false, false, false);
            StealthDamageBuff = Buffs.AddNewBuff("BraleriaStealthDamageBuff", stealthIcon, Color.yellow, false, false, false, false);
            ChronoRechargeBuff = Buffs.AddNewBuff("BraleriaChronoRechargeBuff", chronoIcon, Color.white, true, false, false, false);
            EmbryoBuff = Buffs.AddNewBuff("BraleriaEmbryoBuff", embryoIcon, Color.white, true, false, false, false);
        }
        /// <summary>
        /// Builds the grey per-stack suffix for an item description. For num 5 and type "%" it
        /// returns " &lt;style=cStack&gt;(+5% per stack)&lt;/style&gt;".
        /// </summary>
        public static string GetStackDesc(float num, string type)
        {
            if (num > 0)
            {
                return " <style=cStack>(+" + num + type + " per stack)</style>";
            }
            else if (num < 0)
            {
                // A negative number already carries its own minus sign, so no "+" is added here.
                return " <style=cStack>(" + num + type + " per stack)</style>";
            }
            else
            {
                // A zero stack value yields no suffix at all.
                return "";
            }
        }

        /// <summary>
        /// Linear stacking in which the first item gives baseStat and each extra item adds
        /// stackStat. For base 10, stack 5 and 3 items: 10 - 5 + 15 = 20.
        /// </summary>
        public static float GetStackedStats(float baseStat, float stackStat, int itemCount)
        {
            // With an itemCount of 0 this returns baseStat - stackStat, not zero, so callers check
            // the count before using it.
            float statValue = baseStat - stackStat + (stackStat * itemCount);
            return statValue;
        }

        /// <summary>
        /// Integer version of GetStackedStats, used for buff and warbanner counts. For base 3,
        /// stack 1 and 2 items: 3 - 1 + 2 = 4.
        /// </summary>
        public static int GetStackedStatsInt(int baseStat, int stackStat, int itemCount)
        {
            int statValue = baseStat - stackStat + (stackStat * itemCount);
            return statValue;
        }

        /// <summary>
        /// Turns a fractional reduction into a divisor that grows linearly with item count and is 1
        /// for one item. For baseFraction 0.5: reduction 0.5, (1.5 / 0.5) - 2 = 1, so 3 items give
        /// 1 * 2 + 1 = 3. For 0.8: reduction 0.2, 6 - 2 = 4, so 2 items give 5.
        /// </summary>
        public static float ConvertReductionIntoStackingDivision(float baseFraction, int itemCount)
        {
            float reduction = 1 - baseFraction;

            // This equals 1 / reduction - 1, the extra divisor added by each stack beyond the
            // first. A baseFraction of 0 gives 0 here, so the divisor stays 1 whatever the count.
            float BCD = (1 + reduction) / reduction - 2;
            BCD *= itemCount - 1;
            BCD += 1;
            return BCD;
        }

        /// <summary>
        /// Logs every component on the object and its children, one message each.
        /// </summary>
        public static void DumpComponents(GameObject gameObject)
        {
            var components = gameObject.GetComponentsInChildren(typeof(Component));
            foreach (var component in components)
            {
                Log.Message(component);
            }
        }

        /// <summary>
        /// RecalculateStatsAPI handler. It adds to the shared args accumulators rather than setting
        /// stats, so it combines with other handlers and with the game's own values.
        /// </summary>
        private void OnRecalcStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            // Every item block below needs an inventory, so a body without one gets none of these
            // changes.
            bool validInventory = sender && sender.inventory;
            if (validInventory)
            {
                int meatCount = sender.inventory.GetItemCountEffective(RoR2Content.Items.FlatHealth);
                if (meatCount > 0 && meatEnable.Value)
                {
                    // Subtracts 25 per item from the configured health before adding it. For
                    // meatHealth 40 and 2 items, 2 * 15 = 30 health is added.
                    float flatHealth = meatCount * (meatHealth.Value - 25);
                    args.baseHealthAdd += flatHealth;
                    // Regen scales with MeatBuff stacks, not with item count.
                    float buffCount = sender.GetBuffCount(MeatBuff);
                    args.baseRegenAdd += buffCount * meatRegen.Value;
                }

                int knurlCount = sender.inventory.GetItemCountEffective(RoR2Content.Items.Knurl);
                if (knurlCount > 0 && knurlEnable.Value)
                {
                    // The same amount goes into both the base and the per-level fields, so the
                    // bonus also grows with level.
                    float hp = knurlCount * knurlHP.Value;
                    args.levelHealthAdd += hp;
                    args.baseHealthAdd += hp;
                    float regen = knurlCount * knurlRegen.Value;
                    args.levelRegenAdd += regen;
                    args.baseRegenAdd += regen;
                }

                int lanternCount = sender.inventory.GetItemCountEffective(DLC2Content.Items.AttackSpeedPerNearbyAllyOrEnemy);
                int lanternBuff = sender.GetBuffCount(DLC2Content.Buffs.AttackSpeedPerNearbyAllyOrEnemyBuff);
                // Needs both the item and its buff, and the regen scales with buff stacks times
                // the stacked per-item value. For regen 1, stack 0.5, 3 items and 4 buffs: 4 * 2 =
                // 8.
                if (lanternCount > 0 && lanternBuff > 0 && lanternEnable.Value)
                {
                    float regen = lanternBuff * GetStackedStats(lanternRegen.Value, lanternRegenStack.Value, lanternCount);
                    args.baseRegenAdd += regen;
                }

                // infusionBonus is truncated to an int and each point counts as one unit. For
                // infusionSpeed 0.5 and a bonus of 100, 100 * 0.005 = 0.5 is added to the
                // move-speed multiplier.
                int infusionCount = (int)sender.inventory.infusionBonus;
                if (infusionCount > 0 && infusionEnable.Value)
                {
                    float movespeed = infusionCount * (infusionSpeed.Value / 100f);
                    args.moveSpeedMultAdd += movespeed;
                }

                // Counts stacks of the Warped Echo debuff on this body, not items. Each stack
                // raises attack and move speed by the same amount.
                int warpedEchoCount = sender.GetBuffCount(DLC2Content.Buffs.DelayedDamageDebuff);
                if (warpedEchoCount > 0 && warpedEchoEnable.Value)
                {
                    args.attackSpeedMultAdd += warpedEchoStats.Value * warpedEchoCount;
                    args.moveSpeedMultAdd += warpedEchoStats.Value * warpedEchoCount;
                }

                int ammoCount = sender.GetBuffCount(SpareAmmunition);
                if (ammoCount > 0 && bandolierEnable.Value)
                {
                    args.attackSpeedMultAdd += bandolierSpeed.Value * ammoCount;
                }

                if (sender.HasBuff(RoR2Content.Buffs.Warbanner) && warbannerEnable.Value)
                {
                    // Counts WardOnLevel across connected player-controlled characters, dead or
                    // alive, so every body inside a banner gets the team-wide stacking.
                    int WoL = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(RoR2Content.Items.WardOnLevel.itemIndex) { requiresAlive = false, requiresConnected = true, onlyPlayerControlledCharacters = true, requiredTeam = TeamIndex.Player });
                    // Mathf.Min caps the result at the base value, so only a negative stack value
                    // changes it. For base 0.3, stack -0.05 and 3 banners: 0.3 + 0.05 - 0.15 =
                    // 0.2. A positive stack stays at 0.3.
                    float bannerStats = Mathf.Min(GetStackedStats(warbannerStats.Value, warbannerStatsStack.Value, WoL), warbannerStats.Value);
                    // Goes into the total multipliers, which scale the final stats, rather than
                    // into the additive multiplier pools used by the other items.
                    args.attackSpeedTotalMult += bannerStats;
                    args.moveSpeedTotalMult += bannerStats;
                    args.damageTotalMult += bannerStats;
                }

                int antlerCount = sender.GetBuffCount(DLC2Content.Buffs.ElusiveAntlersBuff);
                if (antlerCount > 0 && antlersEnable.Value)
                {
                    args.moveSpeedMultAdd += antlersSpeed.Value * antlerCount;
                }

                int harpoonBuff = sender.GetBuffCount(DLC1Content.Buffs.KillMoveSpeed);
                if (harpoonBuff > 0 && harpoonEnable.Value)
                {
                    args.moveSpeedMultAdd += harpoonBonus.Value * harpoonBuff;
                }

                int dischargeCount = sender.GetBuffCount(DLC3Content.Buffs.ShockDamageEnergized);
                if (dischargeCount > 0 && conductorEnable.Value)
                {
                    // Here the stacking runs over buff stacks rather than item count, and the same
                    // value is applied to move and attack speed.
                    float conductorStats = GetStackedStats(conductorBoost.Value, conductorBoostStack.Value, dischargeCount);
                    args.moveSpeedTotalMult += conductorStats;
                    args.attackSpeedTotalMult += conductorStats;
                }
            }
        }

        /// <summary>
        /// Global death handler that places warbanners on elite kills and refreshes Harpoon speed
        /// buffs for the killer. Both read the attacker's master inventory, so attackers without a
        /// master are skipped.
        /// </summary>
        private void OnDeathProcGlobal(DamageReport report)
        {
            CharacterBody attackerBody = report.attackerBody;
            bool validInventory = attackerBody && attackerBody.master && attackerBody.master.inventory;
            if (validInventory)
            {
                // Warbanner Logic
                if (warbannerEnable.Value && report.victimBody != null && report.victimBody.isElite)
                {
                    // The team count drives the cap below, but a banner is only placed if the
                    // killer holds the item itself.
                    int itemCount = Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(RoR2Content.Items.WardOnLevel.itemIndex) { requiresAlive = false, requiresConnected = true, onlyPlayerControlledCharacters = true, requiredTeam = TeamIndex.Player });
                    if (itemCount > 0 && attackerBody.master.inventory.GetItemCountEffective(RoR2Content.Items.WardOnLevel) > 0)
                    {
                        GameObject warbanner = UnityEngine.Object.Instantiate(LegacyResourcesAPI.Load<GameObject>("Prefabs/NetworkedObjects/WarbannerWard"), attackerBody.transform.position, Quaternion.identity);
                        warbanner.GetComponent<TeamFilter>().teamIndex = TeamIndex.Player;
                        // Networkradius is used so the radius is synchronised to clients once the
                        // ward is spawned.
                        warbanner.GetComponent<BuffWard>().Networkradius = warbannerRadius.Value;

                        // Maximum number of live banners. For warbannerMax 3, stack 1 and a team
                        // count of 2, the cap is 4.
                        int warbannerTotal = GetStackedStatsInt(warbannerMax.Value, warbannerMaxStack.Value, itemCount);
                        var keepDestroying = true;
                        // Each pass counts live banners and finds the one with the largest
                        // stopwatch, then destroys it while the count is at or above the cap. With
                        // a cap of 4 and 4 alive, one is removed, leaving room for the new one to
                        // make 4.
                        while (keepDestroying)
                        {
                            int currentWarbanners = 0;
                            WarbannerToken oldestWarbanner = new WarbannerToken();
                            float oldestTimer = 0;
                            foreach (WarbannerToken warbannerInstance in warbannerInstances)
                            {
                                // Entries whose object is already gone are neither counted nor
                                // considered, and are left in the list.
                                if (warbannerInstance != null && warbannerInstance.gameObject != null)
                                {
                                    currentWarbanners++;
                                    // Strict comparison, so among banners with equal stopwatch
                                    // values the first one found stays the candidate.
                                    if (oldestTimer < warbannerInstance.stopwatch)
                                    {
                                        oldestTimer = warbannerInstance.stopwatch;
                                        oldestWarbanner = warbannerInstance;
                                    }
                                }
                            }
                            if (currentWarbanners >= warbannerTotal && oldestWarbanner != null)
                            {
                                warbannerInstances.Remove(oldestWarbanner);
                                NetworkServer.Destroy(oldestWarbanner.gameObject);
                            }
                            else
                            {
                                keepDestroying = false;
                            }
                        }

                        // The token is added and recorded before NetworkServer.Spawn, so the new
                        // banner is already in the list the next time the cap is checked.
                        WarbannerToken newWarbanner = warbanner.AddComponent<WarbannerToken>();
                        warbannerInstances.Add(newWarbanner);

                        NetworkServer.Spawn(warbanner);
                    }
                }
                // Harpoon Logic
                if (harpoonEnable.Value)
                {
                    int itemCount = attackerBody.master.inventory.GetItemCountEffective(DLC1Content.Items.MoveSpeedOnKill);
                    if (itemCount > 0)
                    {
                        // Number of buff stacks to grant per kill, computed from the item count.
                        int buffTotal = GetStackedStatsInt(harpoonCount.Value, harpoonCountStack.Value, itemCount);
                        // Clearing first makes every kill reset the stacks to a fresh set rather
                        // than adding to old ones.
                        attackerBody.ClearTimedBuffs(DLC1Content.Buffs.KillMoveSpeed);
                        for (int i = 0; i < buffTotal; i++)
                        {
                            // Each stack gets a longer duration, so they expire one at a time.
                            // With a duration of 1 and 3 stacks they last 1, 2 and 3 seconds, and
                            // speed fades in steps.
                            attackerBody.AddTimedBuff(DLC1Content.Buffs.KillMoveSpeed, harpoonDuration.Value * (i + 1));
                        }

                        EffectData effectData = new EffectData();
                        effectData.origin = attackerBody.corePosition;
                        CharacterMotor characterMotor = attackerBody.characterMotor;
                        bool flag3 = false;
                        if (characterMotor)
                        {
                            Vector3 moveDirection = characterMotor.moveDirection;
                            // Points the effect along the movement direction. A standing or
                            // motorless body falls back to its transform rotation below.
                            if (moveDirection != Vector3.zero)
                            {
                                effectData.rotation = Util.QuaternionSafeLookRotation(moveDirection);
                                flag3 = true;
                            }
                        }
                        if (!flag3)
                        {
                            effectData.rotation = attackerBody.transform.rotation;
                        }
                        EffectManager.SpawnEffect(LegacyResourcesAPI.Load<GameObject>("Prefabs/Effects/MoveSpeedOnKillActivate"), effectData, true);
                    }
                }
            }
        }

        /// <summary>
        /// Runs the original damage first, so the health threshold check below sees health after
        /// this hit.
        /// </summary>
        private void OnTakeDamage(On.RoR2.HealthComponent.orig_TakeDamage orig, HealthComponent self, DamageInfo info)
        {
            orig.Invoke(self, info);

            if (stealthEnable.Value)
            {
                // A hit that leaves health below stealthThreshold can trigger the cloak, as long
                // as the body has a PhasingBodyBehavior with stacks.
                if (self.body != null && self.body.inventory != null && self.IsHealthBelowThreshold(stealthThreshold.Value))
                {
                    PhasingBodyBehavior component = self.gameObject.GetComponent<PhasingBodyBehavior>();
                    if (component != null && component.stack > 0)
                    {
                        // The cooldown shrinks with stacks. For stealthCooldown 30,
                        // stealthCooldownStack 0.5 and 3 stacks, the divisor is 3 and the cooldown
                        // is 10 seconds.
                        float taoCooldown = stealthCooldown.Value / ConvertReductionIntoStackingDivision(stealthCooldownStack.Value, component.stack);

                        // The cloak and the PhasingCooldown buff both block retriggering, so it
                        // fires at most once per cooldown and not while already cloaked.
                        if (!self.body.hasCloakBuff && !self.body.HasBuff(RoR2Content.Buffs.PhasingCooldown))
                        {
                            self.body.AddTimedBuff(RoR2Content.Buffs.Cloak, component.buffDuration);
                            self.body.AddTimedBuff(RoR2Content.Buffs.CloakSpeed, component.buffDuration);
                            self.body.AddTimedBuff(RoR2Content.Buffs.PhasingCooldown, taoCooldown);

                            EffectManager.SpawnEffect(component.effectPrefab, new EffectData
                            {
                                origin = self.transform.position,
                                rotation = Quaternion.identity
                            }, true);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Adds extra recharge time to a skill's delta before the original runs. Every bonus is
        /// computed from the unmodified dt, so they add up instead of compounding.
        /// </summary>
        private void OnSkillRecharge(Action<GenericSkill, float, bool> orig, GenericSkill self, float dt, bool continuous)
        {
            float baseTime = dt;
            if (warpedEchoEnable.Value && self && self.characterBody)
            {
                int count = self.characterBody.GetBuffCount(DLC2Content.Buffs.DelayedDamageDebuff);
                if (count > 0)
                {
                    // For dt 0.02, 2 debuff stacks and warpedEchoStats 0.1, 0.004 is added, giving
                    // 0.024.
                    dt += baseTime * count * warpedEchoStats.Value;
                }
            }
            if (chronoEnable.Value && self && self.characterBody)
            {
                int type = self.characterBody.GetBuffCount(ChronoRechargeBuff);
                if (type > 0)
                {
                    dt += baseTime * type * chronoRecharge.Value;
                }
            }
            if (harpoonEnable.Value && self && self.characterBody)
            {
                // The Harpoon recharge bonus applies only when this skill is the body's utility
                // slot.
                if (self.characterBody.skillLocator.utility == self)
                {
                    int count = self.characterBody.GetBuffCount(DLC1Content.Buffs.KillMoveSpeed);
                    if (count > 0)
                    {
                        dt += baseTime * count * harpoonBonus.Value;
                    }
                }
            }
            // The original receives the boosted dt, so cooldowns tick faster in proportion to the
            // bonuses.
            orig.Invoke(self, dt, continuous);
        }

    #region AddNewItemBehaviors
        /// <summary>
        /// On the server only, attaches or refreshes each custom item behaviour with the body's
        /// current item count before the original inventory-changed logic runs.
        /// </summary>
        private void AddNewItemBehaviours(On.RoR2.CharacterBody.orig_OnInventoryChanged orig, CharacterBody self)
        {
            if (NetworkServer.active)
            {
                if (transmitterEnable.Value)
                {
                    // Each call passes the effective count, including zero, so the behaviour
                    // always tracks the current inventory.
                    self.AddItemBehavior<NewTransmitterBehaviour>(self.inventory.GetItemCountEffective(DLC2Content.Items.TeleportOnLowHealth));
                }
                if (chronoEnable.Value)
                {
                    self.AddItemBehavior<NewChronoBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.SlowOnHit));
                }
                if (bandolierEnable.Value)
                {
                    self.AddItemBehavior<NewBandolierBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.Bandolier));
                }
                if (icbmEnable.Value)
                {
                    self.AddItemBehavior<NewICBMBehaviour>(self.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile));
                }
                if (warbondsEnable.Value)
                {
                    self.AddItemBehavior<NewBarrageOnBossBehaviour>(self.inventory.GetItemCountEffective(DLC2Content.Items.BarrageOnBoss));
                }
                if (conductorEnable.Value)
                {
                    self.AddItemBehavior<NewConductorBehaviour>(self.inventory.GetItemCountEffective(DLC3Content.Items.ShockDamageAura));
                }
                if (planulaEnable.Value)
                {
                    self.AddItemBehavior<NewPlanulaBehaviour>(self.inventory.GetItemCountEffective(RoR2Content.Items.ParentEgg));
                }
            }

            orig.Invoke(self);
        }
    #endregion
    #region SeerLensesHook

        /// <summary>
        /// IL patch. It finds the load of the CritGlassesVoid item and the next local store after
        /// it, then writes 0 into that local right after the store. Later reads of that local in
        /// the hooked method see 0, and OnSeerProcessHit supplies the replacement effect.
        /// </summary>
        public void IL_SeerDamageProcess(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            var moveType = MoveType.After;

            int damageLoc = -1;


            // If either match fails, the method is left unchanged and only an error is logged.
            if (c.TryGotoNext(moveType,
                          x => x.MatchLdsfld(typeof(DLC1Content.Items), "CritGlassesVoid")
                        ))
            {
                if (c.TryGotoNext(moveType,
                          x => x.MatchStloc(out damageLoc)
                        ))
                {
                    c.Emit(OpCodes.Ldc_I4_0);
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
        /// Runs the original hit processing first, then rolls this item's effect as an extra damage
        /// instance.
        /// </summary>
        public void OnSeerProcessHit(On.RoR2.GlobalEventManager.orig_ProcessHitEnemy orig, GlobalEventManager self, DamageInfo info, GameObject victim)
        {
            orig.Invoke(self, info, victim);
            var victimBody = victim.GetComponent<CharacterBody>();
            if (info.attacker != null)
            {
                var attackerBody = info.attacker.GetComponent<CharacterBody>();
                // Requires a living victim, a hit that was not rejected and a positive proc
                // coefficient, so hits that cannot proc never trigger it.
                if (victimBody != null && victimBody.healthComponent && victimBody.healthComponent.alive && attackerBody != null && info.procCoefficient > 0f && !info.rejected)
                {
                    CharacterMaster attackerMaster = attackerBody.master;
                    if (attackerMaster != null)
                    {
                        Inventory attackerInventory = attackerMaster.inventory;
                        if (attackerInventory != null)
                        {
                            int itemCount = attackerInventory.GetItemCountEffective(DLC1Content.Items.CritGlassesVoid);
                            if (itemCount > 0)
                            {
                                // Chance in percent for Util.CheckRoll, which also receives the
                                // attacker's master.
                                float chance = GetStackedStats(seerChance.Value, seerChanceStack.Value, itemCount);
                                // A proc chain carrying ResetChances skips the roll and always
                                // triggers.
                                if (info.procChainMask.HasProc(ProcType.ResetChances) || Util.CheckRoll(chance, attackerMaster))
                                {
                                    // A procCoefficient of 0 keeps this hit from starting further
                                    // proc effects, and crit is forced off so the damage is
                                    // attacker damage times 99.99 as written.
                                    DamageInfo damageInfo = new DamageInfo
                                    {
                                        damage = attackerBody.damage * 99.99f,
                                        damageColorIndex = DamageColorIndex.Void,
                                        damageType = new DamageTypeCombo(DamageType.Generic, DamageTypeExtended.Generic, DamageSource.NoneSpecified),
                                        attacker = info.attacker,
                                        crit = false,
                                        force = Vector3.zero,
                                        inflictor = info.inflictor,
                                        position = info.position,
                                        procChainMask = info.procChainMask,
                                        procCoefficient = 0f
                                    };
                                    // Applied straight through TakeDamage, so the OnTakeDamage
                                    // hook in this class also runs for it.
                                    victimBody.healthComponent.TakeDamage(damageInfo);
                                    EffectManager.SpawnEffect(seerHitPrefab, new EffectData
                                    {
                                        origin = victimBody.corePosition,
                                        scale = victimBody ? victimBody.radius : 1f
                                    }, true);
                                }
                            }
                        }
                    }
                }
            }
        }
    #endregion
    #region PlanulaHook
        /// <summary>
        /// IL patch on the branch taken when the parentEgg item count is above zero. It inserts a
        /// call to the delegate below, then an unconditional jump to that branch's skip target, so
        /// the original code in that branch never runs.
        /// </summary>
        public void IL_PlanulaDamageProcess(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            var moveType = MoveType.After;

            ILLabel nextInstr = il.DefineLabel();
            // The ble target is captured as nextInstr so the emitted jump goes where the original
            // skip would have gone.
            if (c.TryGotoNext(moveType,
                          x => x.MatchLdfld<HealthComponent.ItemCounts>("parentEgg"),
                          x => x.MatchLdcI4(0),
                          x => x.MatchBle(out nextInstr)
                        ))
            {
                // Loads this HealthComponent as the delegate's argument.
                c.Emit(OpCodes.Ldarg_0);
                c.EmitDelegate<Action<HealthComponent>>((self) =>
                {
                    var body = self.body;
                    if (body != null)
                    {
                        int buffCount = body.GetBuffCount(EmbryoBuff);
                        // Heals only when the body has EmbryoBuff stacks and is below 99% health,
                        // so stacks build up while at full health.
                        if (buffCount > 0 && self.health < self.fullHealth * 0.99f)
                        {
                            float healAmount = buffCount * planulaFlatHeal.Value;
                            // For 2 stacks, flat 5, percent 0.01 and 500 full health: 10 + 10 = 20
                            // health.
                            float percentageHeal = buffCount * planulaPercentHeal.Value * self.fullHealth;
                            self.Heal(healAmount + percentageHeal, default(ProcChainMask), true);
                            // All stacks are spent in one heal, so the next heal needs new stacks.
                            body.SetBuffCount(EmbryoBuff.buffIndex, 0);
                            EntitySoundManager.EmitSoundServer(LegacyResourcesAPI.Load<NetworkSoundEventDef>("NetworkSoundEventDefs/nseParentEggHeal").index, self.gameObject);
                        }
                    }
                });
                // Jumps over the original branch body. Without it the original effect would run as
                // well.
                c.Emit(OpCodes.Br, nextInstr);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
         #endregion
    #region Conductor 
        /// <summary>
        /// Two IL patches. The first multiplies a damage local by the delegate's returned
        /// multiplier. The second jumps over the store that sets crit to true after the
        /// ShockDamageEnergized buff is checked.
        /// </summary>
        public void IL_ConductorDamageProcess(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            var moveType = MoveType.After;

            int damageLoc = -1;

            // Matches a field read of DamageInfo.damage stored into a local, and keeps that
            // local's index.
            if (c.TryGotoNext(moveType,
                         x => x.MatchLdloc(out int _),
                         x => x.MatchLdfld(out FieldReference _),
                         x => x.MatchLdfld<DamageInfo>("damage"),
                         x => x.MatchStloc(out damageLoc)
                        ))
            {
                c.Emit(OpCodes.Ldloc, damageLoc);
                // Argument 1 must be the DamageInfo the delegate expects.
                c.Emit(OpCodes.Ldarg_1);
                c.EmitDelegate<Func<DamageInfo, float>>(delegate (DamageInfo info)
                {
                    if (info.attacker != null)
                    {
                        var attackerBody = info.attacker.GetComponent<CharacterBody>();
                        if (attackerBody != null && info.damageType.damageTypeExtended == DamageTypeExtended.Shock)
                        {
                            int buffCount = attackerBody.GetBuffCount(DLC3Content.Buffs.ShockDamageEnergized);
                            if (buffCount > 0)
                            {
                                // For boost 0.2, stack 0.1 and 3 buffs: 0.2 - 0.1 + 0.3 + 1 = 1.4
                                // times damage.
                                float conductorDamage = GetStackedStats(conductorBoost.Value, conductorBoostStack.Value, buffCount) + 1;
                                return conductorDamage;
                            }
                        }
                    }
                    // Attacks that are not Shock, or attackers without the buff, keep their damage
                    // unchanged.
                    return 1f;
                });
                c.Emit(OpCodes.Mul);
                c.Emit(OpCodes.Stloc, damageLoc);
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }

            // A failed first match leaves the cursor where it was, so this search still starts
            // from there.
            if (c.TryGotoNext(moveType,
                          x => x.MatchLdsfld(typeof(DLC3Content.Buffs), "ShockDamageEnergized")
                        ))
            {
                if (c.TryGotoNext(moveType,
                          x => x.MatchLdloc(out int _),
                          x => x.MatchLdfld(out FieldReference _),
                          x => x.MatchLdcI4(1),
                          x => x.MatchStfld<DamageInfo>("crit")
                        ))
                {
                    // After the match the cursor sits past the crit store. That next instruction
                    // becomes the jump target, and moving back 4 places the cursor before the
                    // matched ldloc.
                    Instruction label = c.Next;
                    c.Index = c.Index - 4;
                    // The inserted jump skips all four matched instructions, so the crit field
                    // keeps its earlier value.
                    c.Emit(OpCodes.Br, label);
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2.2 failed!");
                }
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 2.1 failed!");
            }
        }
        /// <summary>
        /// After the ShockDamageEnergized buff is loaded, changes the next 0.3 float constant to 0,
        /// so this buff's stat boost comes only from OnRecalcStats.
        /// </summary>
        public void IL_ConductorRecalcStats(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            var moveType = MoveType.After;

            int oldStat = -1;

            if (c.TryGotoNext(moveType,
                          x => x.MatchLdsfld(typeof(DLC3Content.Buffs), "ShockDamageEnergized")
                        ))
            {
                // Without MoveType.After the cursor stops before the matched constant, so c.Next
                // is that instruction.
                if (c.TryGotoNext(
                          x => x.MatchLdcR4(0.3f)
                        ))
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


    #endregion
    }
}
