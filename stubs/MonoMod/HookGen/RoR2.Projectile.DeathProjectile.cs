// Stand-in for MonoMod's generated hooks of RoR2.Projectile.DeathProjectile: its On and IL events.
using MonoMod.Cil;
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2.Projectile
{
    public static class DeathProjectile
    {
        public delegate void orig_Awake(global::RoR2.Projectile.DeathProjectile self);
        public delegate void hook_Awake(orig_Awake orig, global::RoR2.Projectile.DeathProjectile self);
        public static event hook_Awake Awake
        {
            // The target is named by its type and a method-name string here, where MonoMod's
            // generated hooks pass the method itself as a MethodBase.
            add => HookEndpointManager.Add(typeof(global::RoR2.Projectile.DeathProjectile), "Awake", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Projectile.DeathProjectile), "Awake", value);
        }

        public delegate void orig_SpawnTickEffect(global::RoR2.Projectile.DeathProjectile self);
        public delegate void hook_SpawnTickEffect(orig_SpawnTickEffect orig, global::RoR2.Projectile.DeathProjectile self);
        public static event hook_SpawnTickEffect SpawnTickEffect
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.Projectile.DeathProjectile), "SpawnTickEffect", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.Projectile.DeathProjectile), "SpawnTickEffect", value);
        }
    }
}

namespace IL.RoR2.Projectile
{
    public static class DeathProjectile
    {
        public static event ILContext.Manipulator FixedUpdate
        {
            add => HookEndpointManager.Modify(typeof(global::RoR2.Projectile.DeathProjectile), "FixedUpdate", value);
            remove => HookEndpointManager.Unmodify(typeof(global::RoR2.Projectile.DeathProjectile), "FixedUpdate", value);
        }
    }
}
