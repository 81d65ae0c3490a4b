// Stand-in for the game: the vine orb, which carries debuffs from one body on to another.
using System.Collections.Generic;
using UnityEngine;

namespace RoR2.Orbs
{
    public class VineOrb : Orb
    {
        // One debuff the orb carries: which buff, how many stacks, timed or not, and who is credited with it.
        public struct SplitDebuffInformation
        {
            public GameObject attacker;
            public CharacterMaster attackerMaster;
            public BuffIndex index;
            public bool isTimed;
            public float duration;
            public int count;
        }

        public List<SplitDebuffInformation> splitDebuffInformation = new List<SplitDebuffInformation>();

        // The target's body gets each debuff the orb carries.
        public override void OnArrival()
        {
            CharacterBody body = target && target.healthComponent ? target.healthComponent.body : null;
            if (!body)
            {
                return;
            }
            foreach (SplitDebuffInformation debuff in splitDebuffInformation)
            {
                for (int i = 0; i < debuff.count; i++)
                {
                    if (debuff.isTimed)
                    {
                        body.AddTimedBuff(debuff.index, debuff.duration);
                    }
                    else
                    {
                        body.AddBuff(debuff.index);
                    }
                }
            }
        }
    }
}
