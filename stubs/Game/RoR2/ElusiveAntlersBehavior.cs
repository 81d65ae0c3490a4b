// Stand-in for the game: the item behaviour that drops antler shards near its body on a timer.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class ElusiveAntlersBehavior : CharacterBody.ItemBehavior
    {
        // Seconds between two shards.
        private const float spawnInterval = 10f;

        public float spawnTimer = spawnInterval;

        public void FixedUpdate() =>
            HookEndpointManager.Run<System.Action<ElusiveAntlersBehavior>>(MethodBase.GetCurrentMethod(), FixedUpdateBody)(this);

        private static void FixedUpdateBody(ElusiveAntlersBehavior self)
        {
            if (!NetworkServer.active || self.body == null || self.body.isSpawnPickupsMaxed)
            {
                return;
            }
            self.spawnTimer -= Time.fixedDeltaTime;
            if (self.spawnTimer <= 0f)
            {
                self.SpawnShard();
                self.spawnTimer = spawnInterval;
            }
        }

        // A shard for the body's team, placed at the body.
        public void SpawnShard()
        {
            var shard = new GameObject("ElusiveAntlersPickup");
            shard.transform.position = body.transform.position;
            TeamFilter teamFilter = shard.AddComponent<TeamFilter>();
            teamFilter.teamIndex = body.teamComponent.teamIndex;
            ElusiveAntlersPickup pickup = shard.AddComponent<ElusiveAntlersPickup>();
            pickup.baseObject = shard;
            pickup.teamFilter = teamFilter;
            NetworkServer.Spawn(shard);
        }
    }
}
