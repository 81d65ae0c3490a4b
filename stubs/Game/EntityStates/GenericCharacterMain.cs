// Stand-in for the game: the main state of a controllable character.
namespace EntityStates
{
    public class GenericCharacterMain : BaseState
    {
    }
}
