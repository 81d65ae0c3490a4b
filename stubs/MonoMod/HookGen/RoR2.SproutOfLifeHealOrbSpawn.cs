// Stand-in for MonoMod's generated hooks of RoR2.SproutOfLifeHealOrbSpawn: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class SproutOfLifeHealOrbSpawn
    {
        public delegate void orig_Start(global::RoR2.SproutOfLifeHealOrbSpawn self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.SproutOfLifeHealOrbSpawn self);
        public static event hook_Start Start
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.SproutOfLifeHealOrbSpawn), "Start", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.SproutOfLifeHealOrbSpawn), "Start", value);
        }
    }
}

namespace IL.RoR2
{
    public static class SproutOfLifeHealOrbSpawn
    {
        public static event ILContext.Manipulator SproutSpawnHealOrb
        {
            // Modify gets a type and a name string here, while MonoMod's generated code hands it
            // the MethodBase.
            add => HookEndpointManager.Modify(typeof(global::RoR2.SproutOfLifeHealOrbSpawn), "SproutSpawnHealOrb", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.SproutOfLifeHealOrbSpawn), "SproutSpawnHealOrb", value);
        }
    }
}
