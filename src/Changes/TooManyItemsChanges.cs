/*
 * Applies optional rebalances to three TooManyItems items, each switched on by its own config flag
 * in Initialize. Milk Carton gains health through the stat hook and has its retaliation values
 * forced before each orb arrival. Bread Loaf gets a hooked scrap notification that can give the
 * loaf back. Crucifix has its tuning fields set, its holders are kept from having burn overridden,
 * their healing is cut while burning, and DoTs are made armor piercing. Each enabled item's text
 * is rebuilt from the same config values the hooks read.
 */
using System;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;
using BepInEx.Bootstrap;
using static GalvoVel.Changes.Configs;
using GalvoVel.Modules;
using HarmonyLib;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using R2API;
using RoR2;
using RoR2.ConVar;
using TooManyItems.Items.Lunar;
using TooManyItems.Items.Tier1;
using UnityEngine;
using UnityEngine.Networking;

namespace GalvoVel.Changes 
{
    public static class TooManyItemsChanges 
    {
        /// <summary>
        /// Hooks built in Initialize are kept here for the life of the process; nothing in this
        /// class disposes them.
        /// </summary>
        private static Hook loafHook;
        private static Hook milkHook;

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize() 
        {
            if (CommonConfigs.milkEnable.Value) 
            {
                // The MilkCarton values are overwritten on orb arrival since they otherwise get reset
                RecalculateStatsAPI.GetStatCoefficients += OnMilkStats;

                MethodInfo original = AccessTools.Method(typeof(MilkCarton.MilkCartonOrb), nameof(MilkCarton.MilkCartonOrb.OnArrival));
                // The detour wraps OnArrival, so OnMilkArrival runs around every original call.
                milkHook = new Hook(original, (Action<Action<MilkCarton.MilkCartonOrb>, MilkCarton.MilkCartonOrb>)OnMilkArrival);

                // The text shows config values directly: a milkRetaliate of 0.1 appears as 10%,
                // and milkHealth is shown as a flat amount per stack.
                string pickup = $"Gain {CommonConfigs.milkHealth.Value} max health. Retaliate damage from elites.";
                string desc = $"Increases <style=cIsHealing>max health</style> by <style=cIsHealing>{CommonConfigs.milkHealth.Value}</style> <style=cStack>(+{CommonConfigs.milkHealth.Value} per stack)</style>. Retaliate <style=cIsDamage>{CommonConfigs.milkRetaliate.Value * 100f}%</style> <style=cStack>(+{CommonConfigs.milkRetaliate.Value * 100f}% per stack)</style> of the damage taken from <style=cIsDamage>elite enemies</style>.";
                MilkCarton.itemDef.pickupToken = pickup;
                MilkCarton.itemDef.descriptionToken = desc;
            }

            if (CommonConfigs.loafEnable.Value) 
            {
                MethodInfo original = AccessTools.Method(typeof(CharacterMasterNotificationQueue), nameof(CharacterMasterNotificationQueue.PushItemTransformNotification));
                // Hooks item-transform notifications, which is where OnLoafTransform sees a loaf
                // turning into scrap.
                loafHook = new Hook(original, (Action<Action<CharacterMaster, ItemIndex, ItemIndex, CharacterMasterNotificationQueue.TransformationType>, CharacterMaster, ItemIndex, ItemIndex, CharacterMasterNotificationQueue.TransformationType>)OnLoafTransform);

                string desc = $"Gain <style=cIsDamage>1 <style=cStack>(+1 per stack)</style> gold</style> on-kill. After <style=cIsUtility>25 kills</style>, scrap a stack of this item and gain an extra <style=cHumanObjective>25 gold</style>, with a <style=cIsUtility>{CommonConfigs.loafRegenChance.Value}% chance</style> to regain a stack of this item. <style=cIsDamage>Gold amount scales over time</style>.";
                BreadLoaf.itemDef.descriptionToken = desc;
            }

            if (LunarConfigs.crucifixEnable.Value) 
            {
                // These hooks apply to every body, not only Crucifix holders. The debuff, DoT and
                // heal handlers check the item count themselves, but IL_DotBypassArmor changes
                // every DoT that is added.
                On.RoR2.Items.ImmuneToDebuffBehavior.OverrideDebuff_BuffDef_CharacterBody += OnRaincoatDebuff;
                On.RoR2.Items.ImmuneToDebuffBehavior.OverrideDot += OnRaincoatDoT;

                // punishment
                Crucifix.percentDamageReduction = LunarConfigs.crucifixResist.Value;
                Crucifix.percentMaxHealthBurnAmount = LunarConfigs.crucifixBurnPercent.Value;
                Crucifix.percentMaxHealthBurnAmountReduction = LunarConfigs.crucifixBurnStack.Value;

                On.RoR2.HealthComponent.Heal += OnCrucifixHeal;

                IL.RoR2.DotController.AddDot_GameObject_float_HurtBox_DotIndex_float_Nullable1_Nullable1_Nullable1 += IL_DotBypassArmor;

                string desc = $"Reduce damage taken by <style=cIsHealing>{LunarConfigs.crucifixResist.Value * 100f}%</style>, but taking damage <style=cDeath>burns you</style> for <style=cIsHealth>{LunarConfigs.crucifixBurnPercent.Value * 100f}% <style=cStack>(-{LunarConfigs.crucifixBurnStack.Value * 100f}% per stack)</style> max health</style>. While burning, <style=cDeath>all healing recieved is reduced by {LunarConfigs.crucifixHealReduction.Value * 100f}%</style> <style=cStack>(+{LunarConfigs.crucifixHealReduction.Value * 100f}% per stack)</style>.";
                Crucifix.itemDef.descriptionToken = desc;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool OnRaincoatDebuff(On.RoR2.Items.ImmuneToDebuffBehavior.orig_OverrideDebuff_BuffDef_CharacterBody orig, BuffDef buffDef, CharacterBody body)
        {
            // Cooldown buffs always return false without consulting the original, whether or not
            // HasTooManyItems is set.
            if (buffDef.isCooldown) return false;

            if (Configs.HasTooManyItems) 
            {
                ItemDef crucifixDef = Crucifix.itemDef;
                // A Crucifix holder gets false for OnFire, so burning is not overridden for them.
                // Every other case is decided by the original.
                if (buffDef.Equals(RoR2Content.Buffs.OnFire) && body.inventory && body.inventory.GetItemCountEffective(crucifixDef) > 0) 
                {
                    return false;
                }
            }
            return orig(buffDef, body);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool OnRaincoatDoT(On.RoR2.Items.ImmuneToDebuffBehavior.orig_OverrideDot orig, InflictDotInfo inflictDotInfo)
        {
            if (Configs.HasTooManyItems) 
            {
                GameObject victim = inflictDotInfo.victimObject;
                // A missing victim, or one without a CharacterBody, skips the Crucifix check and
                // goes to the original.
                CharacterBody body = victim != null ? victim.GetComponent<CharacterBody>() : null;
                if (body != null) 
                {
                    ItemDef crucifixDef = Crucifix.itemDef;
                    if (inflictDotInfo.dotIndex.Equals(DotController.DotIndex.Burn) && body.inventory && body.inventory.GetItemCountEffective(crucifixDef) > 0) return false;
                }
            }
            return orig(inflictDotInfo);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_DotBypassArmor(ILContext il) 
        {
            ILCursor c = new(il);
            // Matches the store of the computed damage into DotStack.damage, a multiply followed
            // by Mathf.Min, and places the cursor right after it.
            if (c.TryGotoNext(MoveType.After, 
                x => x.MatchMul(), 
                x => x.MatchCall(typeof(Mathf), nameof(Mathf.Min)),
                x => x.MatchStfld(typeof(DotController.DotStack), nameof(DotController.DotStack.damage))))
            {
                // Just set the dotStack to "deal damage in a type that bypasses armor (aka armor piercing)"
                c.Emit(OpCodes.Ldloc, 5);
                // The delegate receives the value in local slot 5 as the DotStack and BypassArmor
                // as an int constant, then writes that as the stack's damage type. This runs for
                // every DoT the method adds, whoever the victim is.
                c.Emit(OpCodes.Ldc_I4, (int)DamageType.BypassArmor);
                c.EmitDelegate<Action<DotController.DotStack, DamageType>>((dotStack, type) => 
                {
                    dotStack.damageType = (DamageTypeCombo)type; // DamageType can be implicity cast into DamageTypeCombo since it just wraps it
                });
            }
            else 
            {
                Log.Error($"{il.Method.Name} Hook 1 failed!");
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static float OnCrucifixHeal(On.RoR2.HealthComponent.orig_Heal orig, HealthComponent self, float amount, ProcChainMask procChainMask, bool nonRegen = true) 
        {
            // Without a body or an inventory, the heal passes through unchanged.
            if (!self.body) return orig(self, amount, procChainMask, nonRegen);
            if (self.body.HasBuff(RoR2Content.Buffs.OnFire)) 
            {
                if (!self.body.inventory) return orig(self, amount, procChainMask, nonRegen);
                ItemDef crucifixDef = Crucifix.itemDef;
                int crucifixCount = self.body.inventory.GetItemCountEffective(crucifixDef);
                if (crucifixCount > 0) 
                {
                    // The reduction is applied once per stack, so the cut compounds: with a
                    // reduction of 0.5 and two stacks, a heal of 100 becomes 25.
                    for (int i = 0; i < crucifixCount; i++) 
                    {
                        amount *= 1f - LunarConfigs.crucifixHealReduction.Value;
                    }
                }
            }
            return orig(self, amount, procChainMask, nonRegen);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void OnLoafTransform(Action<CharacterMaster, ItemIndex, ItemIndex, CharacterMasterNotificationQueue.TransformationType> orig, CharacterMaster characterMaster, ItemIndex oldIndex, ItemIndex newIndex, CharacterMasterNotificationQueue.TransformationType transformationType) 
        {
            // The roll can only trigger when a loaf becomes white scrap through a Default
            // transformation.
            bool wasLoaf = oldIndex.Equals(BreadLoaf.itemDef.itemIndex);
            if (wasLoaf) 
            {
                bool becameWhiteScrap = newIndex.Equals(RoR2Content.Items.ScrapWhite.itemIndex);
                if (becameWhiteScrap) 
                {
                    // CheckRoll takes the chance as a percentage, so a loafRegenChance of 20 means
                    // 20%. On success, a permanent loaf is given before the notification is
                    // pushed.
                    if (transformationType.Equals(CharacterMasterNotificationQueue.TransformationType.Default) && Util.CheckRoll(CommonConfigs.loafRegenChance.Value, characterMaster)) 
                    {
                        Util.PlaySound("Play_ui_artifact_delusion_success", characterMaster.gameObject);
                        characterMaster.inventory.GiveItemPermanent(BreadLoaf.itemDef, 1);
                    }
                }
            }
            // The original notification is always pushed, whether or not a loaf was returned.
            orig(characterMaster, oldIndex, newIndex, transformationType);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnMilkStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            bool hasInventory = sender && sender.inventory;
            if (hasInventory)
            {
                int itemCountEffective = sender.inventory.GetItemCountEffective(MilkCarton.itemDef);
                bool hasMilk = itemCountEffective > 0;
                if (hasMilk)
                {
                    // Added health is the item count times milkHealth: 3 stacks at 25 per stack
                    // add 75 base health.
                    float addedHealth = (float)itemCountEffective * CommonConfigs.milkHealth.Value;
                    args.baseHealthAdd += addedHealth;
                }
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnMilkArrival(Action<MilkCarton.MilkCartonOrb> orig, MilkCarton.MilkCartonOrb self)
        {
            // this does become an issue if I want to change this part of the code back to vanilla TMItems, but that's a later issue
            MilkCarton.percentEliteDamageRetaliation = CommonConfigs.milkRetaliate.Value;
            MilkCarton.percentEliteDamageRetaliationExtraStacks = CommonConfigs.milkRetaliate.Value;
            orig(self);
        }
    }
}
