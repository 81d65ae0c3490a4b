// Stand-in for the game: the orb manager, which sends orbs and makes them arrive when their time is up.
using System.Collections;
using UnityEngine;

namespace RoR2.Orbs
{
    public class OrbManager : MonoBehaviour
    {
        private static OrbManager current;

        // The game keeps one manager for the run; here it is made on the first ask.
        public static OrbManager instance => current ? current : (current = new GameObject("OrbManager").AddComponent<OrbManager>());

        // Begins the orb; it arrives at once when its duration is zero, else when Time has gone that far.
        public void AddOrb(Orb orb)
        {
            if (orb == null)
            {
                throw new System.ArgumentNullException(nameof(orb));
            }
            orb.Begin();
            StartCoroutine(Travel(orb));
        }

        private static IEnumerator Travel(Orb orb)
        {
            if (orb.duration > 0f)
            {
                yield return new WaitForSeconds(orb.duration);
            }
            orb.OnArrival();
        }
    }
}
