// Stand-in for the game: the director that populates a stage when it starts.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;

namespace RoR2
{
    public class SceneDirector : UnityEngine.MonoBehaviour
    {
        // The stage's random stream, seeded from the run when there is one.
        public Xoroshiro128Plus rng;

        private void Awake()
        {
            rng = new Xoroshiro128Plus(Run.instance != null ? Run.instance.seed : 0UL);
        }

        // This stand-in's stage holds no interactable cards of its own: populating it places
        // nothing beyond what hooks add.
        public void PopulateScene() =>
            HookEndpointManager.Run<On.RoR2.SceneDirector.orig_PopulateScene>(MethodBase.GetCurrentMethod(), PopulateSceneBody)(this);

        private static void PopulateSceneBody(SceneDirector self)
        {
        }
    }
}
