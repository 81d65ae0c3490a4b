// Stand-in for the game: a lightning bolt that strikes its target from the sky.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;

namespace RoR2.Orbs
{
    public class LightningStrikeOrb : Orb
    {
        public override void Begin() =>
            HookEndpointManager.Run<global::On.RoR2.Orbs.LightningStrikeOrb.orig_Begin>(MethodBase.GetCurrentMethod(), self => self.BeginBody())(this);

        // The bolt has no distance to cross here: it falls at once.
        private void BeginBody()
        {
            duration = 0f;
        }
    }
}
