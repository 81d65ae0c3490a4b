// Stand-in for the game: the console variable namespace, which the plug-in only imports; the base of its console variables.
namespace RoR2.ConVar
{
    public abstract class BaseConVar
    {
    }
}
