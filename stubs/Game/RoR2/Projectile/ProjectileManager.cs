// Stand-in for the game: the projectile manager, which makes the projectiles that are fired.
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2.Projectile
{
    public class ProjectileManager : MonoBehaviour
    {
        private static ProjectileManager current;

        // The game keeps one manager for the run; here it is made on the first ask.
        public static ProjectileManager instance => current ? current : (current = new GameObject("ProjectileManager").AddComponent<ProjectileManager>());

        // Makes the projectile from its prefab where it is fired, and hands it its owner, target and damage.
        // Nothing moves it afterwards: there is no physics world here.
        public void FireProjectile(FireProjectileInfo fireProjectileInfo)
        {
            if (!fireProjectileInfo.projectilePrefab)
            {
                throw new System.ArgumentException("ProjectileManager.FireProjectile: the projectile prefab is missing.", nameof(fireProjectileInfo));
            }
            GameObject projectile = Object.Instantiate(fireProjectileInfo.projectilePrefab, fireProjectileInfo.position, fireProjectileInfo.rotation);
            ProjectileController controller = projectile.GetComponent<ProjectileController>();
            if (controller)
            {
                controller.owner = fireProjectileInfo.owner;
                controller.procChainMask = fireProjectileInfo.procChainMask;
            }
            ProjectileDamage projectileDamage = projectile.GetComponent<ProjectileDamage>();
            if (projectileDamage)
            {
                projectileDamage.damage = fireProjectileInfo.damage;
                projectileDamage.crit = fireProjectileInfo.crit;
                projectileDamage.force = fireProjectileInfo.force;
                projectileDamage.damageColorIndex = fireProjectileInfo.damageColorIndex;
            }
            ProjectileTargetComponent targetComponent = projectile.GetComponent<ProjectileTargetComponent>();
            if (targetComponent && fireProjectileInfo.target)
            {
                targetComponent.target = fireProjectileInfo.target;
            }
            NetworkServer.Spawn(projectile);
        }
    }
}
