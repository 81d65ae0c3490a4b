// Stand-in for the asset path constants of RoR2BepInExPack: each key is a string equal to its asset path.
namespace RoR2BepInExPack.GameAssetPathsBetter
{
    /// <summary>
    /// Constants grouped into one static class per asset folder, each class named after its folder
    /// path with the slashes turned to underscores; the Addressables stub turns each path into a
    /// blank placeholder asset named after that path.
    /// </summary>
    public static class RoR2_Base_ArmorReductionOnHit
    {
        public const string ArmorReductionOnHit_asset = "RoR2/Base/ArmorReductionOnHit/ArmorReductionOnHit.asset";
    }

    public static class RoR2_Base_AutoCastEquipment
    {
        public const string texFossilIcon_png = "RoR2/Base/AutoCastEquipment/texFossilIcon.png";
    }

    public static class RoR2_Base_BFG
    {
        public const string BeamSphere_prefab = "RoR2/Base/BFG/BeamSphere.prefab";
    }

    public static class RoR2_Base_Bandit2
    {
        public const string Bandit2KillEffect_prefab = "RoR2/Base/Bandit2/Bandit2KillEffect.prefab";
        public const string texBuffSuperBleedingIcon_tif = "RoR2/Base/Bandit2/texBuffSuperBleedingIcon.tif";
    }

    public static class RoR2_Base_Bandolier
    {
        public const string texBandolierIcon_png = "RoR2/Base/Bandolier/texBandolierIcon.png";
    }

    public static class RoR2_Base_BonusGoldPackOnKill
    {
        public const string BonusGoldPackOnKill_asset = "RoR2/Base/BonusGoldPackOnKill/BonusGoldPackOnKill.asset";
    }

    public static class RoR2_Base_Captain
    {
        public const string CaptainSupplyDrop__Plating_prefab = "RoR2/Base/Captain/CaptainSupplyDrop__Plating.prefab";
    }

    public static class RoR2_Base_Common
    {
        public const string texBuffCloakIcon_tif = "RoR2/Base/Common/texBuffCloakIcon.tif";
    }

    public static class RoR2_Base_Common_MiscIcons
    {
        public const string texShrineIconOutlined_png = "RoR2/Base/Common/MiscIcons/texShrineIconOutlined.png";
    }

    public static class RoR2_Base_Crowbar
    {
        public const string texCrowbarIcon_png = "RoR2/Base/Crowbar/texCrowbarIcon.png";
    }

    public static class RoR2_Base_DeathMark
    {
        public const string texBuffDeathMarkIcon_tif = "RoR2/Base/DeathMark/texBuffDeathMarkIcon.tif";
    }

    public static class RoR2_Base_DeathProjectile
    {
        public const string DeathProjectileTickEffect_prefab = "RoR2/Base/DeathProjectile/DeathProjectileTickEffect.prefab";
    }

    public static class RoR2_Base_FlatHealth
    {
        public const string FlatHealth_asset = "RoR2/Base/FlatHealth/FlatHealth.asset";
    }

    public static class RoR2_Base_Gateway
    {
        public const string texVaseIcon_png = "RoR2/Base/Gateway/texVaseIcon.png";
    }

    public static class RoR2_Base_GhostOnKill
    {
        public const string GhostOnKill_asset = "RoR2/Base/GhostOnKill/GhostOnKill.asset";
    }

    public static class RoR2_Base_HeadHunter
    {
        public const string HeadHunter_asset = "RoR2/Base/HeadHunter/HeadHunter.asset";
    }

    public static class RoR2_Base_Icicle
    {
        public const string IcicleAura_prefab = "RoR2/Base/Icicle/IcicleAura.prefab";
        public const string Icicle_asset = "RoR2/Base/Icicle/Icicle.asset";
    }

    public static class RoR2_Base_Jetpack
    {
        public const string texChrysalisIcon_png = "RoR2/Base/Jetpack/texChrysalisIcon.png";
    }

    public static class RoR2_Base_LaserTurbine
    {
        public const string texLaserTurbineKillChargeBuffIcon_tif = "RoR2/Base/LaserTurbine/texLaserTurbineKillChargeBuffIcon.tif";
    }

