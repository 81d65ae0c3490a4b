// Stand-in for the Starstorm 2 companion: the Coffee Bag item's stat and damage handlers, which the companion subscribes when it loads.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using MonoMod.RuntimeDetour.HookGen;
using R2API;
using RoR2;

namespace SS2.Items
{
    public class CoffeeBag
    {
        public ItemDef ItemDef => SS2Content.Items.CoffeeBag;

        /// <summary>The item's part of a body's stat recalculation: runs its hook chain around the plain body.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void CalculateStatsCoffeeBag(CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args) =>
            HookEndpointManager.Run<Action<CoffeeBag, CharacterBody, RecalculateStatsAPI.StatHookEventArgs>>(MethodBase.GetCurrentMethod(), CalculateStatsCoffeeBagBody)(this, sender, args);

        // The companion's own stat rule is not part of the stand-in: the plug-in's hook replaces it.
        private static void CalculateStatsCoffeeBagBody(CoffeeBag self, CharacterBody sender, RecalculateStatsAPI.StatHookEventArgs args)
        {
        }

        /// <summary>The item's handler of a server hit: runs its hook chain around the plain body.</summary>
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void OnServerDamageDealt(DamageReport report) =>
            HookEndpointManager.Run<Action<CoffeeBag, DamageReport>>(MethodBase.GetCurrentMethod(), OnServerDamageDealtBody)(this, report);

        // The companion's own bean drop rule is not part of the stand-in: the plug-in's hook replaces it.
        private static void OnServerDamageDealtBody(CoffeeBag self, DamageReport report)
        {
        }
    }
}
