// Stand-in for the game: the manager of the teams' shared state (their experience, and the party-wide Longstanding Solitude rules).
using System;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;

namespace RoR2
{
    public class TeamManager : MonoBehaviour
    {
        private static TeamManager instanceValue;

        private readonly ulong[] teamExperience = new ulong[(int)TeamIndex.Count];

        /// <summary>The one team manager of the game (made on first ask).</summary>
        public static TeamManager instance
        {
            get
            {
                if (!instanceValue)
                {
                    instanceValue = new GameObject("TeamManager").AddComponent<TeamManager>();
                }
                return instanceValue;
            }
        }

        public void GiveTeamExperience(TeamIndex teamIndex, ulong experience)
        {
            if (teamIndex >= TeamIndex.Neutral && teamIndex < TeamIndex.Count)
            {
                teamExperience[(int)teamIndex] += experience;
            }
        }

        /// <summary>The Longstanding Solitude items held by the player team's connected players.</summary>
        public static int LongstandingSolitudesInParty() =>
            Util.GetTotalItemCountFromTeam(new Util.GetTotalItemCountFromTeamArgs(DLC2Content.Items.OnLevelUpFreeUnlock.itemIndex)
            {
                requiredTeam = TeamIndex.Player,
                requiresConnected = true,
                onlyPlayerControlledCharacters = true
            });

        /// <summary>The factor on item prices from the party's Longstanding Solitudes: each one adds its own price again.</summary>
        public static float GetLongstandingSolitudeItemCostScale() =>
            HookEndpointManager.Run<On.RoR2.TeamManager.orig_GetLongstandingSolitudeItemCostScale>(MethodBase.GetCurrentMethod(), GetLongstandingSolitudeItemCostScaleBody)();

        private static float GetLongstandingSolitudeItemCostScaleBody() => 1f + LongstandingSolitudesInParty();

        /// <summary>A money cost, scaled for the party's Longstanding Solitudes; other costs are left as they are.</summary>
        public static int AdjustCostForLongstandingSolitude(CostTypeIndex costType, int cost, CharacterBody viewerBody) =>
            HookEndpointManager.Run<Func<CostTypeIndex, int, CharacterBody, int>>(MethodBase.GetCurrentMethod(), AdjustCostForLongstandingSolitudeBody)(costType, cost, viewerBody);

        private static int AdjustCostForLongstandingSolitudeBody(CostTypeIndex costType, int cost, CharacterBody viewerBody) =>
            costType == CostTypeIndex.Money ? (int)(cost * GetLongstandingSolitudeItemCostScale()) : cost;
    }
}
