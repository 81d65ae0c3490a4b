// Stand-in for the game: the content of the first expansion that the plug-in names, each made once (see StaticContent).
namespace RoR2
{
    /// <summary>
    /// In the game, these def fields are plain static fields that its content load fills in, so
    /// they stay null until then. Here each field is readonly and is set by StaticContent.Get when
    /// its class is first used, before any content load runs.
    /// </summary>
    public static class DLC1Content
    {
        public static class Items
        {
            public static readonly ItemDef BearVoid = StaticContent.Get<ItemDef>(typeof(Items), nameof(BearVoid));
            public static readonly ItemDef ChainLightningVoid = StaticContent.Get<ItemDef>(typeof(Items), nameof(ChainLightningVoid));
            public static readonly ItemDef CritDamage = StaticContent.Get<ItemDef>(typeof(Items), nameof(CritDamage));
            public static readonly ItemDef CritGlassesVoid = StaticContent.Get<ItemDef>(typeof(Items), nameof(CritGlassesVoid));
            public static readonly ItemDef ElementalRingVoid = StaticContent.Get<ItemDef>(typeof(Items), nameof(ElementalRingVoid));
            public static readonly ItemDef FragileDamageBonus = StaticContent.Get<ItemDef>(typeof(Items), nameof(FragileDamageBonus));
            public static readonly ItemDef FragileDamageBonusConsumed = StaticContent.Get<ItemDef>(typeof(Items), nameof(FragileDamageBonusConsumed));
            public static readonly ItemDef FreeChest = StaticContent.Get<ItemDef>(typeof(Items), nameof(FreeChest));
            public static readonly ItemDef GoldOnHurt = StaticContent.Get<ItemDef>(typeof(Items), nameof(GoldOnHurt));
            public static readonly ItemDef HealingPotion = StaticContent.Get<ItemDef>(typeof(Items), nameof(HealingPotion));
            public static readonly ItemDef HealingPotionConsumed = StaticContent.Get<ItemDef>(typeof(Items), nameof(HealingPotionConsumed));
            public static readonly ItemDef ImmuneToDebuff = StaticContent.Get<ItemDef>(typeof(Items), nameof(ImmuneToDebuff));
            public static readonly ItemDef MinorConstructOnKill = StaticContent.Get<ItemDef>(typeof(Items), nameof(MinorConstructOnKill));
            public static readonly ItemDef MissileVoid = StaticContent.Get<ItemDef>(typeof(Items), nameof(MissileVoid));
            public static readonly ItemDef MoreMissile = StaticContent.Get<ItemDef>(typeof(Items), nameof(MoreMissile));
            public static readonly ItemDef MoveSpeedOnKill = StaticContent.Get<ItemDef>(typeof(Items), nameof(MoveSpeedOnKill));
            public static readonly ItemDef ScrapGreenSuppressed = StaticContent.Get<ItemDef>(typeof(Items), nameof(ScrapGreenSuppressed));
            public static readonly ItemDef ScrapRedSuppressed = StaticContent.Get<ItemDef>(typeof(Items), nameof(ScrapRedSuppressed));
            public static readonly ItemDef ScrapWhiteSuppressed = StaticContent.Get<ItemDef>(typeof(Items), nameof(ScrapWhiteSuppressed));
            public static readonly ItemDef StrengthenBurn = StaticContent.Get<ItemDef>(typeof(Items), nameof(StrengthenBurn));
        }

        public static class Equipment
        {
            public static readonly EquipmentDef Molotov = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(Molotov));
            public static readonly EquipmentDef MultiShopCard = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(MultiShopCard));
        }

        public static class Buffs
        {
            public static readonly BuffDef BearVoidCooldown = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(BearVoidCooldown));
            public static readonly BuffDef ElementalRingVoidCooldown = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ElementalRingVoidCooldown));
            public static readonly BuffDef ElementalRingVoidReady = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ElementalRingVoidReady));
            public static readonly BuffDef EliteVoid = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(EliteVoid));
            public static readonly BuffDef ImmuneToDebuffCooldown = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ImmuneToDebuffCooldown));
            public static readonly BuffDef ImmuneToDebuffReady = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ImmuneToDebuffReady));
            public static readonly BuffDef KillMoveSpeed = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(KillMoveSpeed));
        }

        public static class ItemRelationshipTypes
        {
            public static readonly ItemRelationshipType ContagiousItem = StaticContent.Get<ItemRelationshipType>(typeof(ItemRelationshipTypes), nameof(ContagiousItem));
        }
    }
}
