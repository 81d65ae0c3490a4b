// Stand-in for the game: the orb that a wisp-like attack sends at a target.
namespace RoR2.Orbs
{
    public class DevilOrb : Orb
    {
    }
}
