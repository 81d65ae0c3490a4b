// Stand-in for the game: the consumed seed of life's sprout, which drops heal orbs for its team until it runs out.
using System.Collections;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class SproutOfLifeHealOrbSpawn : MonoBehaviour
    {
        // Share of full health one orb heals.
        private const float orbHealFraction = 0.1f;

        public float seedOfLifeOrbsLeft = 5f;

        public void Start() =>
            HookEndpointManager.Run<On.RoR2.SproutOfLifeHealOrbSpawn.orig_Start>(MethodBase.GetCurrentMethod(), StartBody)(this);

        private static void StartBody(SproutOfLifeHealOrbSpawn self)
        {
            self.StartCoroutine(self.SproutSpawnHealOrb());
        }

        // One orb every half second while orbs are left.
        public IEnumerator SproutSpawnHealOrb()
        {
            while (seedOfLifeOrbsLeft >= 1f)
            {
                SpawnHealOrb();
                seedOfLifeOrbsLeft -= 1f;
                yield return new WaitForSeconds(0.5f);
            }
        }

        private void SpawnHealOrb()
        {
            var orb = new GameObject("HealOrb");
            orb.transform.position = transform.position;
            TeamFilter teamFilter = orb.AddComponent<TeamFilter>();
            TeamFilter ownTeam = GetComponent<TeamFilter>();
            teamFilter.teamIndex = ownTeam != null ? ownTeam.teamIndex : TeamIndex.Player;
            HealthPickup pickup = orb.AddComponent<HealthPickup>();
            pickup.baseObject = orb;
            pickup.teamFilter = teamFilter;
            pickup.fractionalHealing = orbHealFraction;
            NetworkServer.Spawn(orb);
        }
    }
}
