/*
 * Rewires items from the SS2 content pack when their config switches are on. IL hooks replace the
 * jump and lamp damage values, and detours replace the coffee bag's stat, damage and bean pickup
 * methods. A global death handler drops the beans instead. Each block also overwrites the item's
 * language tokens so the shown text follows the same config values. Initialize resolves the SS2
 * methods through reflection and must run once: a second call would stack another set of hooks and
 * handlers.
 */
using Mono.Cecil.Cil;
using MonoMod.Cil;
using System;
using RoR2;
using System.Runtime.CompilerServices;
using RoR2.Items;
using SS2;
using BepInEx.Bootstrap;
using MonoMod.RuntimeDetour;
using static GalvoVel.Changes.Configs;
using static UnityEngine.UI.GridLayoutGroup;
using UnityEngine.Networking;
using System.Linq;
using static UnityEngine.UI.Image;
using static UnityEngine.UI.CanvasScaler;
using static UnityEngine.UI.Toggle;
using MonoMod.Utils;
using R2API;
using static LegacyResourcesAPI;
using HarmonyLib;
using static UnityEngine.UI.Button;
using static UnityEngine.UI.Scrollbar;
using static UnityEngine.UI.Selectable;
using static UnityEngine.UI.Button.ButtonClickedEvent;
using RoR2.ExpansionManagement;
using System.Linq.Expressions;
using RoR2.UI;
using UnityEngine.Jobs;
using UnityEngine;
using GalvoVel.Modules;

