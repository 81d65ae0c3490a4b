// Stand-in for MonoMod's generated hooks of RoR2.Items.JumpDamageStrikeBodyBehavior: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2.Items
{
    public static class JumpDamageStrikeBodyBehavior
    {
        public delegate void orig_UpdateCharge(global::RoR2.Items.JumpDamageStrikeBodyBehavior self, int buffCount);
        public delegate void hook_UpdateCharge(orig_UpdateCharge orig, global::RoR2.Items.JumpDamageStrikeBodyBehavior self, int buffCount);
        public static event hook_UpdateCharge UpdateCharge
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.JumpDamageStrikeBodyBehavior), "UpdateCharge", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.JumpDamageStrikeBodyBehavior), "UpdateCharge", value);
        }

        public delegate float orig_GetRadius(global::RoR2.Items.JumpDamageStrikeBodyBehavior self, int charge, int stacks);
        public delegate float hook_GetRadius(orig_GetRadius orig, global::RoR2.Items.JumpDamageStrikeBodyBehavior self, int charge, int stacks);
        public static event hook_GetRadius GetRadius
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.JumpDamageStrikeBodyBehavior), "GetRadius", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.JumpDamageStrikeBodyBehavior), "GetRadius", value);
        }
    }
}

namespace IL.RoR2.Items
{
    public static class JumpDamageStrikeBodyBehavior
    {
        public static event ILContext.Manipulator UpdateCharge
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.Items.JumpDamageStrikeBodyBehavior), "UpdateCharge", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.Items.JumpDamageStrikeBodyBehavior), "UpdateCharge", value);
        }

        public static event ILContext.Manipulator DischargeEffects
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.Items.JumpDamageStrikeBodyBehavior), "DischargeEffects", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.Items.JumpDamageStrikeBodyBehavior), "DischargeEffects", value);
        }
    }
}