    public static class RoR2_Base_Merc
    {
        public const string texBuffMercExposeIcon_tif = "RoR2/Base/Merc/texBuffMercExposeIcon.tif";
    }

    public static class RoR2_Base_Mushroom
    {
        public const string MushroomWard_prefab = "RoR2/Base/Mushroom/MushroomWard.prefab";
    }

    public static class RoR2_Base_NovaOnLowHealth
    {
        public const string NovaOnLowHealth_asset = "RoR2/Base/NovaOnLowHealth/NovaOnLowHealth.asset";
    }

    public static class RoR2_Base_ParentEgg
    {
        public const string texParentEggIcon_png = "RoR2/Base/ParentEgg/texParentEggIcon.png";
    }

    public static class RoR2_Base_Phasing
    {
        public const string Phasing_asset = "RoR2/Base/Phasing/Phasing.asset";
    }

    public static class RoR2_Base_ShockNearby
    {
        public const string texBuffTeslaIcon_tif = "RoR2/Base/ShockNearby/texBuffTeslaIcon.tif";
    }

    public static class RoR2_Base_ShrineBoss
    {
        public const string ShrineBoss_prefab = "RoR2/Base/ShrineBoss/ShrineBoss.prefab";
    }

    public static class RoR2_Base_ShrineGoldshoresAccess
    {
        public const string matShrineGoldshoresAccessSymbol_mat = "RoR2/Base/ShrineGoldshoresAccess/matShrineGoldshoresAccessSymbol.mat";
    }

    public static class RoR2_Base_SlowOnHit
    {
        public const string texBaubleIcon_png = "RoR2/Base/SlowOnHit/texBaubleIcon.png";
    }

    public static class RoR2_Base_StickyBomb
    {
        public const string StickyBomb_prefab = "RoR2/Base/StickyBomb/StickyBomb.prefab";
    }

    public static class RoR2_Base_StunChanceOnHit
    {
        public const string StunChanceOnHit_asset = "RoR2/Base/StunChanceOnHit/StunChanceOnHit.asset";
    }

    public static class RoR2_Base_TeamWarCry
    {
        public const string TeamWarCryActivation_prefab = "RoR2/Base/TeamWarCry/TeamWarCryActivation.prefab";
    }

    public static class RoR2_Base_Titan
    {
        public const string matTitanGold_mat = "RoR2/Base/Titan/matTitanGold.mat";
    }

    public static class RoR2_Base_Tooth
    {
        public const string HealPack_prefab = "RoR2/Base/Tooth/HealPack.prefab";
    }

    public static class RoR2_DLC1_CritGlassesVoid
    {
        public const string CritGlassesVoidExecuteEffect_prefab = "RoR2/DLC1/CritGlassesVoid/CritGlassesVoidExecuteEffect.prefab";
    }

    public static class RoR2_DLC1_FragileDamageBonus
    {
        public const string texDelicateWatchBrokenIcon_png = "RoR2/DLC1/FragileDamageBonus/texDelicateWatchBrokenIcon.png";
    }

    public static class RoR2_DLC1_GoldOnHurt
    {
        public const string texRollOfPenniesIcon_png = "RoR2/DLC1/GoldOnHurt/texRollOfPenniesIcon.png";
    }

    public static class RoR2_DLC1_HealingPotion
    {
        public const string HealingPotion_asset = "RoR2/DLC1/HealingPotion/HealingPotion.asset";
        public const string texHealingPotion_png = "RoR2/DLC1/HealingPotion/texHealingPotion.png";
    }

    public static class RoR2_DLC1_MajorAndMinorConstruct
    {
        public const string MinorConstructOnKillMaster_prefab = "RoR2/DLC1/MajorAndMinorConstruct/MinorConstructOnKillMaster.prefab";
    }

    public static class RoR2_DLC1_MinorConstructOnKill
    {
        public const string MinorConstructOnKill_asset = "RoR2/DLC1/MinorConstructOnKill/MinorConstructOnKill.asset";
    }

    public static class RoR2_DLC1_Molotov
    {
        public const string MolotovProjectileDotZone_prefab = "RoR2/DLC1/Molotov/MolotovProjectileDotZone.prefab";
    }

