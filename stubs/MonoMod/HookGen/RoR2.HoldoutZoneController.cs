// Stand-in for MonoMod's generated hooks of RoR2.HoldoutZoneController: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class HoldoutZoneController
    {
        public delegate bool orig_IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody(global::RoR2.HoldoutZoneController holdoutZoneController, global::UnityEngine.Vector3 origin, float chargingRadiusSqr, global::RoR2.CharacterBody characterBody);
        public delegate bool hook_IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody(orig_IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody orig, global::RoR2.HoldoutZoneController holdoutZoneController, global::UnityEngine.Vector3 origin, float chargingRadiusSqr, global::RoR2.CharacterBody characterBody);
        public static event hook_IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody IsBodyInChargingRadius_HoldoutZoneController_Vector3_float_CharacterBody
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.HoldoutZoneController), "IsBodyInChargingRadius", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.HoldoutZoneController), "IsBodyInChargingRadius", value);
        }

        /// <summary>
        /// UpdateHealingNovas has only its orig delegate here, with no hook delegate or event,
        /// unlike HookGen, which emits all three per method.
        /// </summary>
        public delegate void orig_UpdateHealingNovas(global::RoR2.HoldoutZoneController self, bool isCharging);
    }
}
