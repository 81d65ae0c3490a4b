// Stand-in for MonoMod's generated hooks of EntityStates.FriendUnit.FriendUnitLovesYou: the orig delegate a (not joined) handler names.
namespace On.EntityStates.FriendUnit
{
    public static class FriendUnitLovesYou
    {
        public delegate void orig_OnEnter(global::EntityStates.FriendUnit.FriendUnitLovesYou self);
    }
}
