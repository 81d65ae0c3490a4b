/*
 * Provides the Starstorm-aware rewrite of the radiation battery's server damage handler and a
 * damage-over-time hook for irradiation. MeltdownChanges installs IL_SS2ThoriumBattery when
 * Starstorm is loaded. That rewrite replaces the loaded Damage field value with a figure computed
 * from config, battery stacks and the attacker's uranium horseshoe count. It then replaces the
 * earlier ChanceToProc load with the configured chance. OnInflictRad scales the damage multiplier
 * of Meltdown's two irradiation dots by the horseshoe count before passing the info on.
 */
using System;
using System.Runtime.CompilerServices;
using GalvoVel.Modules;
using HarmonyLib;
using Meltdown;
using Meltdown.Items.Green;
using Meltdown.Items.Scrap.Uncommon;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using RoR2;
using UnityEngine;
using static GalvoVel.Changes.Configs.UncommonConfigs;
using static GalvoVel.Changes.Configs.CommonConfigs;

namespace GalvoVel.Changes {
	public static class HorseshoeChanges {
		/// <summary>
		/// Edit Thorium Battery Damage
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void IL_SS2ThoriumBattery(ILContext il) {
			var c = new ILCursor(il);
			if (c.TryGotoNext(MoveType.AfterLabel,
				x => x.MatchLdfld<VolatileThoriumBattery>("Damage"))) {
				// Steps past the ldfld so the Damage value is already on the stack and can be
				// popped and replaced.
				c.Index++;

				c.Emit(OpCodes.Pop);
				c.Emit(OpCodes.Ldarg_0);
				// Local slot 4 is passed as the controller, so the delegate's signature requires
				// that slot to hold a VolatileThoriumBatteryController.
				c.Emit(OpCodes.Ldloc, 4);

				c.EmitDelegate<Func<VolatileThoriumBattery, VolatileThoriumBatteryController, float>>(
					(self, controller) => {
						var stack = controller.stacks;
						var powerDamage = Utils.GetStackedStats(batteryDamage.Value, batteryDamageStack.Value, stack);
						
						if (Configs.HasStarstorm && controller.attackerBody.inventory && horseshoeEnable.Value) {
							var def = SS2.SS2Content.Items.UraniumHorseshoe;
							var count = controller.attackerBody.inventory.GetItemCountEffective(def);

							// For example, a stacked damage of 0.5 and two horseshoes at 0.1 each
							// give 0.5 × 1.2, then ×100 below for 60.
							powerDamage *= 1.0f + count * uraniumHorseshoeDamage.Value;
						}
						
						powerDamage *= 100;
						return powerDamage;
					});

				// Searches backwards from the emitted code, so the ChanceToProc load must come
				// before the Damage load in the method.
				if (c.TryGotoPrev(MoveType.AfterLabel,
					x => x.MatchLdfld<VolatileThoriumBattery>("ChanceToProc"))) {
					c.Index++;
					c.Emit(OpCodes.Pop);
					c.Emit(OpCodes.Ldarg_0);
					c.EmitDelegate<Func<VolatileThoriumBattery, float>>(self => {
						return batteryDamageChance.Value;
					});
				}
				else {
					// Only the chance replacement is skipped; the Damage replacement already
					// emitted stays in place.
					Log.Error(il.Method.Name + " Hook 2 failed!");
				}
			}
			else {
				// When Damage is not found nothing is emitted and the method keeps its original
				// behaviour.
				Log.Error(il.Method.Name + " Hook 1 failed!");
			}
		}
		
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void OnInflictRad(On.RoR2.DotController.orig_InflictDot_refInflictDotInfo orig, ref InflictDotInfo inflictDotInfo) {
			// Passes the info through unchanged unless both mods are loaded and the option is on.
			if (inflictDotInfo.attackerObject && Configs.HasStarstorm && Configs.HasMeltdown && horseshoeEnable.Value) {
				var body = inflictDotInfo.attackerObject.GetComponent<CharacterBody>();
				if (body && body.inventory && (inflictDotInfo.dotIndex == Meltdown.Meltdown.irradiated.index || inflictDotInfo.dotIndex == Meltdown.Meltdown.empoweredIrradiated.index)) {
					var def = SS2.SS2Content.Items.UraniumHorseshoe;
					var count = body.inventory.GetItemCountEffective(def);
					// Three horseshoes at 0.1 give ×1.3; none gives ×1.
					inflictDotInfo.damageMultiplier *= 1.0f + count * uraniumHorseshoeDamage.Value;
				}
			}
			// Always called, after any scaling, so the game applies the adjusted multiplier.
			orig(ref inflictDotInfo);
		}
	}
}
