// Stand-in for the game: one hit (DamageInfo) and what it did to its victim (DamageReport).
using UnityEngine;

namespace RoR2
{
    public class DamageInfo
    {
        public float damage;
        public bool crit;
        public GameObject attacker;
        public GameObject inflictor;
        public Vector3 position;
        public Vector3 force;
        public bool rejected;
        public ProcChainMask procChainMask;
        public float procCoefficient = 1f;
        public DamageTypeCombo damageType;
        public DamageColorIndex damageColorIndex;
        public HurtBox inflictedHurtbox;
    }

    /// <summary>A hit as dealt: who dealt it (body, master, team) and who took it, as they were at that moment.</summary>
    public class DamageReport
    {
        public readonly DamageInfo damageInfo;
        public readonly float damageDealt;

        public readonly GameObject attacker;
        public readonly CharacterBody attackerBody;
        public readonly CharacterMaster attackerMaster;
        public readonly TeamIndex attackerTeamIndex = TeamIndex.None;

        /// <summary>
        /// The game's DamageReport also records the victim's team and the body indexes of both
        /// attacker and victim; this stub has none of those fields.
        /// </summary>
        public readonly HealthComponent victim;
        public readonly CharacterBody victimBody;
        public readonly CharacterMaster victimMaster;
        public readonly bool victimIsElite;

        public DamageReport(DamageInfo damageInfo, HealthComponent victim, float damageDealt)
        {
            this.damageInfo = damageInfo;
            this.victim = victim;
            this.damageDealt = damageDealt;
            attacker = damageInfo.attacker;
            if (attacker)
            {
                attackerBody = attacker.GetComponent<CharacterBody>();
                attackerTeamIndex = TeamComponent.GetObjectTeam(attacker);
                if (attackerBody)
                {
                    attackerMaster = attackerBody.master;
                }
            }
            if (victim)
            {
                victimBody = victim.body;
                if (victimBody)
                {
                    victimMaster = victimBody.master;
                    victimIsElite = victimBody.isElite;
                }
            }
        }
    }
}
