// Stand-in for the game: the pool that collects a share of the damage the network item's holders deal.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;

namespace RoR2
{
    public class SharedSufferingManager : UnityEngine.Networking.NetworkBehaviour
    {
        // Share of each reported hit's damage that goes into the pool.
        public float _damageSentToPool = 0.1f;

        // Damage collected so far.
        public float damagePool;

        public void SendToDamagePool(DamageReport report) =>
            HookEndpointManager.Run<On.RoR2.SharedSufferingManager.orig_SendToDamagePool>(MethodBase.GetCurrentMethod(), SendToDamagePoolBody)(this, report);

        private static void SendToDamagePoolBody(SharedSufferingManager self, DamageReport report)
        {
            if (report != null)
            {
                self.damagePool += report.damageDealt * self._damageSentToPool;
            }
        }
    }
}
