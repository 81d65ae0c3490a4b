// Stand-in for the game: the item definition, with its index, tier and tag types.
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using RoR2.ExpansionManagement;
using UnityEngine;

namespace RoR2
{
    public enum ItemIndex
    {
        None = -1
    }

    public enum ItemTier
    {
        Tier1,
        Tier2,
        Tier3,
        Lunar,
        Boss,
        NoTier,
        VoidTier1,
        VoidTier2,
        VoidTier3,
        VoidBoss
    }

    public enum ItemTag
    {
        Damage = 1,
        Healing,
        SprintRelated,
        OnKillEffect,
        EquipmentRelated,
        AIBlacklist,
        BrotherBlacklist,
        CannotDuplicate,
        WorldUnique
    }

    public class ItemDef : ScriptableObject
    {
        // Two items tied by a relationship (e.g. a void item and the item it corrupts).
        public struct Pair
        {
            public ItemDef itemDef1;
            public ItemDef itemDef2;
        }

        public ItemIndex itemIndex = ItemIndex.None;
        public ItemTier tier = ItemTier.NoTier;
        public ItemTag[] tags = Array.Empty<ItemTag>();
        public bool hidden;
        public string nameToken;
        public string pickupToken;
        public string descriptionToken;
        public ExpansionDef requiredExpansion;

        public bool ContainsTag(ItemTag tag) => Array.IndexOf(tags, tag) >= 0;

        // Grants the item of the picked-up pickup to the body that picked it up.
        public static void AttemptGrant(ref PickupDef.GrantContext context) =>
            HookEndpointManager.Run<On.RoR2.ItemDef.orig_AttemptGrant>(MethodBase.GetCurrentMethod(), AttemptGrantBody)(ref context);

        private static void AttemptGrantBody(ref PickupDef.GrantContext context)
        {
            if (!context.controller || !context.body || !context.body.inventory)
            {
                return;
            }
            PickupDef pickupDef = PickupCatalog.GetPickupDef(context.controller.pickup.pickupIndex);
            ItemDef itemDef = pickupDef != null ? ItemCatalog.GetItemDef(pickupDef.itemIndex) : null;
            if (itemDef)
            {
                context.body.inventory.GiveItemPermanent(itemDef, 1);
            }
        }
    }
}
