// Stand-in for the game: the teleporter, whose charging state starts the teleporter event.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine.Networking;

namespace RoR2
{
    public class TeleporterInteraction : NetworkBehaviour
    {
        public class ChargingState : EntityStates.BaseState
        {
            public override void OnEnter() =>
                HookEndpointManager.Run<On.RoR2.TeleporterInteraction.ChargingState.orig_OnEnter>(MethodBase.GetCurrentMethod(), OnEnterBody)(this);

            /// <summary>
            /// This stub only runs the base entry; the game's state does more.
            /// </summary>
            private static void OnEnterBody(ChargingState self)
            {
                self.EnterBaseState();
            }

            private void EnterBaseState()
            {
                base.OnEnter();
            }
        }
    }
}
