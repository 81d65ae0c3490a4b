/*
 * When batteryEnable is on, installs an IL hook on the radiation battery's private server damage
 * handler. It uses the horseshoe-aware rewrite when Starstorm is loaded and the local
 * IL_ThoriumBattery otherwise. It then registers a new description built from the current config
 * values and points the item's description token at it. IL_ThoriumBattery patches the same two
 * field loads in the same way as the Starstorm variant.
 */
using System;
using System.Runtime.CompilerServices;
using GalvoVel.Modules;
using HarmonyLib;
using Meltdown;
using Meltdown.Items.Green;
using Mono.Cecil.Cil;
using MonoMod.Cil;
using MonoMod.RuntimeDetour;
using RoR2;
using RoR2.Orbs;
using R2API;
using UnityEngine;
using static GalvoVel.Changes.Configs.UncommonConfigs;
using static GalvoVel.Changes.Configs.CommonConfigs;
using Object = UnityEngine.Object;

namespace GalvoVel.Changes {
	public static class MeltdownChanges {
		
		/// <summary>
		/// Static so the IL hook stays referenced for the rest of the session; nothing here
		/// disposes it.
		/// </summary>
		private static ILHook batteryHook;
		
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void Initialize() {
			if(batteryEnable.Value) {
				// The handler is looked up by name, since it is not public on
				// VolatileThoriumBattery.
				var batteryMethod = AccessTools.Method(typeof(VolatileThoriumBattery), "GlobalEventManager_onServerDamageDealt");
				if (Configs.HasStarstorm) {
					batteryHook = new ILHook(batteryMethod, HorseshoeChanges.IL_SS2ThoriumBattery);
				}
				else {
					batteryHook = new ILHook(batteryMethod, IL_ThoriumBattery);
				}

				// The per-stack fraction is shown as a percentage, e.g. 0.25 becomes 25.
				string damageStack = Utils.GetStackDesc(batteryDamageStack.Value * 100, "%");
				// The damage config is a fraction shown ×100, e.g. 0.5 reads 50%, while the chance
				// config is shown as stored.
				string text = $"Gain <style=cIsDamage>5%</style> chance on hit to <color=#7fff00>Irradiate</color> enemies. <color=#7fff00>Irradiated</color> enemies have a <style=cIsDamage>{batteryDamageChance.Value}%</style> chance per tick to deal <style=cIsDamage>{batteryDamage.Value * 100}%</style>{damageStack} damage in a <style=cIsDamage>12m</style> <style=cStack>(+4m per stack)</style> radius, applying <color=#7fff00>Irradiated</color>.";
				
				// Registers a new token instead of overlaying the old one, and the next line
				// switches the item to it. The text is built once here, so later config edits are
				// not reflected.
				LanguageAPI.Add("ITEM_MELTDOWN_VOLATILETHORIUMBATTERY_NEW_DESCRIPTION", text);

				Meltdown.Meltdown.items.volatileThoriumBattery.itemDef.descriptionToken = "ITEM_MELTDOWN_VOLATILETHORIUMBATTERY_NEW_DESCRIPTION";
			}
		}
		/// <summary>
		/// Edit Thorium Battery Damage
		/// </summary>
		[MethodImpl(MethodImplOptions.NoInlining | MethodImplOptions.NoOptimization)]
		public static void IL_ThoriumBattery(ILContext il) {
			var c = new ILCursor(il);
			if (c.TryGotoNext(MoveType.AfterLabel,
				x => x.MatchLdfld<VolatileThoriumBattery>("Damage"))) {
				// Moves past the ldfld so the original Damage value can be popped and replaced by
				// the computed figure.
				c.Index++;

				c.Emit(OpCodes.Pop);
				c.Emit(OpCodes.Ldarg_0);
				c.Emit(OpCodes.Ldloc, 4);

				c.EmitDelegate<Func<VolatileThoriumBattery, VolatileThoriumBatteryController, float>>(
					(self, controller) => {
						var stack = controller.stacks;
						// The stacked damage comes from config and the controller's stack count;
						// the result is later multiplied by 100, e.g. 0.5 becomes 50.
						var powerDamage = Utils.GetStackedStats(batteryDamage.Value, batteryDamageStack.Value, stack);

						if (Configs.HasStarstorm && controller.attackerBody.inventory && horseshoeEnable.Value) {
							var def = SS2.SS2Content.Items.UraniumHorseshoe;
							var count = controller.attackerBody.inventory.GetItemCountEffective(def);

							powerDamage *= 1.0f + count * uraniumHorseshoeDamage.Value;
						}

						powerDamage *= 100;
						return powerDamage;
					});

				// Looks backwards from the inserted delegate, so ChanceToProc must be read earlier
				// in the handler than Damage.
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
					// Reached only after the Damage rewrite has been emitted, which stays in
					// place.
					Log.Error(il.Method.Name + " Hook 2 failed!");
				}
			}
			else {
				// With no Damage load found, the handler is left unmodified.
				Log.Error(il.Method.Name + " Hook 1 failed!");
			}
		}
	}
}
