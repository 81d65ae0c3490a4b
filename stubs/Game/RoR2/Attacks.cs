// Stand-in for the game: area attacks that hit every enemy hurtbox in a volume (BlastAttack, OverlapAttack).
using System;
using System.Collections.Generic;
using UnityEngine;

namespace RoR2
{
    /// <summary>Whether an attack may hit its own attacker.</summary>
    public enum AttackerFiltering
    {
        Default,
        NeverHitSelf
    }

    /// <summary>An explosion: every character of another team within the radius takes the damage once.</summary>
    public class BlastAttack
    {
        /// <summary>How the damage falls off toward the edge of the blast.</summary>
        public enum FalloffModel
        {
            None,
            Linear
        }

        /// <summary>What a blast hit.</summary>
        public struct Result
        {
            public int hitCount;
        }

        public GameObject attacker;
        public GameObject inflictor;
        public TeamIndex teamIndex;
        public AttackerFiltering attackerFiltering;
        public Vector3 position;
        public float radius;
        public FalloffModel falloffModel;
        public float baseDamage;
        public float baseForce;
        public Vector3 bonusForce;
        public bool crit;
        public DamageTypeCombo damageType;
        public DamageColorIndex damageColorIndex;
        public float procCoefficient = 1f;
        public ProcChainMask procChainMask;

        public Result Fire()
        {
            var hit = new HashSet<HealthComponent>();
            var targets = new List<(HealthComponent healthComponent, HurtBox hurtBox, float distance)>();
            TeamMask teams = TeamMask.GetUnprotectedTeams(teamIndex);
            foreach (HurtBox hurtBox in HurtBox.enabledHurtBoxes)
            {
                HealthComponent healthComponent = hurtBox ? hurtBox.healthComponent : null;
                if (!healthComponent || !healthComponent.alive || !teams.HasTeam(hurtBox.teamIndex))
                {
                    continue;
                }
                if (attackerFiltering == AttackerFiltering.NeverHitSelf && attacker && healthComponent.gameObject == attacker)
                {
                    continue;
                }
                // The distance here runs to the hurtbox's transform position, so a character
                // counts only when that point lies within the radius; the game's BlastAttack finds
                // colliders with a physics sphere overlap, so there a large body whose collider
                // reaches into the blast is hit even when its centre lies outside.
                float distance = (hurtBox.transform.position - position).magnitude;
                if (distance <= radius && hit.Add(healthComponent))
                {
                    targets.Add((healthComponent, hurtBox, distance));
                }
            }
            foreach (var (healthComponent, hurtBox, distance) in targets)
            {
                float falloff = falloffModel == FalloffModel.Linear && radius > 0f ? Math.Max(0f, 1f - distance / radius) : 1f;
                Vector3 away = (hurtBox.transform.position - position).normalized;
                var damageInfo = new DamageInfo
                {
                    attacker = attacker,
                    inflictor = inflictor,
                    damage = baseDamage * falloff,
                    crit = crit,
                    position = hurtBox.transform.position,
                    force = away * (baseForce * falloff) + bonusForce * falloff,
                    procChainMask = procChainMask,
                    procCoefficient = procCoefficient,
                    damageType = damageType,
                    damageColorIndex = damageColorIndex,
                    inflictedHurtbox = hurtBox
                };
                GlobalEventManager.instance.DealHit(damageInfo, healthComponent);
            }
            return new Result { hitCount = targets.Count };
        }
    }

    /// <summary>A lasting hit volume (a sphere here): each Fire hits the characters of other teams inside it that it has not hit since the last reset.</summary>
    public class OverlapAttack
    {
        public GameObject attacker;
        public GameObject inflictor;
        public TeamIndex teamIndex;
        public Vector3 position;
        public float radius;
        public float damage;
        public bool isCrit;
        public DamageTypeCombo damageType;
        public DamageColorIndex damageColorIndex;
        public float procCoefficient = 1f;
        public ProcChainMask procChainMask;

        private readonly List<HealthComponent> ignoredHealthComponents = new List<HealthComponent>();

        /// <summary>Hits what is newly inside; true if anything was hit.</summary>
        public bool Fire()
        {
            TeamMask teams = TeamMask.GetUnprotectedTeams(teamIndex);
            var targets = new List<(HealthComponent, HurtBox)>();
            foreach (HurtBox hurtBox in HurtBox.enabledHurtBoxes)
            {
                HealthComponent healthComponent = hurtBox ? hurtBox.healthComponent : null;
                if (!healthComponent || !healthComponent.alive || !teams.HasTeam(hurtBox.teamIndex) || ignoredHealthComponents.Contains(healthComponent))
                {
                    continue;
                }
                if (attacker && healthComponent.gameObject == attacker)
                {
                    continue;
                }
                if ((hurtBox.transform.position - position).magnitude <= radius)
                {
                    ignoredHealthComponents.Add(healthComponent);
                    targets.Add((healthComponent, hurtBox));
                }
            }
            foreach (var (healthComponent, hurtBox) in targets)
            {
                var damageInfo = new DamageInfo
                {
                    attacker = attacker,
                    inflictor = inflictor,
                    damage = damage,
                    crit = isCrit,
                    position = hurtBox.transform.position,
                    procChainMask = procChainMask,
                    procCoefficient = procCoefficient,
                    damageType = damageType,
                    damageColorIndex = damageColorIndex,
                    inflictedHurtbox = hurtBox
                };
                GlobalEventManager.instance.DealHit(damageInfo, healthComponent);
            }
            return targets.Count > 0;
        }

        /// <summary>Lets the characters already hit be hit again.</summary>
        public void ResetIgnoredHealthComponents() => ignoredHealthComponents.Clear();
    }
}
