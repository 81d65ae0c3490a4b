// Stand-in for MonoMod's generated hooks of RoR2.SceneDirector: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class SceneDirector
    {
        public delegate void orig_PopulateScene(global::RoR2.SceneDirector self);
        public delegate void hook_PopulateScene(orig_PopulateScene orig, global::RoR2.SceneDirector self);
        public static event hook_PopulateScene PopulateScene
        {
            // The target is named by a string here, not by the MethodBase that MonoMod's generated
            // code passes.
            add => HookEndpointManager.Add(typeof(global::RoR2.SceneDirector), "PopulateScene", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.SceneDirector), "PopulateScene", value);
        }
    }
}

namespace IL.RoR2
{
    public static class SceneDirector
    {
        public static event ILContext.Manipulator PopulateScene
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.SceneDirector), "PopulateScene", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.SceneDirector), "PopulateScene", value);
        }
    }
}
