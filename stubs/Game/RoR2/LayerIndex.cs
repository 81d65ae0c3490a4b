// Stand-in for the game: the physics layers the game puts its objects on, each with its layer mask.
using UnityEngine;

namespace RoR2
{
    public struct LayerIndex
    {
        public static readonly LayerIndex world = new LayerIndex(11);
        public static readonly LayerIndex entityPrecise = new LayerIndex(22);
        public static readonly LayerIndex noCollision = new LayerIndex(26);

        public readonly int intVal;

        public LayerIndex(int intVal)
        {
            this.intVal = intVal;
        }

        // The mask that selects this layer only.
        public LayerMask mask => 1 << intVal;
    }
}
