// Stand-in for the Seeking the Void companion: the Toxicodendron Brine item, its cooldown buff and its item behaviour.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Mods;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using RoR2.Items;

namespace SeekingTheVoid
{
    public static class ToxicodendronBrine
    {
        public static readonly ItemDef ToxicodendronBrineDef = ModContent.Item("ToxicodendronBrine", "SEEKINTHEVOID_TOXICODENDRONBRINE_NAME", "SEEKINTHEVOID_TOXICODENDRONBRINE_PICKUP", "SEEKINTHEVOID_TOXICODENDRONBRINE_DESC");

        /// <summary>The cooldown a holder carries after a large hit.</summary>
        public static readonly BuffDef CrippleOnLargeHitCooldown = ModContent.Buff("CrippleOnLargeHitCooldown", canStack: false, isCooldown: true);

        /// <summary>The behaviour the game gives a body while it holds the item (the item is named by GetItemDef).</summary>
        public class ToxicodendronBrineBehavior : BaseItemBodyBehavior
        {
            [ItemDefAssociation(useOnClient = false, useOnServer = true)]
            [MethodImpl(MethodImplOptions.NoInlining)]
            private static ItemDef GetItemDef() =>
                HookEndpointManager.Run<Func<ItemDef>>(MethodBase.GetCurrentMethod(), GetItemDefBody)();

            private static ItemDef GetItemDefBody() => ToxicodendronBrineDef;
        }
    }
}
