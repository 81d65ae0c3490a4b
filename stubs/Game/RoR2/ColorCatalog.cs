// Stand-in for the game: the catalog of the game's named colors.
using UnityEngine;

namespace RoR2
{
    public static class ColorCatalog
    {
        public enum ColorIndex
        {
        }

        // The game's color table is art, which this stand-in does not have; as missing art is blank
        // here, every index gives the blank (clear) color.
        public static Color GetColor(ColorIndex colorIndex) => default;
    }
}
