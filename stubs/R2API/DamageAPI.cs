// Stand-in for the R2API modding library: modded damage types, reserved at run time and carried in a hit's DamageTypeCombo.
using System;
using R2API.Utils;
using RoR2;

namespace R2API
{
    public static class DamageAPI
    {
        /// <summary>A damage type reserved through ReserveDamageType; its values are handed out from 0 up.</summary>
        public enum ModdedDamageType
        {
        }

        private static int reservedCount;

        public static ModdedDamageType ReserveDamageType() => (ModdedDamageType)reservedCount++;

        public static void AddModdedDamageType(DamageInfo damageInfo, ModdedDamageType moddedDamageType)
        {
            damageInfo.damageType.moddedDamageTypes = ModdedBits.With(damageInfo.damageType.moddedDamageTypes, Reserved(moddedDamageType));
        }

        public static bool HasModdedDamageType(DamageInfo damageInfo, ModdedDamageType moddedDamageType)
        {
            return ModdedBits.Has(damageInfo.damageType.moddedDamageTypes, Reserved(moddedDamageType));
        }

        private static int Reserved(ModdedDamageType moddedDamageType)
        {
            if ((int)moddedDamageType < 0 || (int)moddedDamageType >= reservedCount)
            {
                throw new ArgumentOutOfRangeException(nameof(moddedDamageType), moddedDamageType, "This damage type was not reserved with DamageAPI.ReserveDamageType.");
            }
            return (int)moddedDamageType;
        }
    }
}
