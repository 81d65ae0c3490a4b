// Stand-in for the game: the manager that awards experience to characters.
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2
{
    public class ExperienceManager : MonoBehaviour
    {
        /// <summary>Gives amount of experience, from origin, to the body's team.</summary>
        public void AwardExperience(Vector3 origin, CharacterBody body, ulong amount) =>
            HookEndpointManager.Run<On.RoR2.ExperienceManager.orig_AwardExperience>(MethodBase.GetCurrentMethod(), AwardExperienceBody)(this, origin, body, amount);

        private static void AwardExperienceBody(ExperienceManager self, Vector3 origin, CharacterBody body, ulong amount)
        {
            if (body && body.teamComponent)
            {
                TeamManager.instance.GiveTeamExperience(body.teamComponent.teamIndex, amount);
            }
        }
    }
}
