// Stand-in for the game: the pickup catalog, one pickup per item and per equipment, in the order they were registered.
using System.Collections.Generic;

namespace RoR2
{
    public static class PickupCatalog
    {
        private static readonly List<PickupDef> pickupDefs = new List<PickupDef>();
        private static readonly Dictionary<ItemIndex, PickupIndex> pickupByItem = new Dictionary<ItemIndex, PickupIndex>();
        private static readonly Dictionary<EquipmentIndex, PickupIndex> pickupByEquipment = new Dictionary<EquipmentIndex, PickupIndex>();

        public static PickupDef GetPickupDef(PickupIndex pickupIndex)
        {
            StaticContent.EnsureLoaded();
            int index = pickupIndex.value;
            return index >= 0 && index < pickupDefs.Count ? pickupDefs[index] : null;
        }

        public static PickupIndex FindPickupIndex(ItemIndex itemIndex)
        {
            StaticContent.EnsureLoaded();
            return pickupByItem.TryGetValue(itemIndex, out PickupIndex pickupIndex) ? pickupIndex : PickupIndex.none;
        }

        public static PickupIndex FindPickupIndex(EquipmentIndex equipmentIndex)
        {
            StaticContent.EnsureLoaded();
            return pickupByEquipment.TryGetValue(equipmentIndex, out PickupIndex pickupIndex) ? pickupIndex : PickupIndex.none;
        }

        internal static void Register(ItemDef itemDef)
        {
            PickupDef pickupDef = Add();
            pickupDef.itemIndex = itemDef.itemIndex;
            pickupByItem[itemDef.itemIndex] = pickupDef.pickupIndex;
        }

        internal static void Register(EquipmentDef equipmentDef)
        {
            PickupDef pickupDef = Add();
            pickupDef.equipmentIndex = equipmentDef.equipmentIndex;
            pickupByEquipment[equipmentDef.equipmentIndex] = pickupDef.pickupIndex;
        }

        private static PickupDef Add()
        {
            var pickupDef = new PickupDef { pickupIndex = new PickupIndex(pickupDefs.Count) };
            pickupDefs.Add(pickupDef);
            return pickupDef;
        }
    }
}
