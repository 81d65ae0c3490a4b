/*
 * Declares a private Xoroshiro128Plus field in the nested BossItemChanges partial class.
 */
using Mono.Cecil.Cil;
using MonoMod.Cil;
using RoR2;
using UnityEngine;

namespace GalvoVel.Changes
{
    public partial class BaseItemChanges
    {
        public partial class BossItemChanges
        {
            private Xoroshiro128Plus rng;
        }
    }
}
