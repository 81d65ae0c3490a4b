// Stand-in for the game: the elite definition (an elite's affix equipment).
using UnityEngine;

namespace RoR2
{
    public class EliteDef : ScriptableObject
    {
        public EquipmentDef eliteEquipmentDef;
    }
}
