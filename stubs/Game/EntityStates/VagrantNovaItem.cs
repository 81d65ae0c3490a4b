// Stand-in for the game: the states of the genesis loop item (the vagrant's nova) on its holder.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2;

namespace EntityStates.VagrantNovaItem
{
    public class BaseVagrantNovaItemState : BaseState
    {
        // The body the item's object is attached to: on that object or above it.
        public CharacterBody attachedBody => gameObject ? gameObject.GetComponentInParent<CharacterBody>() : null;

        // How many of the item the holder has.
        public int GetItemStack()
        {
            CharacterBody body = attachedBody;
            return body && body.inventory ? body.inventory.GetItemCountEffective(RoR2Content.Items.NovaOnLowHealth) : 0;
        }
    }

    public class RechargeState : BaseVagrantNovaItemState
    {
        // Seconds the item takes to recharge.
        public static float baseDuration;

        public override void FixedUpdate() =>
            HookEndpointManager.Run<global::On.EntityStates.VagrantNovaItem.RechargeState.orig_FixedUpdate>(MethodBase.GetCurrentMethod(), self => self.FixedUpdateBody())(this);

        private void FixedUpdateBody()
        {
            base.FixedUpdate();
            if (isAuthority && fixedAge >= baseDuration)
            {
                outer.SetNextState(new ReadyState());
            }
        }
    }

    public class ReadyState : BaseVagrantNovaItemState
    {
        // While ready, the item hears of every hit the server deals (OnDamaged picks its holder's).
        public override void OnEnter()
        {
            base.OnEnter();
            GlobalEventManager.onServerDamageDealt += OnDamaged;
        }

        public override void OnExit()
        {
            GlobalEventManager.onServerDamageDealt -= OnDamaged;
            base.OnExit();
        }

        public void OnDamaged(DamageReport report) =>
            HookEndpointManager.Run<global::On.EntityStates.VagrantNovaItem.ReadyState.orig_OnDamaged>(MethodBase.GetCurrentMethod(), (self, damageReport) => self.OnDamagedBody(damageReport))(this, report);

        // A hit on the holder sets the ready nova charging.
        private void OnDamagedBody(DamageReport report)
        {
            if (report != null && report.victimBody && report.victimBody == attachedBody && report.damageDealt > 0f)
            {
                outer.SetNextState(new ChargeState());
            }
        }
    }

    public class ChargeState : BaseVagrantNovaItemState
    {
    }
}
