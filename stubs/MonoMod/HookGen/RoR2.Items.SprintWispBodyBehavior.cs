// Stand-in for MonoMod's generated hooks of RoR2.Items.SprintWispBodyBehavior: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.RoR2.Items
{
    public static class SprintWispBodyBehavior
    {
        public static event ILContext.Manipulator Fire
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.Items.SprintWispBodyBehavior), "Fire", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.Items.SprintWispBodyBehavior), "Fire", value);
        }
    }
}
