/*
 * Adds three static configuration entries to the partial Main class: a bool, seepingEnable, and
 * two floats, seepingChance and seepingChanceStack.
 */
using BepInEx;
using RoR2;
using UnityEngine;
using BepInEx.Configuration;

namespace GalvoVel.Changes
{
    public partial class Main
    {
        public static ConfigEntry<bool> seepingEnable { get; set; }
        public static ConfigEntry<float> seepingChance { get; set; }
        public static ConfigEntry<float> seepingChanceStack { get; set; }
    }
}
