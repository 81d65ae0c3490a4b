// Stand-in for MonoMod's generated hooks of RoR2.StrengthenBurnUtils: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.RoR2
{
    public static class StrengthenBurnUtils
    {
        public static event ILContext.Manipulator CheckDotForUpgrade
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.StrengthenBurnUtils), "CheckDotForUpgrade", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.StrengthenBurnUtils), "CheckDotForUpgrade", value);
        }
    }
}
