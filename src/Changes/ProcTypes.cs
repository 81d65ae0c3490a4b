/*
 * Reserves two custom proc types through R2API, created once at class initialization.
 */
using R2API;

namespace GalvoVel.Changes
{
    public static class ProcTypes
    {
        public static ModdedProcType infernalMarkProc = ProcTypeAPI.ReserveProcType();
        public static ModdedProcType scopeCritProc = ProcTypeAPI.ReserveProcType();
    }
}
