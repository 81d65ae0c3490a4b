// Stand-in for the game: the hit volumes of a character (HurtBox) and their group.
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
    public class HurtBox : MonoBehaviour
    {
        private static readonly List<HurtBox> enabledList = new List<HurtBox>();

        /// <summary>Every enabled hurtbox: what the searches and blast attacks look through (no physics runs here).</summary>
        internal static IReadOnlyList<HurtBox> enabledHurtBoxes => enabledList;

        private HealthComponent cachedHealthComponent;

        /// <summary>The health component this hurtbox belongs to (by default, the nearest one up the hierarchy).</summary>
        public HealthComponent healthComponent
        {
            get => cachedHealthComponent ? cachedHealthComponent : (cachedHealthComponent = GetComponentInParent<HealthComponent>());
            set => cachedHealthComponent = value;
        }

        /// <summary>The team of the character this hurtbox belongs to.</summary>
        public TeamIndex teamIndex => healthComponent ? TeamComponent.GetObjectTeam(healthComponent.gameObject) : TeamComponent.GetObjectTeam(gameObject);

        private void OnEnable() => enabledList.Add(this);

        private void OnDisable() => enabledList.Remove(this);
    }

    public class HurtBoxGroup : MonoBehaviour
    {
        public HurtBox[] hurtBoxes = new HurtBox[0];

        public HurtBox mainHurtBox;
    }
}
