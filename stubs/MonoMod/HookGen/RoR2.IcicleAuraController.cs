// Stand-in for MonoMod's generated hooks of RoR2.IcicleAuraController: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class IcicleAuraController
    {
        public delegate void orig_OnIciclesActivated(global::RoR2.IcicleAuraController self);
        public delegate void hook_OnIciclesActivated(orig_OnIciclesActivated orig, global::RoR2.IcicleAuraController self);
        public static event hook_OnIciclesActivated OnIciclesActivated
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.IcicleAuraController), "OnIciclesActivated", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.IcicleAuraController), "OnIciclesActivated", value);
        }
    }
}

namespace IL.RoR2
{
    public static class IcicleAuraController
    {
        public static event ILContext.Manipulator FixedUpdate
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.IcicleAuraController), "FixedUpdate", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.IcicleAuraController), "FixedUpdate", value);
        }
    }
}
