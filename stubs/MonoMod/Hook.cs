// Stand-in for MonoMod's runtime detours: Hook and ILHook join the per-method chains of HookEndpointManager.
using System;
using System.Reflection;
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace MonoMod.RuntimeDetour
{
    public class Hook : IDisposable
    {
        private readonly MethodBase target;
        private readonly Delegate hook;

        public Hook(MethodBase from, Delegate to)
        {
            target = from;
            hook = to;
            HookEndpointManager.Add(from, to);
        }

        public void Dispose() => HookEndpointManager.Remove(target, hook);
    }

    public class ILHook : IDisposable
    {
        private readonly MethodBase target;
        private readonly ILContext.Manipulator manipulator;

        public ILHook(MethodBase from, ILContext.Manipulator manipulator)
        {
            target = from;
            this.manipulator = manipulator;
            // Only records the manipulator; MonoMod's ILHook rewrites the target's IL, which never
            // happens here.
            HookEndpointManager.Modify(from, manipulator);
        }

        public void Dispose() => HookEndpointManager.Unmodify(target, manipulator);
    }
}
