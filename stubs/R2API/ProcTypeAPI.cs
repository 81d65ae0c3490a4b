// Stand-in for the R2API modding library: modded proc types, reserved at run time and carried in a ProcChainMask.
using System;
using R2API.Utils;
using RoR2;

namespace R2API
{
    /// <summary>A proc type reserved through ProcTypeAPI.ReserveProcType; its values are handed out from 0 up.</summary>
    public enum ModdedProcType
    {
    }

    public static class ProcTypeAPI
    {
        private static int reservedCount;

        public static ModdedProcType ReserveProcType() => (ModdedProcType)reservedCount++;

        public static bool HasModdedProc(this ProcChainMask procChainMask, ModdedProcType procType)
        {
            return ModdedBits.Has(procChainMask.moddedProcs, Reserved(procType));
        }

        public static void AddModdedProc(this ref ProcChainMask procChainMask, ModdedProcType procType)
        {
            procChainMask.moddedProcs = ModdedBits.With(procChainMask.moddedProcs, Reserved(procType));
        }

        private static int Reserved(ModdedProcType procType)
        {
            if ((int)procType < 0 || (int)procType >= reservedCount)
            {
                throw new ArgumentOutOfRangeException(nameof(procType), procType, "This proc type was not reserved with ProcTypeAPI.ReserveProcType.");
            }
            return (int)procType;
        }
    }
}
