// Stand-in for the game: a zone left by a projectile that hurts what stands in it, tick by tick.
using UnityEngine;

namespace RoR2.Projectile
{
    public class ProjectileDotZone : MonoBehaviour
    {
        // Damage of each tick (times the projectile's damage), ticks per second, and resets of the hit list per second.
        public float damageCoefficient = 1f;
        public float fireFrequency = 1f;
        public float resetFrequency = 1f;
    }
}
