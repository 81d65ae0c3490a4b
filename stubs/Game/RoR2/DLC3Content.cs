// Stand-in for the game: the content of the third expansion that the plug-in names, each made once (see StaticContent).
namespace RoR2
{
    public static class DLC3Content
    {
        public static class Items
        {
            public static readonly ItemDef DronesDropDynamite = StaticContent.Get<ItemDef>(typeof(Items), nameof(DronesDropDynamite));
            public static readonly ItemDef Duplicator = StaticContent.Get<ItemDef>(typeof(Items), nameof(Duplicator));
            public static readonly ItemDef JumpDamageStrike = StaticContent.Get<ItemDef>(typeof(Items), nameof(JumpDamageStrike));
            public static readonly ItemDef ShockDamageAura = StaticContent.Get<ItemDef>(typeof(Items), nameof(ShockDamageAura));
            public static readonly ItemDef SpeedOnPickup = StaticContent.Get<ItemDef>(typeof(Items), nameof(SpeedOnPickup));
        }

        public static class Buffs
        {
            public static readonly BuffDef JumpDamageStrikeCharge = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(JumpDamageStrikeCharge));
            public static readonly BuffDef ShockDamageEnergized = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(ShockDamageEnergized));
            public static readonly BuffDef SureProc = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(SureProc));
        }
    }
}
