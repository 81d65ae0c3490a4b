// Stand-in for MonoMod's generated hooks of RoR2.TeleporterInteraction.ChargingState: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class TeleporterInteraction
    {
        public static class ChargingState
        {
            public delegate void orig_OnEnter(global::RoR2.TeleporterInteraction.ChargingState self);
            public delegate void hook_OnEnter(orig_OnEnter orig, global::RoR2.TeleporterInteraction.ChargingState self);
            public static event hook_OnEnter OnEnter
            {
                // OnEnter is named by a string here, while MonoMod's generated add passes the
                // nested type's MethodBase instead.
                add => HookEndpointManager.Add(typeof(global::RoR2.TeleporterInteraction.ChargingState), "OnEnter", value);
                remove => HookEndpointManager.Remove(typeof(global::RoR2.TeleporterInteraction.ChargingState), "OnEnter", value);
            }
        }
    }
}

namespace IL.RoR2
{
    public static class TeleporterInteraction
    {
        public static class ChargingState
        {
            public static event ILContext.Manipulator OnEnter
            {
                add => HookEndpointManager.Modify(typeof(global::RoR2.TeleporterInteraction.ChargingState), "OnEnter", value);
                remove => HookEndpointManager.Unmodify(typeof(global::RoR2.TeleporterInteraction.ChargingState), "OnEnter", value);
            }
        }
    }
}
