/*
 * Reserves two custom damage types through R2API as static fields, allocated once at class
 * initialization.
 */
using R2API;

namespace GalvoVel.Changes
{
    public static class DamageTypes
    {
        public static DamageAPI.ModdedDamageType breachingFinProc = DamageAPI.ReserveDamageType();
        public static DamageAPI.ModdedDamageType infernalMarkDamage = DamageAPI.ReserveDamageType();
    }
}
