// Stand-in for the game: the index of a pickup (an item or equipment that can drop), and a pickup as dropped.
using System;

namespace RoR2
{
    public readonly struct PickupIndex : IEquatable<PickupIndex>
    {
        // Kept one above the index, so that a default PickupIndex is none.
        private readonly int valuePlusOne;

        internal PickupIndex(int value) => valuePlusOne = value + 1;

        public static readonly PickupIndex none = new PickupIndex(-1);

        internal int value => valuePlusOne - 1;

        public static bool operator ==(PickupIndex a, PickupIndex b) => a.valuePlusOne == b.valuePlusOne;

        public static bool operator !=(PickupIndex a, PickupIndex b) => a.valuePlusOne != b.valuePlusOne;

        public bool Equals(PickupIndex other) => valuePlusOne == other.valuePlusOne;

        public override bool Equals(object obj) => obj is PickupIndex other && Equals(other);

        public override int GetHashCode() => valuePlusOne;

        public override string ToString() => "PickupIndex(" + value + ")";
    }

    public struct UniquePickup
    {
        public PickupIndex pickupIndex;
        // Above zero for a temporary item: how much of it decays.
        public float decayValue;

        public UniquePickup(PickupIndex pickupIndex)
        {
            this.pickupIndex = pickupIndex;
            decayValue = 0f;
        }

        public bool isTempItem => decayValue > 0f;

        public UniquePickup WithPickupIndex(PickupIndex newPickupIndex)
        {
            UniquePickup copy = this;
            copy.pickupIndex = newPickupIndex;
            return copy;
        }

        // True when there is a pickup (e.g. `controller?.pickup` of a present controller) and it names one.
        public static implicit operator bool(UniquePickup? pickup) => pickup.HasValue && pickup.Value.pickupIndex != PickupIndex.none;
    }
}
