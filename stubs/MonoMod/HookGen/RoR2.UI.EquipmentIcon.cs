// Stand-in for MonoMod's generated hooks of RoR2.UI.EquipmentIcon: the orig delegate a (not joined) handler names.
namespace On.RoR2.UI
{
    public static class EquipmentIcon
    {
        public delegate global::RoR2.UI.EquipmentIcon.DisplayData orig_GenerateDisplayData(global::RoR2.UI.EquipmentIcon self);
    }
}

// Nothing of EquipmentIcon is IL-hooked; the settings file imports this namespace.
namespace IL.RoR2.UI
{
    public static class EquipmentIcon
    {
    }
}
