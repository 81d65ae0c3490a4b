// Stand-in for MonoMod's generated hooks of RoR2.CharacterBody: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class CharacterBody
    {
        public delegate void orig_Start(global::RoR2.CharacterBody self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.CharacterBody self);

        public static event hook_Start Start
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "Start", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "Start", value);
        }

        /// <summary>
        /// Unlike MonoMod's generated hooks, which give each orig delegate a matching hook delegate
        /// and event, this stub declares orig_FixedUpdate with no hook_FixedUpdate or FixedUpdate
        /// event.
        /// </summary>
        public delegate void orig_FixedUpdate(global::RoR2.CharacterBody self);

        public delegate void orig_OnInventoryChanged(global::RoR2.CharacterBody self);
        public delegate void hook_OnInventoryChanged(orig_OnInventoryChanged orig, global::RoR2.CharacterBody self);

        public static event hook_OnInventoryChanged OnInventoryChanged
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "OnInventoryChanged", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "OnInventoryChanged", value);
        }

        public delegate bool orig_RollCrit(global::RoR2.CharacterBody self);
        public delegate bool hook_RollCrit(orig_RollCrit orig, global::RoR2.CharacterBody self);

        public static event hook_RollCrit RollCrit
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "RollCrit", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "RollCrit", value);
        }

        public delegate void orig_OnPickup(global::RoR2.CharacterBody self, global::RoR2.CharacterBody.PickupClass pickupClass);
        public delegate void hook_OnPickup(orig_OnPickup orig, global::RoR2.CharacterBody self, global::RoR2.CharacterBody.PickupClass pickupClass);

        public static event hook_OnPickup OnPickup
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "OnPickup", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "OnPickup", value);
        }

        public delegate void orig_OnKilledOtherServer(global::RoR2.CharacterBody self, global::RoR2.DamageReport damageReport);
        public delegate void hook_OnKilledOtherServer(orig_OnKilledOtherServer orig, global::RoR2.CharacterBody self, global::RoR2.DamageReport damageReport);

        public static event hook_OnKilledOtherServer OnKilledOtherServer
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "OnKilledOtherServer", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "OnKilledOtherServer", value);
        }

        public delegate void orig_OnBuffFinalStackLost(global::RoR2.CharacterBody self, global::RoR2.BuffDef buffDef);
        public delegate void hook_OnBuffFinalStackLost(orig_OnBuffFinalStackLost orig, global::RoR2.CharacterBody self, global::RoR2.BuffDef buffDef);

        public static event hook_OnBuffFinalStackLost OnBuffFinalStackLost
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "OnBuffFinalStackLost", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "OnBuffFinalStackLost", value);
        }

        public delegate void orig_SecondHalfOfDelayedDamage(global::RoR2.CharacterBody self, global::RoR2.DamageInfo halfDamage, float timeUntilDamage);
        public delegate void hook_SecondHalfOfDelayedDamage(orig_SecondHalfOfDelayedDamage orig, global::RoR2.CharacterBody self, global::RoR2.DamageInfo halfDamage, float timeUntilDamage);

        public static event hook_SecondHalfOfDelayedDamage SecondHalfOfDelayedDamage
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "SecondHalfOfDelayedDamage", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "SecondHalfOfDelayedDamage", value);
        }

        public delegate void orig_TriggerJumpEventGlobally(global::RoR2.CharacterBody self);
        public delegate void hook_TriggerJumpEventGlobally(orig_TriggerJumpEventGlobally orig, global::RoR2.CharacterBody self);

        public static event hook_TriggerJumpEventGlobally TriggerJumpEventGlobally
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "TriggerJumpEventGlobally", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "TriggerJumpEventGlobally", value);
        }

        public delegate void orig_UpdateDelayedDamage(global::RoR2.CharacterBody self, float deltaTime);
        public delegate void hook_UpdateDelayedDamage(orig_UpdateDelayedDamage orig, global::RoR2.CharacterBody self, float deltaTime);

        public static event hook_UpdateDelayedDamage UpdateDelayedDamage
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterBody), "UpdateDelayedDamage", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterBody), "UpdateDelayedDamage", value);
        }
    }
}

namespace IL.RoR2
{
    public static class CharacterBody
    {
        public static event ILContext.Manipulator AddIncreasedDamageMultiKillTime
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.CharacterBody), "AddIncreasedDamageMultiKillTime", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.CharacterBody), "AddIncreasedDamageMultiKillTime", value);
        }

        public static event ILContext.Manipulator GetNotMoving
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.CharacterBody), "GetNotMoving", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.CharacterBody), "GetNotMoving", value);
        }

        public static event ILContext.Manipulator OnSkillCooldown
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.CharacterBody), "OnSkillCooldown", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.CharacterBody), "OnSkillCooldown", value);
        }

        public static event ILContext.Manipulator RecalculateStats
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.CharacterBody), "RecalculateStats", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.CharacterBody), "RecalculateStats", value);
        }

        public static event ILContext.Manipulator UpdateAllTemporaryVisualEffects
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.CharacterBody), "UpdateAllTemporaryVisualEffects", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.CharacterBody), "UpdateAllTemporaryVisualEffects", value);
        }
    }
}
