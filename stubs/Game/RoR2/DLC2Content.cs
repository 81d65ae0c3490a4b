// Stand-in for the game: the content of the second expansion that the plug-in names, each made once (see StaticContent).
namespace RoR2
{
    /// <summary>
    /// In the game, these fields are plain static fields that its content load fills in. Here each
    /// is readonly and is set by StaticContent.Get when its class is first used.
    /// </summary>
    public static class DLC2Content
    {
        public static class Items
        {
            public static readonly ItemDef AttackSpeedPerNearbyAllyOrEnemy = StaticContent.Get<ItemDef>(typeof(Items), nameof(AttackSpeedPerNearbyAllyOrEnemy));
            public static readonly ItemDef BarrageOnBoss = StaticContent.Get<ItemDef>(typeof(Items), nameof(BarrageOnBoss));
            public static readonly ItemDef DelayedDamage = StaticContent.Get<ItemDef>(typeof(Items), nameof(DelayedDamage));
            public static readonly ItemDef ExtraShrineItem = StaticContent.Get<ItemDef>(typeof(Items), nameof(ExtraShrineItem));
            public static readonly ItemDef ItemDropChanceOnKill = StaticContent.Get<ItemDef>(typeof(Items), nameof(ItemDropChanceOnKill));
            public static readonly ItemDef KnockBackHitEnemies = StaticContent.Get<ItemDef>(typeof(Items), nameof(KnockBackHitEnemies));
            public static readonly ItemDef OnLevelUpFreeUnlock = StaticContent.Get<ItemDef>(typeof(Items), nameof(OnLevelUpFreeUnlock));
            public static readonly ItemDef SpeedBoostPickup = StaticContent.Get<ItemDef>(typeof(Items), nameof(SpeedBoostPickup));
            public static readonly ItemDef TeleportOnLowHealth = StaticContent.Get<ItemDef>(typeof(Items), nameof(TeleportOnLowHealth));
            public static readonly ItemDef TeleportOnLowHealthConsumed = StaticContent.Get<ItemDef>(typeof(Items), nameof(TeleportOnLowHealthConsumed));
            public static readonly ItemDef TriggerEnemyDebuffs = StaticContent.Get<ItemDef>(typeof(Items), nameof(TriggerEnemyDebuffs));
        }

        public static class Equipment
        {
            public static readonly EquipmentDef HealAndRevive = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(HealAndRevive));
            public static readonly EquipmentDef HealAndReviveConsumed = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(HealAndReviveConsumed));
        }

        public static class Buffs
        {
            public static readonly BuffDef AttackSpeedPerNearbyAllyOrEnemyBuff = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(AttackSpeedPerNearbyAllyOrEnemyBuff));
            public static readonly BuffDef DelayedDamageBuff = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(DelayedDamageBuff));
            public static readonly BuffDef DelayedDamageDebuff = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(DelayedDamageDebuff));
            public static readonly BuffDef ElusiveAntlersBuff = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ElusiveAntlersBuff));
            public static readonly BuffDef ExtraBossMissile = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ExtraBossMissile));
            public static readonly BuffDef Frost = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(Frost));
        }

        public static class Elites
        {
            public static readonly EliteDef Aurelionite = StaticContent.Get<EliteDef>(typeof(Elites), nameof(Aurelionite));
        }
    }
}
