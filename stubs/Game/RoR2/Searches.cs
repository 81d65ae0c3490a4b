// Stand-in for the game: the searches for hurtboxes around a point (SphereSearch) or toward a direction (BullseyeSearch).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace RoR2
{
    /// <summary>Finds the enabled hurtboxes within a radius of a point, on the mask's layers, then filters and orders them.</summary>
    public class SphereSearch
    {
        public Vector3 origin;
        public float radius;
        public LayerMask mask;
        public QueryTriggerInteraction queryTriggerInteraction;

        private List<HurtBox> candidates = new List<HurtBox>();

        public SphereSearch RefreshCandidates()
        {
            candidates = HurtBox.enabledHurtBoxes
                .Where(hurtBox => hurtBox && (mask.value & (1 << hurtBox.gameObject.layer)) != 0 && (hurtBox.transform.position - origin).magnitude <= radius)
                .ToList();
            return this;
        }

        public SphereSearch FilterCandidatesByHurtBoxTeam(TeamMask teamMask)
        {
            candidates.RemoveAll(hurtBox => !teamMask.HasTeam(hurtBox.teamIndex));
            return this;
        }

        /// <summary>Keeps one hurtbox per health component (the first).</summary>
        public SphereSearch FilterCandidatesByDistinctHurtBoxEntities()
        {
            var seen = new HashSet<HealthComponent>();
            candidates.RemoveAll(hurtBox => hurtBox.healthComponent && !seen.Add(hurtBox.healthComponent));
            return this;
        }

        public SphereSearch OrderCandidatesByDistance()
        {
            candidates = candidates.OrderBy(hurtBox => (hurtBox.transform.position - origin).magnitude).ToList();
            return this;
        }

        public SphereSearch GetHurtBoxes(List<HurtBox> dest)
        {
            dest.AddRange(candidates);
            return this;
        }

        public SphereSearch ClearCandidates()
        {
            candidates.Clear();
            return this;
        }
    }

    /// <summary>Finds the living characters' hurtboxes of the filtered teams within range of a point, one per character.</summary>
    public class BullseyeSearch
    {
        public enum SortMode
        {
            None,
            Distance
        }

        public TeamMask teamMaskFilter = TeamMask.all;
        public Vector3 searchOrigin;
        public float maxDistanceFilter = float.PositiveInfinity;
        public SortMode sortMode = SortMode.Distance;
        /// <summary>Only targets in line of sight (nothing blocks sight here, so every target is in it).</summary>
        public bool filterByLoS = true;

        private List<HurtBox> candidates = new List<HurtBox>();

        public void RefreshCandidates()
        {
            var seen = new HashSet<HealthComponent>();
            IEnumerable<HurtBox> found = HurtBox.enabledHurtBoxes
                .Where(hurtBox => hurtBox && hurtBox.healthComponent && hurtBox.healthComponent.alive
                    && teamMaskFilter.HasTeam(hurtBox.teamIndex)
                    && (hurtBox.transform.position - searchOrigin).magnitude <= maxDistanceFilter
                    && seen.Add(hurtBox.healthComponent));
            if (sortMode == SortMode.Distance)
            {
                found = found.OrderBy(hurtBox => (hurtBox.transform.position - searchOrigin).magnitude);
            }
            candidates = found.ToList();
        }

        public IEnumerable<HurtBox> GetResults() => candidates;
    }
}
