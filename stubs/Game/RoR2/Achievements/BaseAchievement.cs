// Stand-in for the game: the achievements namespace, which the plug-in only imports; the base of its achievements.
namespace RoR2.Achievements
{
    public abstract class BaseAchievement
    {
    }
}
