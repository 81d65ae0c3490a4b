// Stand-in for the game: the content of the base game's unused leftovers that the plug-in names, each made once (see StaticContent).
namespace RoR2
{
    public static class JunkContent
    {
        public static class Buffs
        {
            public static readonly BuffDef MeatRegenBoost = StaticContent.Get<BuffDef>(typeof(Buffs), nameof(MeatRegenBoost));
        }
    }
}
