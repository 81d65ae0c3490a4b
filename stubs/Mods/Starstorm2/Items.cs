// Stand-in for the Starstorm 2 companion: the Jet Boots, Shackled Lamp and Uranium Horseshoe items, as far as the plug-in reaches them.
using System;
using System.Runtime.CompilerServices;
using RoR2;
using RoR2.Items;

namespace SS2.Items
{
    public class JetBoots
    {
        /// <summary>The damage coefficient of the boots' burst.</summary>
        public static float baseDamage;

        // The boots' extra jump; the plug-in only rewrites it by IL, which is not applied here.
        [MethodImpl(MethodImplOptions.NoInlining)]
        public void DoJumpAuthority(CharacterBody body) =>
            throw new NotSupportedException("SS2.Items.JetBoots.DoJumpAuthority: the companion's own jump rule is not part of the stand-in.");
    }

    public class ShackledLamp
    {
        /// <summary>The lamp a body carries while it holds the item (body and stack come from the base).</summary>
        public class LampBehavior : BaseItemBodyBehavior
        {
            [ItemDefAssociation]
            private static ItemDef GetItemDef() => SS2Content.Items.ShackledLamp;

            // The lamp's count of primary uses; the plug-in only rewrites it by IL, which is not applied here.
            [MethodImpl(MethodImplOptions.NoInlining)]
            public void IncrementFire() =>
                throw new NotSupportedException("SS2.Items.ShackledLamp.LampBehavior.IncrementFire: the companion's own firing rule is not part of the stand-in.");
        }
    }

    public static class UraniumHoreshoe
    {
        /// <summary>The movement speed (and jump height) share each horseshoe adds.</summary>
        public static float movespeed;
    }
}
