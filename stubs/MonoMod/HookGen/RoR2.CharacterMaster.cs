// Stand-in for MonoMod's generated hooks of RoR2.CharacterMaster: its On events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    /// <summary>
    /// GetDeployableSameSlotLimit and OnServerStageBegin hooks, joined to one chain per method;
    /// MonoMod binds each by handle, this finds it by signature.
    /// </summary>
    public static class CharacterMaster
    {
        public delegate int orig_GetDeployableSameSlotLimit(global::RoR2.CharacterMaster self, global::RoR2.DeployableSlot slot);
        public delegate int hook_GetDeployableSameSlotLimit(orig_GetDeployableSameSlotLimit orig, global::RoR2.CharacterMaster self, global::RoR2.DeployableSlot slot);

        public static event hook_GetDeployableSameSlotLimit GetDeployableSameSlotLimit
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterMaster), "GetDeployableSameSlotLimit", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterMaster), "GetDeployableSameSlotLimit", value);
        }

        public delegate void orig_OnServerStageBegin(global::RoR2.CharacterMaster self, global::RoR2.Stage stage);
        public delegate void hook_OnServerStageBegin(orig_OnServerStageBegin orig, global::RoR2.CharacterMaster self, global::RoR2.Stage stage);

        public static event hook_OnServerStageBegin OnServerStageBegin
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.CharacterMaster), "OnServerStageBegin", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.CharacterMaster), "OnServerStageBegin", value);
        }
    }
}
