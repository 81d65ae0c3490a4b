/*
 * Holds one static float configuration entry, crucifixHealReduction, on the partial Main class.
 */
using BepInEx;
using RoR2;
using UnityEngine;
using BepInEx.Configuration;

namespace GalvoVel.Changes
{
    public partial class Main
    {
		public static ConfigEntry<float> crucifixHealReduction { get; set; }
	}
}