namespace GalvoVel.Changes
{
    public static class StarstormChanges
    {
        /// <summary>
        /// The hook objects stay referenced in static fields for as long as the class lives, and
        /// nothing here disposes them, so once made they remain for the rest of the session.
        /// </summary>
        private static ILHook jetBootsHook;
        private static ILHook lampFireHook;
        private static Hook coffeeStatHook;
        private static Hook coffeeDamageHook;
        private static Hook coffeePickupHook;
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            if (UncommonConfigs.jetBootsEnable.Value)
            {
                var doJumpMethod = AccessTools.Method(typeof(SS2.Items.JetBoots), nameof(SS2.Items.JetBoots.DoJumpAuthority));
                jetBootsHook = new ILHook(doJumpMethod, IL_JetBoots);
                // Percentages are the config fractions times 100, so a damage of 1.5 with 0.75 per
                // stack reads 150% (+75% per stack). The radius and recharge figures are fixed
                // text and are not read from config.
                string jetBootsDesc = $"Gain <style=cIsUtility>+1 extra jump</style> that <style=cIsDamage>ignites</style> enemies for <style=cIsDamage>{UncommonConfigs.jetBootsDamage.Value * 100}%</style> <style=cStack>(+{UncommonConfigs.jetBootsDamageStack.Value * 100}% per stack)</style> base damage in a <style=cIsDamage>7.5m</style> <style=cStack>(+5m per stack)</style> radius. Recharges <style=cIsUtility>5s</style> after landing.";

                LanguageAPI.Add("SS2_ITEM_JETBOOTS_DESC", jetBootsDesc);
            }
            if (BossConfigs.lampEnable.Value)
            {
                var incrementFireMethod = AccessTools.Method(typeof(SS2.Items.ShackledLamp.LampBehavior), nameof(SS2.Items.ShackledLamp.LampBehavior.IncrementFire));
                lampFireHook = new ILHook(incrementFireMethod, IL_LampFire);
                string lampDesc = $"Every <style=cIsDamage>5 primary skill uses</style>, fire a haunted projectile for <style=cIsDamage>{BossConfigs.lampDamage.Value * 100}%</style> <style=cStack>(+{BossConfigs.lampDamageStack.Value * 100}% per stack)</style> <style=cIsDamage>base damage</style>.";
                LanguageAPI.Add("SS2_ITEM_SHACKLEDLAMP_DESC", lampDesc);
            }
            if (CommonConfigs.coffeeEnable.Value)
            {
                var coffeeStatMethod = AccessTools.Method(typeof(SS2.Items.CoffeeBag), nameof(SS2.Items.CoffeeBag.CalculateStatsCoffeeBag));
                // None of the coffee handlers below call orig, so these three detours replace the
                // original bodies outright; bean drops come from OnCoffeeDeath instead.
                coffeeStatHook = new Hook(coffeeStatMethod, OnCoffeeStat);
                var coffeeDamageMethod = AccessTools.Method(typeof(SS2.Items.CoffeeBag), nameof(SS2.Items.CoffeeBag.OnServerDamageDealt));
                coffeeDamageHook = new Hook(coffeeDamageMethod, OnCoffeeDamage);
                var beanTriggerMethod = AccessTools.Method(typeof(SS2.Components.CoffeeBeanPickup), nameof(SS2.Components.CoffeeBeanPickup.OnTriggerStay));
                coffeePickupHook = new Hook(beanTriggerMethod, OnCoffeePickup);
                GlobalEventManager.onCharacterDeathGlobal += OnCoffeeDeath;

                // The per-stack figure repeats the base value because OnCoffeeStat scales linearly
                // by item count. The duration is the same config value used for the timed buff
                // granted in OnCoffeePickup.
                string coffeeDesc = $"Killing an enemy randomly spills <style=cIsHealing>up to 4 coffee beans</style> that increase <style=cIsDamage>attack speed</style> by <style=cIsDamage>{CommonConfigs.coffeeAttackSpeed.Value * 100}%</style> <style=cStack>(+{CommonConfigs.coffeeAttackSpeed.Value * 100}% per stack)</style> and <style=cIsUtility>movement speed</style> by <style=cIsUtility>{CommonConfigs.coffeeMoveSpeed.Value * 100}%</style> <style=cStack>(+{CommonConfigs.coffeeMoveSpeed.Value * 100}% per stack)</style> for <style=cIsUtility>{CommonConfigs.coffeeBuffDuration.Value}s</style> each.";
                LanguageAPI.Add("SS2_ITEM_COFFEEBAG_DESC", coffeeDesc);

                string coffeePickup = $"Drop coffee beans on kill that boost your attack and move speed.";
                LanguageAPI.Add("SS2_ITEM_COFFEEBAG_PICKUP", coffeePickup);
            }
            // Needs both the config switch and Configs.HasMeltdown. The handler is registered on
            // every DotController.InflictDot call, not only on radiation from SS2.
            if (CommonConfigs.horseshoeEnable.Value && Configs.HasMeltdown)
            {
                On.RoR2.DotController.InflictDot_refInflictDotInfo += HorseshoeChanges.OnInflictRad;

                // Move speed is read straight from SS2's own field, so only the damage text
                // follows this plugin's config.
                string horseshoeDesc = $"Increases <style=cIsUtility>movement speed</style> and <style=cIsUtility>jump height</style> by <style=cIsUtility>{SS2.Items.UraniumHoreshoe.movespeed * 100}%</style> <style=cStack>(+{SS2.Items.UraniumHoreshoe.movespeed * 100}% per stack)</style>. Your <color=#7fff00>irradiated</color> effects deal <style=cIsDamage>{CommonConfigs.uraniumHorseshoeDamage.Value * 100}%</style> <style=cStack>(+{CommonConfigs.uraniumHorseshoeDamage.Value * 100}% per stack)</style> more damage.";
                LanguageAPI.Add("SS2_ITEM_URANIUMHORSESHOE_DESC", horseshoeDesc);

                string horseshoePickup = $"Increases move speed and jump height. Boosts radiation damage.";
                LanguageAPI.Add("SS2_ITEM_URANIUMHORSESHOE_PICKUP", horseshoePickup);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_JetBoots(ILContext il)
        {
            ILCursor c = new(il);
            // Finds the first load of JetBoots.baseDamage and leaves the cursor after it, so the
            // pushed field value can be dropped and replaced. If no such load exists, the method
            // is left unchanged and an error is logged.
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdsfld(typeof(SS2.Items.JetBoots), nameof(SS2.Items.JetBoots.baseDamage))
                ))
            {
                c.Emit(OpCodes.Pop);
                // Local 3 of DoJumpAuthority is taken as the stack count and fed to the delegate,
                // which leaves the stacked config damage on the stack where baseDamage was.
                c.Emit(OpCodes.Ldloc_3);
                c.EmitDelegate<Func<int, float>>((stackCount) => {
                    return Utils.GetStackedStats(UncommonConfigs.jetBootsDamage.Value, UncommonConfigs.jetBootsDamageStack.Value, stackCount);
                });
            }
            else
                Log.Error(il.Method.Name + " Hook 1 failed!");


        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_LampFire(ILContext il)
        {
            ILCursor c = new(il);
            // Stops just after the first store to local 0. The emitted code then overwrites that
            // local, so whatever IncrementFire computed there is discarded in favor of the config
            // damage. If there is no stloc.0, the method is left alone and an error is logged.
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchStloc(0)
                ))
            {
                c.Emit(OpCodes.Ldarg_0);
                c.EmitDelegate<Func<SS2.Items.ShackledLamp.LampBehavior, float>>((self) => {
                    var fireDamage = Utils.GetStackedStats(BossConfigs.lampDamage.Value, BossConfigs.lampDamageStack.Value, self.stack);
                    // The stacked value is a coefficient, turned into flat damage by the body's
                    // current damage; for example, 2.0 times a body damage of 12 gives 24.
                    fireDamage *= self.body.damage;
                    return fireDamage;
                });
                c.Emit(OpCodes.Stloc_0);
            }
            else
                Log.Error(il.Method.Name + " Hook 1 failed!");
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnCoffeeDeath(DamageReport report)
        {
            CharacterBody body = report.attackerBody;

            if (!body)
                return;
            Inventory inventory = body.inventory;
            if (!inventory)
                return;
            // The effective item count gates the drop and also becomes the stack value passed to
            // each SpawnBean call.
            int count = inventory.GetItemCountEffective(SS2.SS2Content.Items.CoffeeBag.itemIndex);
            if (count <= 0)
                return;


            // The integer range excludes its max, so 0 to 4 beans drop. The cap of 4 matches the
            // four offsets below, so positions[i] never goes out of range.
            int dropCount = UnityEngine.Random.RandomRangeInt(0, 5);

            Vector3[] positions = new Vector3[4]
            {
                new(1.5f, 0.0f, -1.5f),
                new(-1.5f, 0.0f, 1.5f),
                new(1.5f, 0.0f, 1.5f),
                new(-1.5f, 0.0f, -1.5f)
            };

            // Shuffling before taking the first dropCount entries puts each bean on a different
            // random corner of a 3 by 3 square around the hit position, with no two beans sharing
            // an offset.
            Util.ShuffleArray(positions);

            for (int i = 0; i < dropCount; i++)
            {
                SS2.Components.CoffeeBeanPooler.SpawnBean(report.damageInfo.position + positions[i], count, report.attackerTeamIndex);
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnCoffeePickup(Action<SS2.Components.CoffeeBeanPickup, Collider> orig, SS2.Components.CoffeeBeanPickup self, Collider other)
        {
            // Runs only on the server, for an initialized, live bean touched by an object on the
            // bean's own team; every other contact is ignored.
            if (NetworkServer.active && self.initialized && self.alive && TeamComponent.GetObjectTeam(other.gameObject) == self.teamFilter.teamIndex)
            {
                CharacterBody characterBody = other.GetComponent<CharacterBody>();
                if (characterBody)
                {
                    // Each bean adds one timed stack of the buff for the configured duration, and
                    // OnCoffeeStat reads that stack count.
                    characterBody.AddTimedBuff(SS2.SS2Content.Buffs.BuffCoffeeBag, CommonConfigs.coffeeBuffDuration.Value);
                    EffectManager.SimpleEffect(self.pickupEffect, self.transform.position, Quaternion.identity, transmit: true);
                    // Marked dead before cleanup, so any later OnTriggerStay call fails the alive
                    // check and cannot grant the buff again.
                    self.alive = false;
                    characterBody.OnPickup(CharacterBody.PickupClass.Buff);
                    self.pooler.Cleanup();
                }
            }
        }
        /// <summary>
        /// The body is empty and orig is never called, so the item's server damage handler has no
        /// effect while this detour is installed.
        /// </summary>
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnCoffeeDamage(Action<SS2.Items.CoffeeBag, DamageReport> orig, SS2.Items.CoffeeBag self, DamageReport report)
        {
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        private static void OnCoffeeStat(Action<SS2.Items.CoffeeBag, CharacterBody, R2API.RecalculateStatsAPI.StatHookEventArgs> orig, SS2.Items.CoffeeBag self, CharacterBody sender, R2API.RecalculateStatsAPI.StatHookEventArgs args)
        {
            var count = sender.inventory ? sender.inventory.GetItemCountEffective(self.ItemDef) : 0;
            // Clamped to 1 so buff stacks still give speed to a body with no bag, such as a
            // teammate who picked up the beans.
            count = Math.Max(count, 1);
            var buffCount = sender.GetBuffCount(SS2.SS2Content.Buffs.BuffCoffeeBag);
            if (buffCount > 0)
            {
                // The bonus is per buff stack times item count: 0.1 attack speed with 3 stacks and
                // 2 bags adds 0.6 to the multiplier.
                args.attackSpeedMultAdd += CommonConfigs.coffeeAttackSpeed.Value * buffCount * count;
                args.moveSpeedMultAdd += CommonConfigs.coffeeMoveSpeed.Value * buffCount * count;
            }
        }
    }
}
