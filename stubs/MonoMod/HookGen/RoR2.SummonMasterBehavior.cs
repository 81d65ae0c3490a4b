// Stand-in for MonoMod's generated hooks of RoR2.SummonMasterBehavior: the On class the plug-in imports (no method of it hooked).

namespace On.RoR2
{
    public static class SummonMasterBehavior
    {
    }
}
