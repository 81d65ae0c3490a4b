// Stand-in for the game: teams, the team each object belongs to, and the masks of teams an attack may hit.
using System.Collections.Generic;
using System.Collections.ObjectModel;
using UnityEngine;

namespace RoR2
{
    public enum TeamIndex : sbyte
    {
        None = -1,
        Neutral = 0,
        Player = 1,
        Monster = 2,
        Count = 3
    }

    /// <summary>A set of teams, one bit per TeamIndex.</summary>
    public struct TeamMask
    {
        public byte a;

        public static TeamMask all
        {
            get
            {
                TeamMask mask = default;
                for (TeamIndex team = TeamIndex.Neutral; team < TeamIndex.Count; team++)
                {
                    mask.AddTeam(team);
                }
                return mask;
            }
        }

        public static TeamMask allButNeutral
        {
            get
            {
                TeamMask mask = all;
                mask.RemoveTeam(TeamIndex.Neutral);
                return mask;
            }
        }

        public bool HasTeam(TeamIndex teamIndex) => teamIndex >= TeamIndex.Neutral && teamIndex < TeamIndex.Count && (a & (1 << (int)teamIndex)) != 0;

        public void AddTeam(TeamIndex teamIndex)
        {
            if (teamIndex >= TeamIndex.Neutral && teamIndex < TeamIndex.Count)
            {
                a |= (byte)(1 << (int)teamIndex);
            }
        }

        public void RemoveTeam(TeamIndex teamIndex)
        {
            if (teamIndex >= TeamIndex.Neutral && teamIndex < TeamIndex.Count)
            {
                a &= (byte)~(1 << (int)teamIndex);
            }
        }

        /// <summary>Every team other than the given one.</summary>
        public static TeamMask GetEnemyTeams(TeamIndex teamIndex)
        {
            TeamMask mask = all;
            mask.RemoveTeam(teamIndex);
            return mask;
        }

        /// <summary>The teams open to the given team's attacks: with no friendly fire, every team but its own.</summary>
        public static TeamMask GetUnprotectedTeams(TeamIndex teamIndex) => GetEnemyTeams(teamIndex);
    }

    /// <summary>The team of a character; enabled components are listed per team.</summary>
    public class TeamComponent : MonoBehaviour
    {
        private static readonly List<TeamComponent>[] teamsList = NewTeamLists();
        private static readonly ReadOnlyCollection<TeamComponent>[] readonlyTeamsList = ReadOnlyLists();
        private static readonly ReadOnlyCollection<TeamComponent> noMembers = new ReadOnlyCollection<TeamComponent>(new List<TeamComponent>());

        private TeamIndex _teamIndex = TeamIndex.None;
        private bool listed;

        private CharacterBody cachedBody;

        /// <summary>The character body on the same object (found on first ask, so the order the components were added in does not matter).</summary>
        public CharacterBody body => cachedBody ? cachedBody : (cachedBody = GetComponent<CharacterBody>());

        public TeamIndex teamIndex
        {
            get => _teamIndex;
            set
            {
                if (_teamIndex == value)
                {
                    return;
                }
                Unlist();
                _teamIndex = value;
                if (isActiveAndEnabled)
                {
                    List();
                }
            }
        }

        private void Awake()
        {
            // A copy made by Instantiate is not in any team list yet.
            listed = false;
        }

        private void OnEnable() => List();

        private void OnDisable() => Unlist();

        private void OnDestroy() => Unlist();

        private void List()
        {
            if (!listed && _teamIndex >= TeamIndex.Neutral && _teamIndex < TeamIndex.Count)
            {
                teamsList[(int)_teamIndex].Add(this);
                listed = true;
            }
        }

        private void Unlist()
        {
            if (listed)
            {
                teamsList[(int)_teamIndex].Remove(this);
                listed = false;
            }
        }

        public static ReadOnlyCollection<TeamComponent> GetTeamMembers(TeamIndex teamIndex) =>
            teamIndex >= TeamIndex.Neutral && teamIndex < TeamIndex.Count ? readonlyTeamsList[(int)teamIndex] : noMembers;

        /// <summary>The team of an object's TeamComponent, or None if it has none.</summary>
        public static TeamIndex GetObjectTeam(GameObject gameObject)
        {
            if (gameObject)
            {
                TeamComponent component = gameObject.GetComponent<TeamComponent>();
                if (component)
                {
                    return component.teamIndex;
                }
            }
            return TeamIndex.None;
        }

        private static List<TeamComponent>[] NewTeamLists()
        {
            var lists = new List<TeamComponent>[(int)TeamIndex.Count];
            for (int i = 0; i < lists.Length; i++)
            {
                lists[i] = new List<TeamComponent>();
            }
            return lists;
        }

        private static ReadOnlyCollection<TeamComponent>[] ReadOnlyLists()
        {
            var lists = new ReadOnlyCollection<TeamComponent>[teamsList.Length];
            for (int i = 0; i < lists.Length; i++)
            {
                lists[i] = new ReadOnlyCollection<TeamComponent>(teamsList[i]);
            }
            return lists;
        }
    }

    /// <summary>The team of a non-character object (a ward, a pickup, a projectile).</summary>
    public class TeamFilter : MonoBehaviour
    {
        public TeamIndex teamIndex { get; set; }
    }

    /// <summary>The fixed rules of one team.</summary>
    public class TeamDef
    {
    }
}
