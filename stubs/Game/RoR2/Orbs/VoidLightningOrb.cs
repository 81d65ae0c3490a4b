// Stand-in for the game: the void lightning orb, which strikes its target a number of times.
namespace RoR2.Orbs
{
    public class VoidLightningOrb : Orb
    {
        public int totalStrikes;
    }
}
