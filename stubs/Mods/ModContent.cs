// Stand-in for the companions' content loading: their defs put in the game's catalogs, as their content packs would put them.
using RoR2;
using UnityEngine;

namespace Mods
{
    internal static class ModContent
    {
        /// <summary>An item def named as given, with its three text tokens, indexed in the item catalog after the game's own items.</summary>
        internal static ItemDef Item(string name, string nameToken, string pickupToken, string descriptionToken)
        {
            _ = ItemCatalog.itemCount;
            return StaticContent.NewItem(name, nameToken, pickupToken, descriptionToken);
        }

        /// <summary>A buff def named as given, indexed in the buff catalog after the game's own buffs.</summary>
        internal static BuffDef Buff(string name, bool canStack, bool isDebuff = false, bool isCooldown = false)
        {
            _ = BuffCatalog.buffCount;
            BuffDef buffDef = ScriptableObject.CreateInstance<BuffDef>();
            buffDef.name = name;
            buffDef.canStack = canStack;
            buffDef.isDebuff = isDebuff;
            buffDef.isCooldown = isCooldown;
            BuffCatalog.Register(buffDef);
            return buffDef;
        }
    }
}
