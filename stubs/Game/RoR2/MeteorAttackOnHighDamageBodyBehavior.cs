// Stand-in for the game: the item behaviour that calls a meteor down on a hit above a damage threshold.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;

namespace RoR2
{
    // The meteor's damage figures.
    public static class MeteorAttackOnHighDamageUtil
    {
        public static float baseDamage = 1f;
        public static float baseBonusDamageFromOverspill = 1f;
        public static float stackBonusDamageFromOverspill = 0.5f;
        public static float meteorDamageThreshold = 20f;
    }

    public class MeteorAttackOnHighDamageBodyBehavior : CharacterBody.ItemBehavior
    {
        // The body whose damage the meteor scales with.
        public CharacterBody attackerBody;

        private void Awake()
        {
            attackerBody = GetComponent<CharacterBody>();
        }

        // The attacker's damage times a coefficient that grows with the hit's overspill and the
        // item count, up to the threshold.
        public float CalculateDamage(int overspillCoefficient, int itemCount) =>
            HookEndpointManager.Run<On.RoR2.MeteorAttackOnHighDamageBodyBehavior.orig_CalculateDamage>(MethodBase.GetCurrentMethod(), CalculateDamageBody)(this, overspillCoefficient, itemCount);

        private static float CalculateDamageBody(MeteorAttackOnHighDamageBodyBehavior self, int overspillCoefficient, int itemCount)
        {
            float bonusPerOverspill = MeteorAttackOnHighDamageUtil.baseBonusDamageFromOverspill + MeteorAttackOnHighDamageUtil.stackBonusDamageFromOverspill * (itemCount - 1);
            float coefficient = MeteorAttackOnHighDamageUtil.baseDamage + overspillCoefficient * bonusPerOverspill;
            if (coefficient > MeteorAttackOnHighDamageUtil.meteorDamageThreshold)
            {
                coefficient = MeteorAttackOnHighDamageUtil.meteorDamageThreshold;
            }
            return self.attackerBody.damage * coefficient;
        }
    }
}
