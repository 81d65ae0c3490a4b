// Stand-in for the game: the projectile's own component: who fired it and how its hits proc.
using UnityEngine;

namespace RoR2.Projectile
{
    public class ProjectileController : MonoBehaviour
    {
        public GameObject owner;
        public float procCoefficient = 1f;
        public ProcChainMask procChainMask;
    }
}
