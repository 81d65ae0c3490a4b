// Stand-in for MonoMod's generated hooks of EntityStates.LaserTurbine.LaserTurbineBaseState: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.EntityStates.LaserTurbine
{
    public static class LaserTurbineBaseState
    {
        public delegate float orig_GetDamage(global::EntityStates.LaserTurbine.LaserTurbineBaseState self);
        public delegate float hook_GetDamage(orig_GetDamage orig, global::EntityStates.LaserTurbine.LaserTurbineBaseState self);
        public static event hook_GetDamage GetDamage
        {
            // Takes effect only where this stub's method runs its body through
            // HookEndpointManager.Run, whereas MonoMod detours the game method for every caller.
            add => HookEndpointManager.Add(typeof(global::EntityStates.LaserTurbine.LaserTurbineBaseState), "GetDamage", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.LaserTurbine.LaserTurbineBaseState), "GetDamage", value);
        }

        public delegate global::UnityEngine.Ray orig_GetAimRay(global::EntityStates.LaserTurbine.LaserTurbineBaseState self);
        public delegate global::UnityEngine.Ray hook_GetAimRay(orig_GetAimRay orig, global::EntityStates.LaserTurbine.LaserTurbineBaseState self);
        public static event hook_GetAimRay GetAimRay
        {
            add => HookEndpointManager.Add(typeof(global::EntityStates.LaserTurbine.LaserTurbineBaseState), "GetAimRay", value);
            remove => HookEndpointManager.Remove(typeof(global::EntityStates.LaserTurbine.LaserTurbineBaseState), "GetAimRay", value);
        }
    }
}
