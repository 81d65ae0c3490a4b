// Stand-in for MonoMod's generated hooks of RoR2.JetpackController: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class JetpackController
    {
        public delegate void orig_Start(global::RoR2.JetpackController self);
        public delegate void hook_Start(orig_Start orig, global::RoR2.JetpackController self);
        public static event hook_Start Start
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.JetpackController), "Start", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.JetpackController), "Start", value);
        }

        public delegate void orig_MyFixedUpdate(global::RoR2.JetpackController self, float deltaTime);
        public delegate void hook_MyFixedUpdate(orig_MyFixedUpdate orig, global::RoR2.JetpackController self, float deltaTime);
        public static event hook_MyFixedUpdate MyFixedUpdate
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.JetpackController), "MyFixedUpdate", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.JetpackController), "MyFixedUpdate", value);
        }
    }
}
