// Stand-in for the game: the thrown doll projectile, which ticks where it lies until its time runs out.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2.Projectile
{
    public class DeathProjectile : MonoBehaviour
    {
        // Seconds the doll lasts, as set on the prefab; Awake takes it as this doll's duration.
        public float baseDuration;
        public float duration;
        public float fixedAge;
        public ProjectileController projectileController;

        // Seconds since the last tick.
        private float tickStopwatch;

        // The doll's team is its owner's.
        public TeamIndex teamIndex => projectileController ? TeamComponent.GetObjectTeam(projectileController.owner) : TeamIndex.None;

        private void Awake() =>
            HookEndpointManager.Run<global::On.RoR2.Projectile.DeathProjectile.orig_Awake>(MethodBase.GetCurrentMethod(), self => self.AwakeBody())(this);

        private void AwakeBody()
        {
            projectileController = GetComponent<ProjectileController>();
            duration = baseDuration;
        }

        // Ticks once a second while it lasts, then is removed. (The engine calls this every physics step.)
        private void FixedUpdate()
        {
            fixedAge += Time.fixedDeltaTime;
            tickStopwatch += Time.fixedDeltaTime;
            if (tickStopwatch >= 1f)
            {
                tickStopwatch -= 1f;
                SpawnTickEffect();
            }
            if (fixedAge >= duration)
            {
                Destroy(gameObject);
            }
        }

        private void SpawnTickEffect() =>
            HookEndpointManager.Run<global::On.RoR2.Projectile.DeathProjectile.orig_SpawnTickEffect>(MethodBase.GetCurrentMethod(), self => self.SpawnTickEffectBody())(this);

        // The tick's effect is only seen: no renderer exists here, so there is nothing to show.
        private void SpawnTickEffectBody()
        {
        }
    }
}
