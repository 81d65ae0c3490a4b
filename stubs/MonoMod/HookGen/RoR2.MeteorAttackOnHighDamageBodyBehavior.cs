// Stand-in for MonoMod's generated hooks of RoR2.MeteorAttackOnHighDamageBodyBehavior: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class MeteorAttackOnHighDamageBodyBehavior
    {
        public delegate float orig_CalculateDamage(global::RoR2.MeteorAttackOnHighDamageBodyBehavior self, int overspillCoefficient, int itemCount);
        public delegate float hook_CalculateDamage(orig_CalculateDamage orig, global::RoR2.MeteorAttackOnHighDamageBodyBehavior self, int overspillCoefficient, int itemCount);
        public static event hook_CalculateDamage CalculateDamage
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.MeteorAttackOnHighDamageBodyBehavior), "CalculateDamage", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.MeteorAttackOnHighDamageBodyBehavior), "CalculateDamage", value);
        }
    }
}
