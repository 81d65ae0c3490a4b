// Stand-in for MonoMod's generated hooks of RoR2.ItemDef: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class ItemDef
    {
        public delegate void orig_AttemptGrant(ref global::RoR2.PickupDef.GrantContext context);
        public delegate void hook_AttemptGrant(orig_AttemptGrant orig, ref global::RoR2.PickupDef.GrantContext context);
        public static event hook_AttemptGrant AttemptGrant
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.ItemDef), "AttemptGrant", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.ItemDef), "AttemptGrant", value);
        }
    }
}

namespace IL.RoR2
{
    public static class ItemDef
    {
        public static event ILContext.Manipulator AttemptGrant
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.ItemDef), "AttemptGrant", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.ItemDef), "AttemptGrant", value);
        }
    }
}
