// Stand-in for MonoMod's generated hooks of RoR2.FriendUnitController: its On events.
using MonoMod.RuntimeDetour.HookGen;

namespace On.RoR2
{
    public static class FriendUnitController
    {
        public delegate void orig_PetFriendUnit(global::RoR2.FriendUnitController self, global::RoR2.Interactor interactor);
        public delegate void hook_PetFriendUnit(orig_PetFriendUnit orig, global::RoR2.FriendUnitController self, global::RoR2.Interactor interactor);
        public static event hook_PetFriendUnit PetFriendUnit
        {
            add => HookEndpointManager.Add(typeof(global::RoR2.FriendUnitController), "PetFriendUnit", value);
            remove => HookEndpointManager.Remove(typeof(global::RoR2.FriendUnitController), "PetFriendUnit", value);
        }
    }
}
