// Stand-in for the R2API modding library: the execute threshold that handlers add to, read by the game's damage code.
using RoR2;

namespace R2API
{
    public static class ExecuteAPI
    {
        /// <summary>A handler adds its share to executeFraction (a fraction of the victim's full health).</summary>
        public delegate void CalculateThresholdEventHandler(CharacterBody victimBody, ref float executeFraction);

        public static event CalculateThresholdEventHandler CalculateAdditiveExecuteThreshold;

        /// <summary>
        /// The victim's execute threshold: 0, handed through every handler in turn, each adding its share.
        /// HealthComponent's damage body calls it for each hit.
        /// </summary>
        internal static float GetExecuteFraction(CharacterBody victimBody)
        {
            float executeFraction = 0f;
            CalculateAdditiveExecuteThreshold?.Invoke(victimBody, ref executeFraction);
            return executeFraction;
        }
    }
}
