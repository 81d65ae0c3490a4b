// Stand-in for MonoMod's generated hooks of RoR2.ShrineChanceBehavior: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.RoR2
{
    public static class ShrineChanceBehavior
    {
        public static event ILContext.Manipulator AddShrineStack
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.ShrineChanceBehavior), "AddShrineStack", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.ShrineChanceBehavior), "AddShrineStack", value);
        }
    }
}
