// Stand-in for the game: the blast of an exploding projectile, and the one that explodes on impact.
using UnityEngine;

namespace RoR2.Projectile
{
    public class ProjectileExplosion : MonoBehaviour
    {
        public float blastRadius;
        public float blastDamageCoefficient = 1f;
        public float blastProcCoefficient = 1f;
    }

    public class ProjectileImpactExplosion : ProjectileExplosion
    {
    }
}
