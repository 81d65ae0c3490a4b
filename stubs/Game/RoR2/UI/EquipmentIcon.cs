// Stand-in for the game: the HUD icon of an equipment slot and the display data it shows.
using UnityEngine;

namespace RoR2.UI
{
    public class EquipmentIcon : MonoBehaviour
    {
        // The inventory whose equipment the icon shows.
        public Inventory targetInventory;

        // Whether the icon shows the inventory's alternate equipment slot.
        public bool displayAlternateEquipment;

        public struct DisplayData
        {
            public bool hideEntireDisplay;
        }
    }
}
