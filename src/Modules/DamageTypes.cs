/*
 * Reserves two custom damage types when the class is first used, so damage can be tagged with them
 * and recognised later.
 */
using R2API;

namespace GalvoVel.Modules
{
    public static class DamageTypes
    {
        public static DamageAPI.ModdedDamageType breachingFinProc = DamageAPI.ReserveDamageType();
        public static DamageAPI.ModdedDamageType infernalMarkDamage = DamageAPI.ReserveDamageType();
    }
}
