// Stand-in for the game: the equipment catalog, which indexes every equipment def.
using System.Collections.Generic;

namespace RoR2
{
    public static class EquipmentCatalog
    {
        private static readonly List<EquipmentDef> equipmentDefs = new List<EquipmentDef>();
        private static readonly Dictionary<string, EquipmentIndex> indexByName = new Dictionary<string, EquipmentIndex>();

        public static EquipmentDef GetEquipmentDef(EquipmentIndex equipmentIndex)
        {
            StaticContent.EnsureLoaded();
            int index = (int)equipmentIndex;
            return index >= 0 && index < equipmentDefs.Count ? equipmentDefs[index] : null;
        }

        public static EquipmentIndex FindEquipmentIndex(string name)
        {
            StaticContent.EnsureLoaded();
            return name != null && indexByName.TryGetValue(name, out EquipmentIndex equipmentIndex) ? equipmentIndex : EquipmentIndex.None;
        }

        // Gives the def the next index (a def already registered keeps its own) and a pickup.
        internal static void Register(EquipmentDef equipmentDef)
        {
            if (equipmentDefs.Contains(equipmentDef))
            {
                return;
            }
            equipmentDef.equipmentIndex = (EquipmentIndex)equipmentDefs.Count;
            equipmentDefs.Add(equipmentDef);
            indexByName[equipmentDef.name] = equipmentDef.equipmentIndex;
            PickupCatalog.Register(equipmentDef);
        }
    }
}
