// Stand-in for the game: the base state of the captain's supply drops (beacons).
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;

namespace EntityStates.CaptainSupplyDrop
{
    // A supply drop's own visuals and interaction need the game's model and prefab; the plain bodies
    // keep the state's base behaviour.
    public class BaseCaptainSupplyDropState : BaseState
    {
        public override void OnEnter() =>
            HookEndpointManager.Run<global::On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.orig_OnEnter>(MethodBase.GetCurrentMethod(), self => self.OnEnterBody())(this);

        private void OnEnterBody()
        {
            base.OnEnter();
        }

        public override void Update() =>
            HookEndpointManager.Run<global::On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.orig_Update>(MethodBase.GetCurrentMethod(), self => self.UpdateBody())(this);

        private void UpdateBody()
        {
            base.Update();
        }

        public override void OnExit() =>
            HookEndpointManager.Run<global::On.EntityStates.CaptainSupplyDrop.BaseCaptainSupplyDropState.orig_OnExit>(MethodBase.GetCurrentMethod(), self => self.OnExitBody())(this);

        private void OnExitBody()
        {
            base.OnExit();
        }
    }
}
