// Stand-in for MonoMod's generated hooks of RoR2.SharedSufferingManager: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class SharedSufferingManager
    {
        public delegate void orig_SendToDamagePool(global::RoR2.SharedSufferingManager self, global::RoR2.DamageReport report);
        public delegate void hook_SendToDamagePool(orig_SendToDamagePool orig, global::RoR2.SharedSufferingManager self, global::RoR2.DamageReport report);
        public static event hook_SendToDamagePool SendToDamagePool
        {
            // A name string is passed here where MonoMod's generated add passes a MethodBase.
            add => HookEndpointManager.Add(typeof(global::RoR2.SharedSufferingManager), "SendToDamagePool", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.SharedSufferingManager), "SendToDamagePool", value);
        }
    }
}
