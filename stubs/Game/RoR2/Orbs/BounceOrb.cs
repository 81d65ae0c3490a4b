// Stand-in for the game: the orb that bounces a hit on to nearby enemies.
using System.Collections.Generic;
using UnityEngine;

namespace RoR2.Orbs
{
    public class BounceOrb : Orb
    {
        public float damageValue;
        public bool isCrit;
        public TeamIndex teamIndex;
        public GameObject attacker;
        public ProcChainMask procChainMask;
        public float procCoefficient = 1f;
        public DamageColorIndex damageColorIndex;

        // The health components this bounce has hit, shared by the orbs of one bounce.
        public List<HealthComponent> bouncedObjects;

        // Up to maxTargets enemies of the team, nearest first, within range of the position and not in exclusion;
        // each one found goes into dest, and its health component into exclusion.
        public static void SearchForTargets(BullseyeSearch search, TeamIndex teamIndex, Vector3 position, float range, int maxTargets, List<HurtBox> dest, List<HealthComponent> exclusion)
        {
            search.teamMaskFilter = TeamMask.GetEnemyTeams(teamIndex);
            search.searchOrigin = position;
            search.maxDistanceFilter = range;
            search.sortMode = BullseyeSearch.SortMode.Distance;
            search.filterByLoS = false;
            search.RefreshCandidates();
            foreach (HurtBox hurtBox in search.GetResults())
            {
                if (dest.Count >= maxTargets)
                {
                    break;
                }
                HealthComponent healthComponent = hurtBox ? hurtBox.healthComponent : null;
                if (healthComponent && !exclusion.Contains(healthComponent))
                {
                    exclusion.Add(healthComponent);
                    dest.Add(hurtBox);
                }
            }
        }

        // The bounce hits its target with the orb's damage.
        public override void OnArrival()
        {
            HealthComponent healthComponent = target ? target.healthComponent : null;
            if (!healthComponent)
            {
                return;
            }
            bouncedObjects?.Add(healthComponent);
            healthComponent.TakeDamage(new DamageInfo
            {
                damage = damageValue,
                crit = isCrit,
                attacker = attacker,
                position = target.transform.position,
                procChainMask = procChainMask,
                procCoefficient = procCoefficient,
                damageColorIndex = damageColorIndex
            });
        }
    }
}
