// Stand-in for MonoMod's generated hooks of RoR2.DotController: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class DotController
    {
        public delegate void orig_InflictDot_refInflictDotInfo(ref global::RoR2.InflictDotInfo inflictDotInfo);
        public delegate void hook_InflictDot_refInflictDotInfo(orig_InflictDot_refInflictDotInfo orig, ref global::RoR2.InflictDotInfo inflictDotInfo);

        public static event hook_InflictDot_refInflictDotInfo InflictDot_refInflictDotInfo
        {
            // This stub passes only the name "InflictDot", which does not pick out the ref
            // InflictDotInfo overload, whereas MonoMod's generated hook binds that exact overload.
            add => HookEndpointManager.Add(typeof(global::RoR2.DotController), "InflictDot", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.DotController), "InflictDot", value);
        }
    }
}

namespace IL.RoR2
{
    public static class DotController
    {
        public static event ILContext.Manipulator AddDot_GameObject_float_HurtBox_DotIndex_float_Nullable1_Nullable1_Nullable1
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.DotController), "AddDot", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.DotController), "AddDot", value);
        }
    }
}
