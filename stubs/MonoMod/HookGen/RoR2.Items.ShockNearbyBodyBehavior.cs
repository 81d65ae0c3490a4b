// Stand-in for MonoMod's generated hooks of RoR2.Items.ShockNearbyBodyBehavior: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.RoR2.Items
{
    public static class ShockNearbyBodyBehavior
    {
        public static event ILContext.Manipulator FixedUpdate
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.Items.ShockNearbyBodyBehavior), "FixedUpdate", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.Items.ShockNearbyBodyBehavior), "FixedUpdate", value);
        }
    }
}
