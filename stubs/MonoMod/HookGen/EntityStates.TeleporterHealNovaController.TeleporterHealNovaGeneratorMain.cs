// Stand-in for MonoMod's generated hooks of EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates.TeleporterHealNovaController
{
    public static class TeleporterHealNovaGeneratorMain
    {
        public delegate void orig_OnEnter(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self);
        public delegate void hook_OnEnter(orig_OnEnter orig, global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self);
        public static event hook_OnEnter OnEnter
        {
            // Hooks join a per-method chain that runs only where the stubbed method calls
            // HookEndpointManager.Run; MonoMod detours the game method itself.
            add => HookEndpointManager.Add(typeof(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain), "OnEnter", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain), "OnEnter", value);
        }

        public delegate void orig_FixedUpdate(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self);
        public delegate void hook_FixedUpdate(orig_FixedUpdate orig, global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self);
        public static event hook_FixedUpdate FixedUpdate
        {
            add => HookEndpointManager.Add(typeof(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain), "FixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain), "FixedUpdate", value);
        }

        public delegate void orig_Pulse(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self);
        public delegate void hook_Pulse(orig_Pulse orig, global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain self);
        public static event hook_Pulse Pulse
        {
            add => HookEndpointManager.Add(typeof(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain), "Pulse", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.TeleporterHealNovaController.TeleporterHealNovaGeneratorMain), "Pulse", value);
        }

        // Named by a handler that is not joined: the game's pulse schedule (no such method is stood in here).
        public delegate float orig_CalculateNextPulseFraction(int pulseCount, float previousPulseFraction);
    }
}
