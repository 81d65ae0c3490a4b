// Stand-in for the game: the target a homing projectile follows.
using UnityEngine;

namespace RoR2.Projectile
{
    public class ProjectileTargetComponent : MonoBehaviour
    {
        public GameObject target;
    }
}
