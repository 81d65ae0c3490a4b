// Stand-in for the game: a field that slows the projectiles of other teams passing through it.
using UnityEngine;

namespace RoR2.Projectile
{
    public class SlowDownProjectiles : MonoBehaviour
    {
        // The field's own team, whose projectiles it lets through.
        public TeamFilter teamFilter;

        // 1 keeps projectiles at full speed, 0 stops them.
        public float slowDownCoefficient = 1f;
    }
}
