// Stand-in for MonoMod's generated hooks of RoR2.GlobalEventManager: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class GlobalEventManager
    {
        public delegate void orig_OnHitEnemy(global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim);
        public delegate void hook_OnHitEnemy(orig_OnHitEnemy orig, global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim);

        public static event hook_OnHitEnemy OnHitEnemy
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.GlobalEventManager), "OnHitEnemy", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.GlobalEventManager), "OnHitEnemy", value);
        }

        public delegate void orig_ProcessHitEnemy(global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim);
        public delegate void hook_ProcessHitEnemy(orig_ProcessHitEnemy orig, global::RoR2.GlobalEventManager self, global::RoR2.DamageInfo damageInfo, global::UnityEngine.GameObject victim);

        public static event hook_ProcessHitEnemy ProcessHitEnemy
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.GlobalEventManager), "ProcessHitEnemy", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.GlobalEventManager), "ProcessHitEnemy", value);
        }

        public delegate void orig_ProcDeathMark(global::UnityEngine.GameObject victim, global::RoR2.CharacterBody victimBody, global::RoR2.CharacterMaster attackerMaster);
        public delegate void hook_ProcDeathMark(orig_ProcDeathMark orig, global::UnityEngine.GameObject victim, global::RoR2.CharacterBody victimBody, global::RoR2.CharacterMaster attackerMaster);

        public static event hook_ProcDeathMark ProcDeathMark
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.GlobalEventManager), "ProcDeathMark", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.GlobalEventManager), "ProcDeathMark", value);
        }
    }
}

namespace IL.RoR2
{
    public static class GlobalEventManager
    {
        public static event ILContext.Manipulator OnCharacterDeath
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.GlobalEventManager), "OnCharacterDeath", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.GlobalEventManager), "OnCharacterDeath", value);
        }

        public static event ILContext.Manipulator OnCrit
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.GlobalEventManager), "OnCrit", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.GlobalEventManager), "OnCrit", value);
        }

        public static event ILContext.Manipulator OnHitAllProcess
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.GlobalEventManager), "OnHitAllProcess", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.GlobalEventManager), "OnHitAllProcess", value);
        }

        public static event ILContext.Manipulator ProcIgniteOnKill
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.GlobalEventManager), "ProcIgniteOnKill", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.GlobalEventManager), "ProcIgniteOnKill", value);
        }

        public static event ILContext.Manipulator ProcessHitEnemy
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.GlobalEventManager), "ProcessHitEnemy", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.GlobalEventManager), "ProcessHitEnemy", value);
        }
    }
}
