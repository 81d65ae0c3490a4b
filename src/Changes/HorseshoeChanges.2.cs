/*
 * Scales two damage sources by the attacker's Uranium Horseshoe count when Starstorm 2 is loaded.
 * An IL patch replaces Volatile Thorium Battery's damage and proc chance with config-driven
 * values. An On hook boosts Meltdown's irradiated DoTs before they are inflicted. Both read the
 * horseshoe count from the attacker's inventory and apply the multiplier 1 + count ×
 * uraniumHorseshoeDamage.
 */
using System;
using Meltdown.Items;
using Meltdown.Items.Green;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RoR2;
using UnityEngine;
using static Meltdown.Meltdown;
using System.Runtime.CompilerServices;

namespace GalvoVel.Changes
{
    public static class HorseshoeChanges
    {
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void IL_SS2ThoriumBattery(ILContext il)
        {
            ILCursor c = new ILCursor(il);
            // Finds the first load of the battery's Damage field. If there is none, nothing is
            // patched and an error is logged.
            if (c.TryGotoNext(MoveType.After,
                x => x.MatchLdfld<VolatileThoriumBattery>("Damage")
                )){
                // Steps past one more instruction, so the Pop below discards the value that
                // instruction leaves on the stack and the delegate's float takes its place.
                c.Index += 1;
                c.Emit(OpCodes.Pop);
                c.Emit(OpCodes.Ldarg_0); //volatile thorium battery
                // The delegate reads the stack count and attacker from the local in slot 4, so
                // this patch depends on that slot's layout in the target method.
                c.Emit(OpCodes.Ldloc, 4); //VolatileThoriumBatteryController
                c.EmitDelegate<Func<VolatileThoriumBattery, VolatileThoriumBatteryController, float>>((self, controller) =>
                {
                    int stacks = controller.stacks;
                    float finalDamage = Main.GetStackedStats(Main.batteryDamage.Value, Main.batteryDamageStack.Value, stacks);
                    if (Main.HasStarstorm)
                    {
                        if (controller.attackerBody.inventory && Main.horseshoeEnable.Value) {
                            var uranium = global::SS2.SS2Content.Items.UraniumHorseshoe;
                            int uraniumCount = controller.attackerBody.inventory.GetItemCountEffective(uranium);
                            // With 2 horseshoes and a config value of 0.1, the damage is
                            // multiplied by 1.2.
                            finalDamage *= (1 + (uraniumCount * Main.uraniumHorseshoeDamage.Value));
                        }
                    }
                    // The ×100 is applied after the horseshoe multiplier, and the result is the
                    // value the patched code continues with.
                    finalDamage *= 100;
                    return finalDamage;
                });
                // Searches backwards from the first patch point, so this second rewrite only
                // happens once the damage hook has matched.
                if (c.TryGotoPrev(MoveType.After,
                    x => x.MatchLdfld<VolatileThoriumBattery>("ChanceToProc")
                    ))
                {
                    c.Index += 1;
                    c.Emit(OpCodes.Pop);
                    c.Emit(OpCodes.Ldarg_0); //volatile thorium battery
                    // The battery argument is pushed only to fit the delegate signature; the proc
                    // chance comes from config alone.
                    c.EmitDelegate<Func<VolatileThoriumBattery, float>>((self) =>
                    {
                        return Main.batteryDamageChance.Value;
                    });
                }
                else
                {
                    Log.Error(il.Method.Name + " Hook 2 failed!");
                }
            }
            else
            {
                Log.Error(il.Method.Name + " Hook 1 failed!");
            }
        }
        [MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
        public static void OnInflictRad(On.RoR2.DotController.orig_InflictDot_refInflictDotInfo orig, ref InflictDotInfo inflictDotInfo)
        {
            // Nothing is changed unless an attacker exists, both mods are loaded and the horseshoe
            // change is on. The original call still runs in every case.
            if (inflictDotInfo.attackerObject && Main.HasStarstorm && Main.HasMeltdown && Main.horseshoeEnable.Value)
            {
                var attackerBody = inflictDotInfo.attackerObject.GetComponent<CharacterBody>();
                if (attackerBody && attackerBody.inventory)
                {
                    // Only the two irradiated DoT indices are boosted. For example, 3 horseshoes
                    // at 0.1 multiply damageMultiplier by 1.3.
                    if (inflictDotInfo.dotIndex == irradiated.index || inflictDotInfo.dotIndex == empoweredIrradiated.index)
                    {
                        var uranium = global::SS2.SS2Content.Items.UraniumHorseshoe;
                        int uraniumCount = attackerBody.inventory.GetItemCountEffective(uranium);
                        inflictDotInfo.damageMultiplier *= (1 + (uraniumCount * Main.uraniumHorseshoeDamage.Value));
                    }
                }
            }
            // The info is passed by ref and edited first, so the DoT is created with the scaled
            // multiplier.
            orig(ref inflictDotInfo);
        }
    }
}
