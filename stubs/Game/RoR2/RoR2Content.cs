// Stand-in for the game: the content of the base game that the plug-in names, each made once (see StaticContent).
namespace RoR2
{
    public static class RoR2Content
    {
        /// <summary>
        /// Each field here is readonly and filled once from StaticContent when the class is first
        /// used, whereas in the game these are plain static fields filled in when its content
        /// loads.
        /// </summary>
        public static class Items
        {
            public static readonly ItemDef AlienHead = StaticContent.Get<ItemDef>(typeof(Items), nameof(AlienHead));
            public static readonly ItemDef ArmorReductionOnHit = StaticContent.Get<ItemDef>(typeof(Items), nameof(ArmorReductionOnHit));
            public static readonly ItemDef AutoCastEquipment = StaticContent.Get<ItemDef>(typeof(Items), nameof(AutoCastEquipment));
            public static readonly ItemDef Bandolier = StaticContent.Get<ItemDef>(typeof(Items), nameof(Bandolier));
            public static readonly ItemDef BarrierOnKill = StaticContent.Get<ItemDef>(typeof(Items), nameof(BarrierOnKill));
            public static readonly ItemDef BarrierOnOverHeal = StaticContent.Get<ItemDef>(typeof(Items), nameof(BarrierOnOverHeal));
            public static readonly ItemDef Behemoth = StaticContent.Get<ItemDef>(typeof(Items), nameof(Behemoth));
            public static readonly ItemDef BeetleGland = StaticContent.Get<ItemDef>(typeof(Items), nameof(BeetleGland));
            public static readonly ItemDef BleedOnHitAndExplode = StaticContent.Get<ItemDef>(typeof(Items), nameof(BleedOnHitAndExplode));
            public static readonly ItemDef BonusGoldPackOnKill = StaticContent.Get<ItemDef>(typeof(Items), nameof(BonusGoldPackOnKill));
            public static readonly ItemDef BoostAttackSpeed = StaticContent.Get<ItemDef>(typeof(Items), nameof(BoostAttackSpeed));
            public static readonly ItemDef BoostDamage = StaticContent.Get<ItemDef>(typeof(Items), nameof(BoostDamage));
            public static readonly ItemDef BoostHp = StaticContent.Get<ItemDef>(typeof(Items), nameof(BoostHp));
            public static readonly ItemDef BossDamageBonus = StaticContent.Get<ItemDef>(typeof(Items), nameof(BossDamageBonus));
            public static readonly ItemDef BounceNearby = StaticContent.Get<ItemDef>(typeof(Items), nameof(BounceNearby));
            public static readonly ItemDef Crowbar = StaticContent.Get<ItemDef>(typeof(Items), nameof(Crowbar));
            public static readonly ItemDef DeathMark = StaticContent.Get<ItemDef>(typeof(Items), nameof(DeathMark));
            public static readonly ItemDef Feather = StaticContent.Get<ItemDef>(typeof(Items), nameof(Feather));
            public static readonly ItemDef FlatHealth = StaticContent.Get<ItemDef>(typeof(Items), nameof(FlatHealth));
            public static readonly ItemDef Ghost = StaticContent.Get<ItemDef>(typeof(Items), nameof(Ghost));
            public static readonly ItemDef GhostOnKill = StaticContent.Get<ItemDef>(typeof(Items), nameof(GhostOnKill));
            public static readonly ItemDef HeadHunter = StaticContent.Get<ItemDef>(typeof(Items), nameof(HeadHunter));
            public static readonly ItemDef HealOnCrit = StaticContent.Get<ItemDef>(typeof(Items), nameof(HealOnCrit));
            public static readonly ItemDef HealWhileSafe = StaticContent.Get<ItemDef>(typeof(Items), nameof(HealWhileSafe));
            public static readonly ItemDef HealthDecay = StaticContent.Get<ItemDef>(typeof(Items), nameof(HealthDecay));
            public static readonly ItemDef Icicle = StaticContent.Get<ItemDef>(typeof(Items), nameof(Icicle));
            public static readonly ItemDef IgniteOnKill = StaticContent.Get<ItemDef>(typeof(Items), nameof(IgniteOnKill));
            public static readonly ItemDef Knurl = StaticContent.Get<ItemDef>(typeof(Items), nameof(Knurl));
            public static readonly ItemDef LaserTurbine = StaticContent.Get<ItemDef>(typeof(Items), nameof(LaserTurbine));
            public static readonly ItemDef NovaOnHeal = StaticContent.Get<ItemDef>(typeof(Items), nameof(NovaOnHeal));
            public static readonly ItemDef NovaOnLowHealth = StaticContent.Get<ItemDef>(typeof(Items), nameof(NovaOnLowHealth));
            public static readonly ItemDef ParentEgg = StaticContent.Get<ItemDef>(typeof(Items), nameof(ParentEgg));
            public static readonly ItemDef PersonalShield = StaticContent.Get<ItemDef>(typeof(Items), nameof(PersonalShield));
            public static readonly ItemDef Phasing = StaticContent.Get<ItemDef>(typeof(Items), nameof(Phasing));
            public static readonly ItemDef ScrapGreen = StaticContent.Get<ItemDef>(typeof(Items), nameof(ScrapGreen));
            public static readonly ItemDef ScrapRed = StaticContent.Get<ItemDef>(typeof(Items), nameof(ScrapRed));
            public static readonly ItemDef ScrapWhite = StaticContent.Get<ItemDef>(typeof(Items), nameof(ScrapWhite));
            public static readonly ItemDef ScrapYellow = StaticContent.Get<ItemDef>(typeof(Items), nameof(ScrapYellow));
            public static readonly ItemDef SlowOnHit = StaticContent.Get<ItemDef>(typeof(Items), nameof(SlowOnHit));
            public static readonly ItemDef ShockNearby = StaticContent.Get<ItemDef>(typeof(Items), nameof(ShockNearby));
            public static readonly ItemDef SprintArmor = StaticContent.Get<ItemDef>(typeof(Items), nameof(SprintArmor));
            public static readonly ItemDef SprintWisp = StaticContent.Get<ItemDef>(typeof(Items), nameof(SprintWisp));
            public static readonly ItemDef TPHealingNova = StaticContent.Get<ItemDef>(typeof(Items), nameof(TPHealingNova));
            public static readonly ItemDef TeleportWhenOob = StaticContent.Get<ItemDef>(typeof(Items), nameof(TeleportWhenOob));
            public static readonly ItemDef UseAmbientLevel = StaticContent.Get<ItemDef>(typeof(Items), nameof(UseAmbientLevel));
            public static readonly ItemDef WardOnLevel = StaticContent.Get<ItemDef>(typeof(Items), nameof(WardOnLevel));
        }

