// Stand-in for the game: static item helpers of the RoR2 namespace (missiles, burn upgrades).
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2.Projectile;
using UnityEngine;

namespace RoR2
{
    public static class MissileUtils
    {
        // Missiles added by the pocket I.C.B.M. to each missile fired.
        private const int extraMissilesPerShot = 2;

        // A missile from the attacker toward the victim; with the I.C.B.M. its damage is scaled by the multiplier for the item count.
        public static void FireMissile(Vector3 position, CharacterBody attackerBody, ProcChainMask procChainMask, GameObject victim, float missileDamage, bool isCrit, GameObject projectilePrefab, DamageColorIndex damageColorIndex, bool addMissileProc)
        {
            int moreMissileCount = attackerBody != null && attackerBody.inventory != null ? attackerBody.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile) : 0;
            if (addMissileProc)
            {
                procChainMask.AddProc(ProcType.Missile);
            }
            FireMissile(new FireProjectileInfo
            {
                projectilePrefab = projectilePrefab,
                position = position,
                rotation = Quaternion.LookRotation(Vector3.up),
                procChainMask = procChainMask,
                target = victim,
                owner = attackerBody != null ? attackerBody.gameObject : null,
                damage = moreMissileCount > 0 ? missileDamage * GetMoreMissileDamageMultiplier(moreMissileCount) : missileDamage,
                crit = isCrit,
                damageColorIndex = damageColorIndex
            });
        }

        // Fires the missile, and the I.C.B.M.'s extra missiles when its owner holds it.
        public static void FireMissile(FireProjectileInfo fireProjectileInfo) =>
            HookEndpointManager.Run<Action<FireProjectileInfo>>(MethodBase.GetCurrentMethod(), FireMissileBody)(fireProjectileInfo);

        private static void FireMissileBody(FireProjectileInfo fireProjectileInfo)
        {
            CharacterBody ownerBody = fireProjectileInfo.owner != null ? fireProjectileInfo.owner.GetComponent<CharacterBody>() : null;
            bool moreMissile = ownerBody != null && ownerBody.inventory != null && ownerBody.inventory.GetItemCountEffective(DLC1Content.Items.MoreMissile) > 0;
            int count = moreMissile ? 1 + extraMissilesPerShot : 1;
            for (int i = 0; i < count; i++)
            {
                ProjectileManager.instance.FireProjectile(fireProjectileInfo);
            }
        }

        // Each missile's share of damage with the I.C.B.M.: full at one item, half more per further item.
        public static float GetMoreMissileDamageMultiplier(int moreMissileCount) =>
            HookEndpointManager.Run<Func<int, float>>(MethodBase.GetCurrentMethod(), GetMoreMissileDamageMultiplierBody)(moreMissileCount);

        private static float GetMoreMissileDamageMultiplierBody(int moreMissileCount) =>
            moreMissileCount > 0 ? 1f + 0.5f * (moreMissileCount - 1) : 1f;
    }

    public static class StrengthenBurnUtils
    {
        // Burn damage added per ignition tank held.
        private const int burnBonusPerItem = 3;

        // A burn inflicted by a holder of ignition tanks burns harder.
        public static void CheckDotForUpgrade(Inventory inventory, ref InflictDotInfo dotInfo)
        {
            if (inventory == null || dotInfo.dotIndex != DotController.DotIndex.Burn)
            {
                return;
            }
            int itemCount = inventory.GetItemCountEffective(DLC1Content.Items.StrengthenBurn);
            if (itemCount > 0)
            {
                dotInfo.damageMultiplier *= 1 + burnBonusPerItem * itemCount;
            }
        }
    }
}
