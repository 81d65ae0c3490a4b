// Stand-in for the game: the item display of the multikill item, refreshed from its body's multikill state.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;

namespace RoR2
{
    public class IncreaseDamageOnMultiKillItemDisplayUpdater : UnityEngine.MonoBehaviour
    {
        public float resetTime = 5f;

        // The display is art: no renderer exists here, so an update has nothing to redraw.
        public void Update() =>
            HookEndpointManager.Run<System.Action<IncreaseDamageOnMultiKillItemDisplayUpdater>>(MethodBase.GetCurrentMethod(), UpdateBody)(this);

        private static void UpdateBody(IncreaseDamageOnMultiKillItemDisplayUpdater self)
        {
        }
    }
}
