// Stand-in for MonoMod's generated hooks of RoR2.MushroomVoidBehavior: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.RoR2
{
    public static class MushroomVoidBehavior
    {
        public static event ILContext.Manipulator FixedUpdate
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.MushroomVoidBehavior), "FixedUpdate", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.MushroomVoidBehavior), "FixedUpdate", value);
        }
    }
}
