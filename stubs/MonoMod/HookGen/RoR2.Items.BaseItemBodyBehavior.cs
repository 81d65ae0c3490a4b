// Stand-in for MonoMod's generated hooks of RoR2.Items.BaseItemBodyBehavior: the On class the plug-in imports (no method of it hooked).

namespace On.RoR2.Items
{
    public static class BaseItemBodyBehavior
    {
    }
}
