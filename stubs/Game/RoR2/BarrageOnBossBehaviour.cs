// Stand-in for the game: the war bonds' item behaviour, whose missiles fall from above their target.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2.Items;

namespace RoR2
{
    public class BarrageOnBossBehaviour : BaseItemBodyBehavior
    {
        // Height above the target the missiles start from.
        public static float MissileOriginHeight = 80f;

        [ItemDefAssociation]
        private static ItemDef GetItemDef() =>
            HookEndpointManager.Run<Func<ItemDef>>(MethodBase.GetCurrentMethod(), GetItemDefBody)();

        private static ItemDef GetItemDefBody() => DLC2Content.Items.BarrageOnBoss;
    }
}
