// Stand-in for the game: the states of the friend unit (the orphaned photon).
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;

namespace EntityStates.FriendUnit
{
    public class KineticAura : BaseState
    {
        // Damage coefficients of the unit's knockback hit and of its charge.
        public static float knockbackDamageCoefficient;
        public static float chargeDamageCoefficient;

        public float GetDamageBoostFromSpeed() =>
            HookEndpointManager.Run<global::On.EntityStates.FriendUnit.KineticAura.orig_GetDamageBoostFromSpeed>(MethodBase.GetCurrentMethod(), GetDamageBoostFromSpeedBody)(this);

        // The unit's speed over its base speed: faster hits harder; with no body there is no boost.
        private static float GetDamageBoostFromSpeedBody(KineticAura self)
        {
            CharacterBody body = self.characterBody;
            return body && body.baseMoveSpeed > 0f ? body.moveSpeed / body.baseMoveSpeed : 1f;
        }
    }

    public class FriendUnitLovesYou : BaseState
    {
    }
}
