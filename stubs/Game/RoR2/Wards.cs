// Stand-in for the game: the wards that heal or buff the bodies of a team within their radius.
using System.Collections.Generic;
using System.Reflection;
using MonoMod.RuntimeDetour.HookGen;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    // Heals its team's members within its radius every interval.
    public class HealingWard : NetworkBehaviour
    {
        public float radius = 10f;
        public float interval = 1f;
        public float healPoints;
        public float healFraction;
        public TeamFilter teamFilter;

        private float healTimer;

        public float Networkradius
        {
            get => radius;
            set => radius = value;
        }

        private void Awake()
        {
            teamFilter = GetComponent<TeamFilter>();
        }

        public void Update()
        {
            healTimer += Time.deltaTime;
            if (healTimer >= interval)
            {
                healTimer -= interval;
                HealOccupants();
            }
        }

        public void HealOccupants() =>
            HookEndpointManager.Run<On.RoR2.HealingWard.orig_HealOccupants>(MethodBase.GetCurrentMethod(), HealOccupantsBody)(this);

        private static void HealOccupantsBody(HealingWard self)
        {
            if (!NetworkServer.active || self.teamFilter == null)
            {
                return;
            }
            float radiusSqr = self.radius * self.radius;
            Vector3 position = self.transform.position;
            foreach (TeamComponent member in TeamComponent.GetTeamMembers(self.teamFilter.teamIndex))
            {
                if ((member.transform.position - position).sqrMagnitude > radiusSqr)
                {
                    continue;
                }
                HealthComponent healthComponent = member.GetComponent<HealthComponent>();
                if (healthComponent == null)
                {
                    continue;
                }
                float amount = self.healPoints + healthComponent.fullHealth * self.healFraction;
                if (amount > 0f)
                {
                    healthComponent.Heal(amount, default(ProcChainMask), true);
                }
            }
        }
    }

    // Gives a buff to the bodies within its radius (of its team, or of the other teams when inverted).
    public class BuffWard : NetworkBehaviour
    {
        public float radius = 10f;
        public BuffDef buffDef;
        public float buffDuration;
        public float buffTimer;
        public bool invertTeamFilter;

        public float Networkradius
        {
            get => radius;
            set => radius = value;
        }

        public float calculatedRadius => radius;

        public TeamFilter teamFilter => GetComponent<TeamFilter>();

        // Gives the ward's buff to each recipient whose body stands within the radius (given squared) of the position.
        public void BuffTeam(IEnumerable<TeamComponent> recipients, float radiusSqr, Vector3 currentPosition)
        {
            foreach (TeamComponent recipient in recipients)
            {
                if (recipient.body && (recipient.transform.position - currentPosition).sqrMagnitude <= radiusSqr)
                {
                    recipient.body.AddTimedBuff(buffDef, buffDuration);
                }
            }
        }
    }
}
