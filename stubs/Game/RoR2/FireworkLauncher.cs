// Stand-in for the game: the launcher that fires the fireworks an interactable's activation earns.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2.Projectile;
using UnityEngine;

namespace RoR2
{
    public class FireworkLauncher : MonoBehaviour
    {
        public GameObject projectilePrefab;
        public GameObject owner;
        public float damageCoefficient = 3f;

        // One firework, straight up, with the owner's damage times the coefficient.
        public void FireMissile() =>
            HookEndpointManager.Run<System.Action<FireworkLauncher>>(MethodBase.GetCurrentMethod(), FireMissileBody)(this);

        private static void FireMissileBody(FireworkLauncher self)
        {
            CharacterBody ownerBody = self.owner != null ? self.owner.GetComponent<CharacterBody>() : null;
            ProjectileManager.instance.FireProjectile(new FireProjectileInfo
            {
                projectilePrefab = self.projectilePrefab,
                position = self.transform.position,
                rotation = Quaternion.LookRotation(Vector3.up),
                owner = self.owner,
                damage = ownerBody != null ? ownerBody.damage * self.damageCoefficient : 0f,
                crit = ownerBody != null && ownerBody.RollCrit()
            });
        }
    }
}
