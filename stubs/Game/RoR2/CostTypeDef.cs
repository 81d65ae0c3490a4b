// Stand-in for the game: the kinds of cost a purchase can have, and what a payment works on.
using UnityEngine;

namespace RoR2
{
    public enum CostTypeIndex
    {
        None,
        Money,
        PercentHealth
    }

    public class CostTypeDef
    {
        // A purchase being paid: who pays, and what was bought.
        public class PayCostContext
        {
            public CharacterMaster activatorMaster;
            public GameObject purchasedObject;
        }
    }
}
