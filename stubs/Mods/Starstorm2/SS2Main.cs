// Stand-in for the Starstorm 2 companion: the plug-in BepInEx loads, which subscribes the Coffee Bag's handlers to the game's events.
using BepInEx;
using R2API;
using RoR2;
using SS2.Items;

namespace SS2
{
    [BepInPlugin("com.TeamMoonstorm", "Starstorm 2", "1.0.0")]
    public class SS2Main : BaseUnityPlugin
    {
        private void Awake()
        {
            var coffeeBag = new CoffeeBag();
            RecalculateStatsAPI.GetStatCoefficients += coffeeBag.CalculateStatsCoffeeBag;
            GlobalEventManager.onServerDamageDealt += coffeeBag.OnServerDamageDealt;
        }
    }
}
