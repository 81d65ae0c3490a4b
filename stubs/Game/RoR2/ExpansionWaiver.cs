// Stand-in for the game: whether the run waives its expansions' requirements.
namespace RoR2
{
    public static class ExpansionWaiver
    {
        public static bool expansionsWaived;
    }
}
