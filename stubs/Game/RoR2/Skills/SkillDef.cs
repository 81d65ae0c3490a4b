// Stand-in for the game: the definition of a skill.
using UnityEngine;

namespace RoR2.Skills
{
    public class SkillDef : ScriptableObject
    {
        public float baseRechargeInterval;
        public int stockToConsume = 1;
    }
}
