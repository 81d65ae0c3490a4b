// Stand-in for the game: an orb, something sent from an origin that arrives at a target after its duration.
using UnityEngine;

namespace RoR2.Orbs
{
    public class Orb
    {
        public Vector3 origin;
        public HurtBox target;

        // Seconds from Begin to arrival.
        public float duration;

        // Called when the orb is sent.
        public virtual void Begin()
        {
        }

        // Called when the orb reaches its target.
        public virtual void OnArrival()
        {
        }
    }
}
