// Stand-in for the game: the definition of a pickup, standing for one item or one equipment.
namespace RoR2
{
    public class PickupDef
    {
        // What a grant works on: the body picking up and the controller of the pickup it touched.
        public struct GrantContext
        {
            public CharacterBody body;
            public GenericPickupController controller;
        }

        public PickupIndex pickupIndex = PickupIndex.none;
        public ItemIndex itemIndex = ItemIndex.None;
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;

        // The tier of the item it stands for, as its def has it now.
        public ItemTier itemTier
        {
            get
            {
                ItemDef itemDef = ItemCatalog.GetItemDef(itemIndex);
                return itemDef ? itemDef.tier : ItemTier.NoTier;
            }
        }
    }
}
