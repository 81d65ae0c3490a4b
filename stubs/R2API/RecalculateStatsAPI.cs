// Stand-in for the R2API modding library: the stat coefficients that handlers add to on every CharacterBody.RecalculateStats.
using System;
using System.Runtime.CompilerServices;
using RoR2;

namespace R2API
{
    public static class RecalculateStatsAPI
    {
        public delegate void StatHookEventHandler(CharacterBody sender, StatHookEventArgs args);

        /// <summary>Raised for a body each time its stats are recomputed; the handlers add to the args.</summary>
        public static event StatHookEventHandler GetStatCoefficients;

        // The luck each master last had added by its body's handlers, taken back before the next amount is added.
        private static readonly ConditionalWeakTable<CharacterMaster, StrongBox<float>> luckAdded = new ConditionalWeakTable<CharacterMaster, StrongBox<float>>();

        /// <summary>What the handlers add to a body's stats: flat amounts (…Add), fractions added to a multiplier (…MultAdd) and whole multipliers (…TotalMult).</summary>
        public class StatHookEventArgs
        {
            public float baseHealthAdd;
            public float levelHealthAdd;
            public float baseShieldAdd;
            public float baseRegenAdd;
            public float levelRegenAdd;
            public float regenTotalMult = 1f;
            public float moveSpeedMultAdd;
            public float moveSpeedTotalMult = 1f;
            public float damageTotalMult = 1f;
            public float attackSpeedMultAdd;
            public float attackSpeedTotalMult = 1f;
            public float critAdd;
            public float critDamageMultAdd;
            public float armorAdd;
            public int jumpCountAdd;
            public float jumpPowerTotalMult = 1f;
            public float luckAdd;
        }

        /// <summary>
        /// Called by CharacterBody.RecalculateStats before it computes anything: raises GetStatCoefficients
        /// for the body, whose stats still hold the last values computed.
        /// </summary>
        internal static StatHookEventArgs GetStatCoefficientsFor(CharacterBody body)
        {
            var args = new StatHookEventArgs();
            GetStatCoefficients?.Invoke(body, args);
            return args;
        }

        /// <summary>
        /// Called by CharacterBody.RecalculateStats once it has computed the stats from the base values
        /// and the level: applies what the handlers added to those stats.
        /// </summary>
        internal static void ApplyStatCoefficients(CharacterBody body, StatHookEventArgs args)
        {
            float levelsGained = Math.Max(0f, body.level - 1f);
            body.maxHealth += args.baseHealthAdd + args.levelHealthAdd * levelsGained;
            body.maxShield += args.baseShieldAdd;
            body.regen = (body.regen + args.baseRegenAdd + args.levelRegenAdd * levelsGained) * args.regenTotalMult;
            body.moveSpeed *= (1f + args.moveSpeedMultAdd) * args.moveSpeedTotalMult;
            body.damage *= args.damageTotalMult;
            body.attackSpeed *= (1f + args.attackSpeedMultAdd) * args.attackSpeedTotalMult;
            body.crit += args.critAdd;
            body.critMultiplier += args.critDamageMultAdd;
            body.armor += args.armorAdd;
            body.maxJumpCount += args.jumpCountAdd;
            body.jumpPower *= args.jumpPowerTotalMult;
            CharacterMaster master = body.master;
            if (master)
            {
                StrongBox<float> added = luckAdded.GetOrCreateValue(master);
                master.luck += args.luckAdd - added.Value;
                added.Value = args.luckAdd;
            }
        }
    }
}
