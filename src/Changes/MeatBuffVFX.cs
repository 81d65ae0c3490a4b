/*
 * Holds one public TemporaryVisualEffect reference and has no behaviour of its own.
 */
using RoR2;
using UnityEngine;
using GalvoVel.Modules;


namespace GalvoVel.Changes
{
    public class MeatBuffVFX : MonoBehaviour
    {
        public TemporaryVisualEffect effect;
    }
}
