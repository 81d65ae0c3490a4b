// Stand-in for the game: the shrine of chance, which on each paid use either drops an item from its table or fails.
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class ShrineChanceBehavior : NetworkBehaviour
    {
        // Chance, from 0 to 1, that a use drops nothing.
        private const float failureChance = 0.45f;

        public PickupDropTable dropTable;
        public Transform dropletOrigin;
        public GameObject effectPrefabShrineRewardJackpotVFX;

        private Xoroshiro128Plus rng;

        private void Awake()
        {
            rng = new Xoroshiro128Plus(Run.instance != null ? Run.instance.seed : 0UL);
        }

        // One paid use by the activator.
        public void AddShrineStack(Interactor activator)
        {
            if (!NetworkServer.active || dropTable == null || rng.nextNormalizedFloat < failureChance)
            {
                return;
            }
            Transform origin = dropletOrigin != null ? dropletOrigin : transform;
            PickupDropletController.CreatePickupDroplet(dropTable.GeneratePickup(rng), origin.position, origin.forward * 20f);
        }
    }
}
