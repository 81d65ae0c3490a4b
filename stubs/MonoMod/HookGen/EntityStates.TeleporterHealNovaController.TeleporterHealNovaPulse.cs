// Stand-in for MonoMod's generated hooks of EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse: its IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace IL.EntityStates.TeleporterHealNovaController
{
    public static class TeleporterHealNovaPulse
    {
        public static event ILContext.Manipulator OnEnter
        {
            // Only stores the manipulator; MonoMod would rewrite OnEnter's IL.
            add => HookEndpointManager.Modify(typeof(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse), "OnEnter", value);
            remove => HookEndpointManager.Unmodify(typeof(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaPulse), "OnEnter", value);
        }
    }
}
