// Stand-in for MonoMod's generated hooks of RoR2.ExperienceManager: its On events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    /// <summary>
    /// AwardExperience hooks, found by name and signature when added, not by fixed handle.
    /// </summary>
    public static class ExperienceManager
    {
        public delegate void orig_AwardExperience(global::RoR2.ExperienceManager self, global::UnityEngine.Vector3 origin, global::RoR2.CharacterBody body, ulong amount);
        public delegate void hook_AwardExperience(orig_AwardExperience orig, global::RoR2.ExperienceManager self, global::UnityEngine.Vector3 origin, global::RoR2.CharacterBody body, ulong amount);

        public static event hook_AwardExperience AwardExperience
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.ExperienceManager), "AwardExperience", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.ExperienceManager), "AwardExperience", value);
        }
    }
}
