// Stand-in for the game: the equipment definition and its index.
using UnityEngine;

namespace RoR2
{
    public enum EquipmentIndex
    {
        None = -1
    }

    public class EquipmentDef : ScriptableObject
    {
        public EquipmentIndex equipmentIndex = EquipmentIndex.None;
        public float cooldown;
        public string nameToken;
        public string pickupToken;
        public string descriptionToken;
    }
}
