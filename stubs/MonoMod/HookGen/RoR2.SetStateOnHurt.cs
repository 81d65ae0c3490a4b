// Stand-in for MonoMod's generated hooks of RoR2.SetStateOnHurt: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.RoR2
{
    public static class SetStateOnHurt
    {
        public static event ILContext.Manipulator OnTakeDamageServer
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.SetStateOnHurt), "OnTakeDamageServer", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.SetStateOnHurt), "OnTakeDamageServer", value);
        }
    }
}