        public static class Equipment
        {
            public static readonly EquipmentDef BFG = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(BFG));
            public static readonly EquipmentDef Blackhole = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(Blackhole));
            public static readonly EquipmentDef Cleanse = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(Cleanse));
            public static readonly EquipmentDef CommandMissile = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(CommandMissile));
            public static readonly EquipmentDef CritOnUse = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(CritOnUse));
            public static readonly EquipmentDef DeathProjectile = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(DeathProjectile));
            public static readonly EquipmentDef DroneBackup = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(DroneBackup));
            public static readonly EquipmentDef FireBallDash = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(FireBallDash));
            public static readonly EquipmentDef GainArmor = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(GainArmor));
            public static readonly EquipmentDef Gateway = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(Gateway));
            public static readonly EquipmentDef Jetpack = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(Jetpack));
            public static readonly EquipmentDef Lightning = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(Lightning));
            public static readonly EquipmentDef PassiveHealing = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(PassiveHealing));
            public static readonly EquipmentDef QuestVolatileBattery = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(QuestVolatileBattery));
            public static readonly EquipmentDef Recycle = StaticContent.Get<EquipmentDef>(typeof(Equipment), nameof(Recycle));
        }

        public static class Buffs
        {
            public static readonly BuffDef ClayGoo = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ClayGoo));
            public static readonly BuffDef Cloak = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(Cloak));
            public static readonly BuffDef CloakSpeed = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(CloakSpeed));
            public static readonly BuffDef DeathMark = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(DeathMark));
            public static readonly BuffDef ElephantArmorBoost = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ElephantArmorBoost));
            public static readonly BuffDef HiddenInvincibility = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(HiddenInvincibility));
            public static readonly BuffDef Immune = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(Immune));
            public static readonly BuffDef LaserTurbineKillCharge = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(LaserTurbineKillCharge));
            public static readonly BuffDef OnFire = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(OnFire));
            public static readonly BuffDef PhasingCooldown = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(PhasingCooldown));
            public static readonly BuffDef Poisoned = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(Poisoned));
            public static readonly BuffDef PulverizeBuildup = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(PulverizeBuildup));
            public static readonly BuffDef Pulverized = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(Pulverized));
            public static readonly BuffDef Slow60 = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(Slow60));
            public static readonly BuffDef Warbanner = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(Warbanner));
            public static readonly BuffDef Weak = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(Weak));
        }

        public static class Elites
        {
            public static readonly EliteDef Fire = StaticContent.Get<EliteDef>(typeof(Elites), nameof(Fire));
            public static readonly EliteDef Ice = StaticContent.Get<EliteDef>(typeof(Elites), nameof(Ice));
            public static readonly EliteDef Lightning = StaticContent.Get<EliteDef>(typeof(Elites), nameof(Lightning));
        }

        public static class BodyPrefabs
        {
            public static readonly CharacterBody GreaterWispBody = StaticContent.Get<CharacterBody>(typeof(BodyPrefabs), nameof(GreaterWispBody));
        }
    }
}
