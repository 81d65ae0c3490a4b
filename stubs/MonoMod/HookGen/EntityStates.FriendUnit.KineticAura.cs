// Stand-in for MonoMod's generated hooks of EntityStates.FriendUnit.KineticAura: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates.FriendUnit
{
    public static class KineticAura
    {
        public delegate float orig_GetDamageBoostFromSpeed(global::EntityStates.FriendUnit.KineticAura self);
        public delegate float hook_GetDamageBoostFromSpeed(orig_GetDamageBoostFromSpeed orig, global::EntityStates.FriendUnit.KineticAura self);
        public static event hook_GetDamageBoostFromSpeed GetDamageBoostFromSpeed
        {
            // Runs only where the stubbed body calls HookEndpointManager.Run; MonoMod detours the
            // method itself.
            add => HookEndpointManager.Add(typeof(global::EntityStates.FriendUnit.KineticAura), "GetDamageBoostFromSpeed", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.FriendUnit.KineticAura), "GetDamageBoostFromSpeed", value);
        }
    }
}
