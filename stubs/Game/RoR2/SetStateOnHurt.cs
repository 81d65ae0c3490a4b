// Stand-in for the game: the component that stuns or staggers a character when it is hurt.
using UnityEngine;

namespace RoR2
{
    public class SetStateOnHurt : MonoBehaviour
    {
        /// <summary>The character was hurt (only IL-hooked; no stun rules are part of the stand-in).</summary>
        public void OnTakeDamageServer(DamageReport damageReport)
        {
        }
    }
}
