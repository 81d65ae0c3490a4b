// Stand-in for MonoMod's generated hooks of RoR2.HealthComponent: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class HealthComponent
    {
        public delegate void orig_TakeDamageProcess(global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);
        public delegate void hook_TakeDamageProcess(orig_TakeDamageProcess orig, global::RoR2.HealthComponent self, global::RoR2.DamageInfo damageInfo);

        public static event hook_TakeDamageProcess TakeDamageProcess
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealthComponent), "TakeDamageProcess", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealthComponent), "TakeDamageProcess", value);
        }

        public delegate float orig_Heal(global::RoR2.HealthComponent self, float amount, global::RoR2.ProcChainMask procChainMask, bool nonRegen);
        public delegate float hook_Heal(orig_Heal orig, global::RoR2.HealthComponent self, float amount, global::RoR2.ProcChainMask procChainMask, bool nonRegen);

        public static event hook_Heal Heal
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealthComponent), "Heal", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealthComponent), "Heal", value);
        }

        public delegate void orig_AddBarrier(global::RoR2.HealthComponent self, float value);
        public delegate void hook_AddBarrier(orig_AddBarrier orig, global::RoR2.HealthComponent self, float value);

        public static event hook_AddBarrier AddBarrier
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealthComponent), "AddBarrier", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealthComponent), "AddBarrier", value);
        }

        public delegate float orig_GetBarrierDecayRate(global::RoR2.HealthComponent self);
        public delegate float hook_GetBarrierDecayRate(orig_GetBarrierDecayRate orig, global::RoR2.HealthComponent self);

        public static event hook_GetBarrierDecayRate GetBarrierDecayRate
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealthComponent), "GetBarrierDecayRate", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealthComponent), "GetBarrierDecayRate", value);
        }

        public delegate void orig_ServerFixedUpdate(global::RoR2.HealthComponent self, float deltaTime);
        public delegate void hook_ServerFixedUpdate(orig_ServerFixedUpdate orig, global::RoR2.HealthComponent self, float deltaTime);

        public static event hook_ServerFixedUpdate ServerFixedUpdate
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealthComponent), "ServerFixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealthComponent), "ServerFixedUpdate", value);
        }

        public delegate global::RoR2.HealthComponent.HealthBarValues orig_GetHealthBarValues(global::RoR2.HealthComponent self);
        public delegate global::RoR2.HealthComponent.HealthBarValues hook_GetHealthBarValues(orig_GetHealthBarValues orig, global::RoR2.HealthComponent self);

        public static event hook_GetHealthBarValues GetHealthBarValues
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HealthComponent), "GetHealthBarValues", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HealthComponent), "GetHealthBarValues", value);
        }
    }
}

namespace IL.RoR2
{
    public static class HealthComponent
    {
        public static event ILContext.Manipulator DoWarp
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.HealthComponent), "DoWarp", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.HealthComponent), "DoWarp", value);
        }

        public static event ILContext.Manipulator Heal
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.HealthComponent), "Heal", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.HealthComponent), "Heal", value);
        }

        public static event ILContext.Manipulator ProcParry
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.HealthComponent), "ProcParry", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.HealthComponent), "ProcParry", value);
        }

        public static event ILContext.Manipulator ServerFixedUpdate
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.HealthComponent), "ServerFixedUpdate", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.HealthComponent), "ServerFixedUpdate", value);
        }

        public static event ILContext.Manipulator TakeDamageProcess
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.HealthComponent), "TakeDamageProcess", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.HealthComponent), "TakeDamageProcess", value);
        }
    }
}
