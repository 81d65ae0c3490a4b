// Stand-in for the RigsArsenal companion: the base of its items, with the item a void item corrupts (pureItemDef).
using RoR2;

namespace RigsArsenal.Items
{
    public abstract class Item
    {
        public ItemDef itemDef;
        public ItemDef pureItemDef;
    }
}
