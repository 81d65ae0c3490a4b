// Stand-in for MonoMod's generated hooks of RoR2.Items.ContagiousItemManager: the On delegate types the plug-in names.

namespace On.RoR2.Items
{
    public static class ContagiousItemManager
    {
        public delegate void orig_Init();
    }
}
