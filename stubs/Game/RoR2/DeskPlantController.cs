// Stand-in for the game: the desk plant seed that grows a healing plant and wilts after a while.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine.Networking;

namespace RoR2
{
    public class DeskPlantController : UnityEngine.MonoBehaviour
    {
        public float healingRadius = 10f;
        public int itemCount = 1;

        // The grown plant; it wilts after its life is over.
        public class MainState : EntityStates.BaseState
        {
            private const float lifeDuration = 10f;

            public DeskPlantController controller;

            public override void OnEnter() =>
                HookEndpointManager.Run<On.RoR2.DeskPlantController.MainState.orig_OnEnter>(MethodBase.GetCurrentMethod(), OnEnterBody)(this);

            private static void OnEnterBody(MainState self)
            {
                self.EnterBaseState();
                self.controller = self.GetComponent<DeskPlantController>();
            }

            public override void FixedUpdate() =>
                HookEndpointManager.Run<On.RoR2.DeskPlantController.MainState.orig_FixedUpdate>(MethodBase.GetCurrentMethod(), FixedUpdateBody)(this);

            private static void FixedUpdateBody(MainState self)
            {
                self.UpdateBaseState();
                if (NetworkServer.active && self.fixedAge >= lifeDuration)
                {
                    self.outer.SetNextState(new DeathState());
                }
            }

            private void EnterBaseState()
            {
                base.OnEnter();
            }

            private void UpdateBaseState()
            {
                base.FixedUpdate();
            }
        }

        // The wilting plant.
        public class DeathState : EntityStates.BaseState
        {
        }
    }
}
