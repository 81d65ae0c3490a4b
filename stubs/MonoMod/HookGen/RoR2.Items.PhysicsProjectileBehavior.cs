// Stand-in for MonoMod's generated hooks of RoR2.Items.PhysicsProjectileBehavior: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2.Items
{
    public static class PhysicsProjectileBehavior
    {
        public delegate bool orig_isMovementItem(global::RoR2.Items.PhysicsProjectileBehavior self, global::RoR2.ItemIndex index);
        public delegate bool hook_isMovementItem(orig_isMovementItem orig, global::RoR2.Items.PhysicsProjectileBehavior self, global::RoR2.ItemIndex index);
        public static event hook_isMovementItem isMovementItem
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Items.PhysicsProjectileBehavior), "isMovementItem", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Items.PhysicsProjectileBehavior), "isMovementItem", value);
        }
    }
}
