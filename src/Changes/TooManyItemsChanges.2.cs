/*
 * Rebalances three TooManyItems items, each gated by its own config toggle and wired up in
 * Initialize. Milk Carton gets flat max health through RecalculateStatsAPI, and its elite
 * retaliation fields are overwritten from config each time its orb arrives. Bread Loaf's scrapping
 * notification is detoured to roll for a returned loaf. Crucifix gets config stats, its burns are
 * exempted from the raincoat debuff block, healing is cut while burning, and DotController.AddDot
 * is IL-patched to stamp a damage type on new DoT stacks. Item text is rewritten to match the
 * config values.
 */
using BepInEx;
using BepInEx.Configuration;
using EntityStates;
using EntityStates.Mage.Weapon;
using HarmonyLib;
using HG;
using R2API;
using RoR2;
using RoR2.Items;
using System;
using System.Linq;
using TooManyItems.Items.Lunar;
using TooManyItems.Items.Tier1;
using UnityEngine;
using static RoR2.DotController;
using MonoMod.RuntimeDetour;
using static RoR2.Orbs.VineOrb;
using static RoR2.RoR2Content.Items;
using static RoR2.RoR2Content.Buffs;
using static RoR2.RoR2Content.DamageTypes;
using static TooManyItems.Items.Tier1.MilkCarton;
using System.Runtime.CompilerServices;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RoR2.ExpansionManagement;

namespace GalvoVel.Changes
{
    public static class TooManyItemsChanges
    {
        /// <summary>
        /// Detour objects kept in static fields once Initialize creates them.
        /// </summary>
        static Hook loafHook;
        static Hook milkHook;

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            // The milk hooks and text are registered only when the milk change is on, and the text
            // uses the same per-stack value for the first and extra stacks.
            if (Main.milkEnable.Value)
            {
                RecalculateStatsAPI.GetStatCoefficients += OnMilkStats;
                var milkMethod = AccessTools.Method(typeof(MilkCartonOrb), "OnArrival");
                milkHook = new Hook(milkMethod, new Action<Action<MilkCartonOrb>, MilkCartonOrb>(OnMilkArrival));

                string milkPUT = $"Gain {Main.milkHealth.Value} max health. Retaliate damage from elites.";
                string milkDesc = $"Increases <style=cIsHealing>max health</style> by <style=cIsHealing>{Main.milkHealth.Value}</style> <style=cStack>(+{Main.milkHealth.Value} per stack)</style>. Retaliate <style=cIsDamage>{Main.milkRetaliate.Value * 100}%</style> <style=cStack>(+{Main.milkRetaliate.Value * 100}% per stack)</style> of the damage taken from <style=cIsDamage>elite enemies</style>.";
                // The token fields are assigned the finished English strings directly.
                MilkCarton.itemDef.pickupToken = milkPUT;
                MilkCarton.itemDef.descriptionToken = milkDesc;
            }

            if (Main.loafEnable.Value)
            {
                var loafMethod = AccessTools.Method(typeof(CharacterMasterNotificationQueue), "PushItemTransformNotification");
                loafHook = new Hook(loafMethod, new Action<Action<CharacterMaster, ItemIndex, ItemIndex, CharacterMasterNotificationQueue.TransformationType>, CharacterMaster, ItemIndex, ItemIndex, CharacterMasterNotificationQueue.TransformationType>(OnLoafTransform));

                // Only the regain chance in this text comes from config; the other numbers are
                // fixed strings.
                string descLoaf = $"Gain <style=cIsDamage>1 <style=cStack>(+1 per stack)</style> gold</style> on-kill. After <style=cIsUtility>25 kills</style>, scrap a stack of this item and gain an extra <style=cHumanObjective>25 gold</style>, with a <style=cIsUtility>{Main.loafRegenChance.Value}% chance</style> to regain a stack of this item. <style=cIsDamage>Gold amount scales over time</style>.";
                BreadLoaf.itemDef.descriptionToken = descLoaf;
            }

