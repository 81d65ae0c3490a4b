// Stand-in for the game: the content of the fourth expansion that the plug-in names, each made once (see StaticContent).
namespace RoR2
{
    public static class DLC4Content
    {
        public static class Items
        {
            public static readonly ItemDef BlightZone = StaticContent.Get<ItemDef>(typeof(Items), nameof(BlightZone));
            public static readonly ItemDef CausticPheromones = StaticContent.Get<ItemDef>(typeof(Items), nameof(CausticPheromones));
            public static readonly ItemDef GoldenGoose = StaticContent.Get<ItemDef>(typeof(Items), nameof(GoldenGoose));
            public static readonly ItemDef LowHealthOrbSpawner = StaticContent.Get<ItemDef>(typeof(Items), nameof(LowHealthOrbSpawner));
            public static readonly ItemDef LowHealthOrbSpawnerConsumed = StaticContent.Get<ItemDef>(typeof(Items), nameof(LowHealthOrbSpawnerConsumed));
            public static readonly ItemDef PageShredded = StaticContent.Get<ItemDef>(typeof(Items), nameof(PageShredded));
        }

        public static class Buffs
        {
            public static readonly BuffDef LowHealthOrbSpawnerCooldown = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(LowHealthOrbSpawnerCooldown));
            public static readonly BuffDef LowHealthOrbSpawnerReady = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(LowHealthOrbSpawnerReady));
            public static readonly BuffDef MalignantAttractionActive = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(MalignantAttractionActive));
            public static readonly BuffDef MidasTouchCooldown = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(MidasTouchCooldown));
            public static readonly BuffDef MidasTouchFrozen = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(MidasTouchFrozen));
        }
    }
}
