// Stand-in for the TooManyItems companion: the Milk Carton item, its retaliation settings and the orb that carries a retaliation.
using System;
using System.Reflection;
using System.Runtime.CompilerServices;
using Mods;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using RoR2.Orbs;
using UnityEngine;

namespace TooManyItems.Items.Tier1
{
    public static class MilkCarton
    {
        public static readonly ItemDef itemDef = ModContent.Item("MilkCarton", "ITEM_MILKCARTON_NAME", "ITEM_MILKCARTON_PICKUP", "ITEM_MILKCARTON_DESC");

        /// <summary>Share of an elite's hit sent back by the first carton, and by each carton after it.</summary>
        public static float percentEliteDamageRetaliation;
        public static float percentEliteDamageRetaliationExtraStacks;

        /// <summary>Sent from a holder hit by an elite to that elite (its target); damageTaken is the hit, itemCount the holder's cartons.</summary>
        public class MilkCartonOrb : Orb
        {
            public GameObject attacker;
            public float damageTaken;
            public int itemCount;

            /// <summary>The orb reaching its target: runs its hook chain around the plain body.</summary>
            [MethodImpl(MethodImplOptions.NoInlining)]
            public override void OnArrival() =>
                HookEndpointManager.Run<Action<MilkCartonOrb>>(MethodBase.GetCurrentMethod(), OnArrivalBody)(this);

            // The target takes the retaliated share of the hit, read from the settings at arrival.
            private static void OnArrivalBody(MilkCartonOrb self)
            {
                if (!self.target || !self.target.healthComponent)
                {
                    return;
                }
                float share = percentEliteDamageRetaliation + percentEliteDamageRetaliationExtraStacks * Math.Max(0, self.itemCount - 1);
                self.target.healthComponent.TakeDamage(new DamageInfo
                {
                    damage = self.damageTaken * share,
                    attacker = self.attacker,
                    position = self.target.transform.position
                });
            }
        }
    }
}
