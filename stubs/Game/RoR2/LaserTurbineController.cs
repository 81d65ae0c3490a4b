// Stand-in for the game: the resonance disc, which gains charge whenever its owner kills.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine.Networking;

namespace RoR2
{
    public class LaserTurbineController : UnityEngine.MonoBehaviour
    {
        // Seconds one kill's charge lasts.
        private const float killChargeDuration = 60f;

        public CharacterBody cachedOwnerBody;

        // The disc fires: the owner's kill charges are spent.
        public void ExpendCharge()
        {
            if (cachedOwnerBody != null)
            {
                cachedOwnerBody.SetBuffCount(RoR2Content.Buffs.LaserTurbineKillCharge.buffIndex, 0);
            }
        }

        private void OnEnable()
        {
            GlobalEventManager.onCharacterDeathGlobal += OnCharacterDeathGlobal;
        }

        private void OnDisable()
        {
            GlobalEventManager.onCharacterDeathGlobal -= OnCharacterDeathGlobal;
        }

        private void OnCharacterDeathGlobal(DamageReport damageReport)
        {
            if (NetworkServer.active && cachedOwnerBody != null && damageReport.attackerBody == cachedOwnerBody)
            {
                OnOwnerKilledOtherServer();
            }
        }

        // One kill: one more charge for the owner.
        public void OnOwnerKilledOtherServer() =>
            HookEndpointManager.Run<On.RoR2.LaserTurbineController.orig_OnOwnerKilledOtherServer>(MethodBase.GetCurrentMethod(), OnOwnerKilledOtherServerBody)(this);

        private static void OnOwnerKilledOtherServerBody(LaserTurbineController self)
        {
            if (self.cachedOwnerBody != null)
            {
                self.cachedOwnerBody.AddTimedBuff(RoR2Content.Buffs.LaserTurbineKillCharge, killChargeDuration);
            }
        }
    }
}
