// Stand-in for the game: the teleporter's heal nova generator and the pulses it sends out.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;
using UnityEngine;
using UnityEngine.Networking;

namespace EntityStates.TeleporterHealNovaController
{
    public class TeleporterHealNovaGeneratorMain : BaseState
    {
        // The holdout zone (the teleporter's) that the generator sits on.
        public HoldoutZoneController holdoutZone;

        public override void OnEnter() =>
            HookEndpointManager.Run<global::On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_OnEnter>(MethodBase.GetCurrentMethod(), self => self.OnEnterBody())(this);

        private void OnEnterBody()
        {
            base.OnEnter();
            holdoutZone = gameObject ? gameObject.GetComponentInParent<HoldoutZoneController>() : null;
        }

        public override void FixedUpdate() =>
            HookEndpointManager.Run<global::On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_FixedUpdate>(MethodBase.GetCurrentMethod(), self => self.FixedUpdateBody())(this);

        // The generator's work ends with its zone: once the zone is gone or fully charged, the server removes it.
        private void FixedUpdateBody()
        {
            base.FixedUpdate();
            if (NetworkServer.active && (!holdoutZone || holdoutZone.charge >= 1f))
            {
                Destroy(outer.gameObject);
            }
        }

        public void Pulse() =>
            HookEndpointManager.Run<global::On.EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain.orig_Pulse>(MethodBase.GetCurrentMethod(), self => self.PulseBody())(this);

        // Sends out one pulse: a new object under the generator whose state machine runs the pulse state.
        private void PulseBody()
        {
            var pulse = new GameObject("TeleporterHealNovaPulse");
            pulse.transform.SetParent(transform, false);
            pulse.AddComponent<EntityStateMachine>().SetState(new TeleporterHealNovaPulse());
            NetworkServer.Spawn(pulse);
        }
    }

    // The pulse takes the radius of the zone it belongs to. Its heal needs the game's nova prefab and team search,
    // which do not exist here.
    public class TeleporterHealNovaPulse : BaseState
    {
        public float radius;

        public override void OnEnter()
        {
            base.OnEnter();
            HoldoutZoneController holdoutZone = gameObject ? gameObject.GetComponentInParent<HoldoutZoneController>() : null;
            if (holdoutZone)
            {
                radius = holdoutZone.currentRadius;
            }
        }
    }
}
