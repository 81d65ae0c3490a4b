// Stand-in for the game: the AI of a master (BaseAI) and the skill drivers that tell it when to use which skill.
using UnityEngine;

namespace RoR2.CharacterAI
{
    public class BaseAI : MonoBehaviour
    {
    }

    public class AISkillDriver : MonoBehaviour
    {
        public string customName;
        public float minDistance;
        public float maxDistance;
        public bool requireSkillReady;
        public bool shouldSprint;
        public bool resetCurrentEnemyOnNextDriverSelection;
        public bool activationRequiresTargetLoS;
        public bool selectionRequiresTargetLoS;
        public bool selectionRequiresAimTarget;
    }
}