    public static class RoR2_DLC1_MultiShopCard
    {
        public const string texExecutiveCardIcon_png = "RoR2/DLC1/MultiShopCard/texExecutiveCardIcon.png";
    }

    public static class RoR2_DLC1_StrengthenBurn
    {
        public const string texGasTankIcon_png = "RoR2/DLC1/StrengthenBurn/texGasTankIcon.png";
    }

    public static class RoR2_DLC2_Chef
    {
        public const string texChefFrostDebuffIcon_png = "RoR2/DLC2/Chef/texChefFrostDebuffIcon.png";
    }

    public static class RoR2_DLC2_Items_AttackSpeedPerNearbyAllyOrEnemy
    {
        public const string AttackSpeedPerNearbyAllyOrEnemy_asset = "RoR2/DLC2/Items/AttackSpeedPerNearbyAllyOrEnemy/AttackSpeedPerNearbyAllyOrEnemy.asset";
    }

    public static class RoR2_DLC2_Items_ItemDropChanceOnKill
    {
        public const string ItemDropChanceOnKill_asset = "RoR2/DLC2/Items/ItemDropChanceOnKill/ItemDropChanceOnKill.asset";
    }

    public static class RoR2_DLC2_Items_TeleportOnLowHealth
    {
        public const string texBuffTeleportOnLowHealthIcon_png = "RoR2/DLC2/Items/TeleportOnLowHealth/texBuffTeleportOnLowHealthIcon.png";
    }

    public static class RoR2_DLC2_Seeker
    {
        public const string MeditateSuccessVFX_prefab = "RoR2/DLC2/Seeker/MeditateSuccessVFX.prefab";
    }

    public static class RoR2_DLC2_Seeker_RevitalizeBuff
    {
        public const string texRevitalizeBuff_tif = "RoR2/DLC2/Seeker/RevitalizeBuff/texRevitalizeBuff.tif";
    }

    public static class RoR2_DLC2_lemuriantemple_Assets
    {
        public const string matLTCrystal_mat = "RoR2/DLC2/lemuriantemple/Assets/matLTCrystal.mat";
    }

    public static class RoR2_DLC3_FriendUnit
    {
        public const string FriendUnitBody_prefab = "RoR2/DLC3/FriendUnit/FriendUnitBody.prefab";
        public const string FriendUnitLovesYou_asset = "RoR2/DLC3/FriendUnit/FriendUnitLovesYou.asset";
        public const string FriendUnitMaster_prefab = "RoR2/DLC3/FriendUnit/FriendUnitMaster.prefab";
    }

    public static class RoR2_DLC3_Items_PhysicsProjectile
    {
        public const string PhysicsProjectile_asset = "RoR2/DLC3/Items/PhysicsProjectile/PhysicsProjectile.asset";
    }

    public static class RoR2_DLC3_Items_ShockDamageAura
    {
        public const string ShockDamageAuraPulse_prefab = "RoR2/DLC3/Items/ShockDamageAura/ShockDamageAuraPulse.prefab";
    }

    public static class RoR2_DLC3_Items_SpeedOnPickup
    {
        public const string SpeedOnPickup_asset = "RoR2/DLC3/Items/SpeedOnPickup/SpeedOnPickup.asset";
    }

    public static class RoR2_DLC3_PowerOrbPedestal
    {
        public const string texPowerCubeIcon_png = "RoR2/DLC3/PowerOrbPedestal/texPowerCubeIcon.png";
        public const string texPowerPyramidIcon_png = "RoR2/DLC3/PowerOrbPedestal/texPowerPyramidIcon.png";
    }

    public static class RoR2_DLC4_BlightZone
    {
        public const string BlightZone_asset = "RoR2/DLC4/BlightZone/BlightZone.asset";
    }

    public static class RoR2_DLC4_VengefulSpirit
    {
        public const string VengefulSpiritFollowerBody_prefab = "RoR2/DLC4/VengefulSpirit/VengefulSpiritFollowerBody.prefab";
    }

    public static class RoR2_Junk_RegenOnKill
    {
        public const string RegenBoostEffect_prefab = "RoR2/Junk/RegenOnKill/RegenBoostEffect.prefab";
    }
}
