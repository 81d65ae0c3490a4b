// Stand-in for MonoMod's generated hooks of RoR2.Items.DuplicatorBehavior: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.RoR2.Items
{
    public static class DuplicatorBehavior
    {
        public static event ILContext.Manipulator CalculateNewItemDecayDuration
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.Items.DuplicatorBehavior), "CalculateNewItemDecayDuration", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.Items.DuplicatorBehavior), "CalculateNewItemDecayDuration", value);
        }
    }
}
