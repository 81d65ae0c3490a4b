/*
 * Reserves three mod proc types when the class is first used; each static field holds one for
 * marking and checking proc chains.
 */
using R2API;

namespace GalvoVel.Modules
{
    public static class ProcTypes
    {
        public static ModdedProcType infernalMarkProc = ProcTypeAPI.ReserveProcType();
        public static ModdedProcType scopeCritProc = ProcTypeAPI.ReserveProcType();
        public static ModdedProcType stickyBombProc = ProcTypeAPI.ReserveProcType();
    }
}
