/*
 * Replaces the damage and proc-chance values that the Volatile Thorium Battery's server damage
 * handler reads with configurable ones, and rewrites the item description to match. Initialize
 * runs only when the battery option is enabled. It attaches an IL hook to that handler: the
 * Starstorm variant from HorseshoeChanges when Starstorm is loaded, otherwise IL_ThoriumBattery.
 * IL_ThoriumBattery first replaces the loaded Damage field with a delegate result. It then
 * searches backwards to replace ChanceToProc with the configured chance.
 */
using MonoMod.Cil;
using UnityEngine;
using On;
using RoR2;
using R2API;
using Mono.Cecil.Cil;
using Meltdown;
using Meltdown.Items;
using MonoMod.RuntimeDetour;
using System.Reflection;
using System.Runtime.CompilerServices;
using HarmonyLib;
using Meltdown.Items.Green;

namespace GalvoVel.Changes
{
    public static class MeltdownChanges
    {
        /// <summary>
        /// Holds the hook created by Initialize; it stays null when the battery option is off.
        /// </summary>
        private static ILHook batteryHook;

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void Initialize()
        {
            if (Main.batteryEnable.Value)
            {
                // Resolved by name through Harmony's AccessTools, which also finds non-public
                // methods.
                MethodInfo method = AccessTools.Method(typeof(VolatileThoriumBattery), "GlobalEventManager_onServerDamageDealt");
                if (Main.HasStarstorm)
                {
                    batteryHook = new ILHook(method, HorseshoeChanges.IL_SS2ThoriumBattery);
                }
                else batteryHook = new ILHook(method, IL_ThoriumBattery);
                // Description
                string stackDesc = Main.GetStackDesc(Main.batteryDamageStack.Value * 100f, "%");
                // Base damage uses the same fraction-to-percent scaling as the stack suffix, so a
                // config value of 0.5 is shown as 50%.
                string description = $"Gain <style=cIsDamage>5%</style> chance on hit to <color=#7fff00>Irradiate</color> enemies. <color=#7fff00>Irradiated</color> enemies have a <style=cIsDamage>{Main.batteryDamageChance.Value}%</style> chance per tick to deal <style=cIsDamage>{Main.batteryDamage.Value * 100f}%</style>{stackDesc} damage in a <style=cIsDamage>12m</style> <style=cStack>(+4m per stack)</style> radius, applying <color=#7fff00>Irradiated</style>.";

                // A new token is registered rather than overlaying the old one, and the item
                // definition is pointed at it so this text is what the game shows.
                LanguageAPI.Add("ITEM_MELTDOWN_VOLATILETHORIUMBATTERY_NEW_DESCRIPTION", description);
                Meltdown.Meltdown.items.volatileThoriumBattery.itemDef.descriptionToken = "ITEM_MELTDOWN_VOLATILETHORIUMBATTERY_NEW_DESCRIPTION";
            }
            
        }

        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_ThoriumBattery(ILContext il)
        {
            ILCursor c = new ILCursor(il);

            MoveType after = MoveType.After;
            MoveType before = MoveType.Before;

            if (c.TryGotoNext(before,
                x => x.MatchLdfld(typeof(VolatileThoriumBattery), "Damage")
                ))
            {
                // Steps past the ldfld so the original field value is on the stack. That value is
                // popped and replaced by the delegate's result, which leaves the stack depth
                // unchanged for the code that follows.
                c.Index += 1;
                // "this" VolatileThoriumBattery instance is ldarg.0
                c.Emit(OpCodes.Pop);
                c.Emit(OpCodes.Ldarg_0);
                // Assumes local slot 4 of the hooked method holds the
                // VolatileThoriumBatteryController, matching the delegate's second parameter.
                c.Emit(OpCodes.Ldloc, 4);
                c.EmitDelegate<System.Func<VolatileThoriumBattery, VolatileThoriumBatteryController, float>>((self, controller) =>
                {
                    int stacks = controller.stacks;

                    float damageCoefficient = Main.GetStackedStats(Main.batteryDamage.Value, Main.batteryDamageStack.Value, stacks);
                    if (Main.HasStarstorm)
                    {
                        if (controller.attackerBody.inventory && Main.horseshoeEnable.Value)
                        {
                            ItemDef uraniumHorseshoe = SS2.SS2Content.Items.UraniumHorseshoe;
                            int horseshoeCount = controller.attackerBody.inventory.GetItemCountEffective(uraniumHorseshoe);
                            // Example: a stacked coefficient of 0.5 with two horseshoes at 0.1
                            // each becomes 0.5 × 1.2 = 0.6, and the scaling below returns 60.
                            damageCoefficient *= 1f + (horseshoeCount * Main.uraniumHorseshoeDamage.Value);
                        }
                    }

                    damageCoefficient *= 100f;
                    return damageCoefficient;
                });
                // Searches backwards from the damage patch, so it only matches a ChanceToProc load
                // that comes before it. This patch is attempted only when the first one succeeded.
                if (c.TryGotoPrev(before,
                  x => x.MatchLdfld(typeof(VolatileThoriumBattery), "ChanceToProc")
                  ))
                {
                    c.Index += 1;
                    // "this" is once again ldarg.0 for the instance
                    c.Emit(OpCodes.Pop);
                    c.Emit(OpCodes.Ldarg_0);
                    c.EmitDelegate<System.Func<VolatileThoriumBattery, float>>((self) =>
                    {

                        // Returned as configured, in the same percent units printed in the
                        // description.
                        return Main.batteryDamageChance.Value;
                    });
                }
                else Log.Error(il.Method.Name + " Hook 2 failed!");
            }
            else Log.Error(il.Method.Name + " Hook 1 failed!");
        }

    }
}
