// Stand-in for the vanillaVoid companion: the base of its items, one instance of each, with its item def.
using Mods;
using RoR2;

namespace vanillaVoid.Items
{
    public abstract class ItemBase<T> where T : ItemBase<T>, new()
    {
        public static readonly T instance = new T();

        public readonly ItemDef ItemDef;

        // The item's def is named after its token (e.g. VV_ITEM_EXEBLADE_ITEM), its text tokens follow from it.
        protected ItemBase(string token)
        {
            ItemDef = ModContent.Item(token, token + "_NAME", token + "_PICKUP", token + "_DESCRIPTION");
        }
    }
}