            if (Main.crucifixEnable.Value)
            {
                On.RoR2.Items.ImmuneToDebuffBehavior.OverrideDebuff_BuffDef_CharacterBody += OnRaincoatDebuff;
                On.RoR2.Items.ImmuneToDebuffBehavior.OverrideDot += OnRaincoatDoT;

                // Crucifix's static stats are replaced with config values once, during
                // initialization.
                Crucifix.percentDamageReduction = Main.crucifixResist.Value;
                Crucifix.percentMaxHealthBurnAmount = Main.crucifixBurnPercent.Value;
                Crucifix.percentMaxHealthBurnAmountReduction = Main.crucifixBurnStack.Value;

                On.RoR2.HealthComponent.Heal += OnCrucifixHeal;
                IL.RoR2.DotController.AddDot_GameObject_float_HurtBox_DotIndex_float_Nullable1_Nullable1_Nullable1 += IL_DotBypassArmor;

                string dt = $"Reduce damage taken by <style=cIsHealing>{Main.crucifixResist.Value * 100}%</style>, but taking damage <style=cDeath>burns you</style> for <style=cIsHealth>{Main.crucifixBurnPercent.Value * 100}% <style=cStack>(-{Main.crucifixBurnStack.Value * 100}% per stack)</style> max health</style>. While burning, <style=cDeath>all healing recieved is reduced by {Main.crucifixHealReduction.Value * 100}%</style> <style=cStack>(+{Main.crucifixHealReduction.Value * 100}% per stack)</style>.";
                Crucifix.itemDef.descriptionToken = dt;
            }
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool OnRaincoatDebuff(On.RoR2.Items.ImmuneToDebuffBehavior.orig_OverrideDebuff_BuffDef_CharacterBody orig, BuffDef buffDef, CharacterBody body)
        {
            // For cooldown buffs, false is returned without consulting the original, so the
            // raincoat check never runs for them.
            if (buffDef.isCooldown) return false;

            if (Main.HasTooManyItems)
            {
                var crucifix = Crucifix.itemDef;
                // An OnFire buff on a Crucifix holder also returns false before the original runs,
                // so the raincoat does not block that burn.
                if (buffDef.Equals(OnFire) && body.inventory && body.inventory.GetItemCountEffective(crucifix) > 0) return false;
            }

            return orig(buffDef, body);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static bool OnRaincoatDoT(On.RoR2.Items.ImmuneToDebuffBehavior.orig_OverrideDot orig, InflictDotInfo inflictDotInfo)
        {
            if (Main.HasTooManyItems)
            {
                var victim = inflictDotInfo.victimObject;
                var body = victim ? victim.GetComponent<CharacterBody>() : null;
                if (body != null)
                {
                    var crucifix = Crucifix.itemDef;
                    // The same exemption applies to Burn DoTs inflicted on a Crucifix holder.
                    if (inflictDotInfo.dotIndex.Equals(DotIndex.Burn) && body.inventory && body.inventory.GetItemCountEffective(crucifix) > 0) return false;
                }
            }

            return orig(inflictDotInfo);
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_DotBypassArmor(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            // Anchors on the multiply, Mathf.Min and DotStack.damage store sequence, and inserts
            // right after the store.
            if (c.TryGotoNext(MoveType.After,
            x => x.MatchMul(),
            x => x.MatchCall(typeof(Mathf), "Min"),
            x => x.MatchStfld<DotStack>("damage")))
            {
                c.Emit(OpCodes.Ldloc, 5); //dotStack
                c.Emit(OpCodes.Ldc_I4, 2); //damagetype
                // Writes the constant 2, cast to DamageType, into that stack. There is no
                // condition, so it applies to every stack that passes this store.
                c.EmitDelegate<Action<DotStack, DamageType>>((dotStack, type) =>
                {
                    dotStack.damageType = type;
                });
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static float OnCrucifixHeal(On.RoR2.HealthComponent.orig_Heal orig, HealthComponent self, float amount, ProcChainMask procChainMask, bool nonRegen = true)
        {
            // Components without a body heal normally.
            if (!self.body) return orig(self, amount, procChainMask, nonRegen);
            // The reduction applies only while the OnFire buff is present and the healed body
            // holds a Crucifix.
            if (self.body.HasBuff(OnFire))
            {
                if (!self.body.inventory) return orig(self, amount, procChainMask, nonRegen);
                var crucifix = Crucifix.itemDef;
                int crucifixCount = self.body.inventory.GetItemCountEffective(crucifix);
                if (crucifixCount > 0)
                {
                    // The reduction compounds per stack: with 2 Crucifixes and 0.5 reduction, 100
                    // healing becomes 25.
                    for (int i = 0; i < crucifixCount; i++)
                    {
                        amount *= 1f - Main.crucifixHealReduction.Value;
                    }
                }
            }
            return orig(self, amount, procChainMask, nonRegen);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void OnLoafTransform(Action<CharacterMaster, ItemIndex, ItemIndex, CharacterMasterNotificationQueue.TransformationType> orig, CharacterMaster characterMaster, ItemIndex oldIndex, ItemIndex newIndex, CharacterMasterNotificationQueue.TransformationType transformationType)
        {
            // Only a Bread Loaf turning into white scrap with the Default transformation type
            // triggers the roll. The notification is always forwarded to orig afterwards.
            bool IsScrap = oldIndex.Equals(BreadLoaf.itemDef.itemIndex);
            if (IsScrap)
            {
                bool IsStat = newIndex.Equals(ScrapWhite.itemIndex);
                if (IsStat)
                {
                    if (transformationType.Equals(CharacterMasterNotificationQueue.TransformationType.Default))
                    {
                        // CheckRoll takes a percent from 0 to 100 and factors in the master's
                        // luck. On success a permanent loaf is given back and a sound plays.
                        if (Util.CheckRoll(Main.loafRegenChance.Value, characterMaster))
                        {
                            Util.PlaySound("Play_ui_artifact_delusion_success", characterMaster.gameObject);
                            characterMaster.inventory.GiveItemPermanent(BreadLoaf.itemDef, 1);
                        }
                    }
                }
            }
            orig(characterMaster, oldIndex, newIndex, transformationType);
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnMilkStats(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
            bool hasInventory = sender && sender.inventory;
            if (hasInventory)
            {
                int milkCount = sender.inventory.GetItemCountEffective(MilkCarton.itemDef);
                if (milkCount > 0)
                {
                    // For example, 3 cartons at 25 health each add 75 base health.
                    float healthFlat = milkCount * Main.milkHealth.Value;
                    args.baseHealthAdd += healthFlat;
                }
            }

        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnMilkArrival(Action<MilkCartonOrb> orig, MilkCartonOrb self)
        {
            // Both the first-stack and extra-stack retaliation are set to the same config value
            // before every arrival, so the config value overrides whatever the fields held.
            MilkCarton.percentEliteDamageRetaliation = Main.milkRetaliate.Value;
            MilkCarton.percentEliteDamageRetaliationExtraStacks = Main.milkRetaliate.Value;
            orig(self);
        }
    }
}
