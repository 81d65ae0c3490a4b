// Stand-in for MonoMod's generated hooks of RoR2.TeamManager: its On events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class TeamManager
    {
        public delegate float orig_GetLongstandingSolitudeItemCostScale();
        public delegate float hook_GetLongstandingSolitudeItemCostScale(orig_GetLongstandingSolitudeItemCostScale orig);

        public static event hook_GetLongstandingSolitudeItemCostScale GetLongstandingSolitudeItemCostScale
        {
            // The target is named by a string here, where MonoMod's generated code passes a
            // MethodBase.
            add => HookEndpointManager.Add(typeof(global::RoR2.TeamManager), "GetLongstandingSolitudeItemCostScale", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.TeamManager), "GetLongstandingSolitudeItemCostScale", value);
        }
    }
}
