// Stand-in for the game: the sacrificial altar, which rewards its user when enough was killed within it, and kills its user otherwise.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2
{
    public class SpawnAltarZoneController : MonoBehaviour
    {
        public int levelsForAltar = 10;
        public PickupDropTable dropTable;

        public int _currLevel;
        public CharacterBody _targetBody;

        private Xoroshiro128Plus rng;

        private void Awake()
        {
            rng = new Xoroshiro128Plus(Run.instance != null ? Run.instance.seed : 0UL);
        }

        // Drops an item from its table when enough was killed, kills its user otherwise; then the altar is gone.
        public void SpawnItemsAndEndAltar() =>
            HookEndpointManager.Run<Action<SpawnAltarZoneController>>(MethodBase.GetCurrentMethod(), SpawnItemsAndEndAltarBody)(this);

        private static void SpawnItemsAndEndAltarBody(SpawnAltarZoneController self)
        {
            if (self._currLevel >= self.levelsForAltar)
            {
                if (self.dropTable != null)
                {
                    PickupDropletController.CreatePickupDroplet(self.dropTable.GeneratePickup(self.rng), self.transform.position, Vector3.up * 20f);
                }
            }
            else if (self._targetBody != null && self._targetBody.healthComponent != null)
            {
                self._targetBody.healthComponent.Suicide();
            }
            Destroy(self.gameObject);
        }
    }
}
