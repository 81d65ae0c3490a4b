// Stand-in for the game: the run (its seed, random generators, difficulty, stage count, and run time).
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

namespace RoR2
{
    public class Run : NetworkBehaviour
    {
        /// <summary>A moment of run time (Unity's Time.time here).</summary>
        public struct FixedTimeStamp : IEquatable<FixedTimeStamp>
        {
            public readonly float t;

            public FixedTimeStamp(float t)
            {
                this.t = t;
            }

            public static FixedTimeStamp now => new FixedTimeStamp(Time.time);

            public static readonly FixedTimeStamp zero = new FixedTimeStamp(0f);

            public static readonly FixedTimeStamp negativeInfinity = new FixedTimeStamp(float.NegativeInfinity);

            public bool hasPassed => t <= Time.time;

            public static FixedTimeStamp operator +(FixedTimeStamp a, float b) => new FixedTimeStamp(a.t + b);

            public static FixedTimeStamp operator -(FixedTimeStamp a, float b) => new FixedTimeStamp(a.t - b);

            public static bool operator ==(FixedTimeStamp a, FixedTimeStamp b) => a.t == b.t;

            public static bool operator !=(FixedTimeStamp a, FixedTimeStamp b) => a.t != b.t;

            public bool Equals(FixedTimeStamp other) => t.Equals(other.t);

            public override bool Equals(object obj) => obj is FixedTimeStamp other && Equals(other);

            public override int GetHashCode() => t.GetHashCode();
        }

        /// <summary>The run being played, or null when none is.</summary>
        public static Run instance { get; private set; }

        public ulong seed;

        public int stageClearCount;

        public float difficultyCoefficient = 1f;

        /// <summary>The damage factor of attacks that belong to no team.</summary>
        public float teamlessDamageCoefficient = 1f;

        public Xoroshiro128Plus runRNG;

        public Xoroshiro128Plus treasureRng;

        /// <summary>The items and equipment that can drop in this run.</summary>
        public readonly HashSet<ItemIndex> availableItems = new HashSet<ItemIndex>();

        public readonly HashSet<EquipmentIndex> availableEquipment = new HashSet<EquipmentIndex>();

        public readonly List<PickupIndex> availableVoidTier1DropList = new List<PickupIndex>();

        public readonly List<PickupIndex> availableVoidTier2DropList = new List<PickupIndex>();

        public readonly List<PickupIndex> availableVoidTier3DropList = new List<PickupIndex>();

        public readonly List<PickupIndex> availableVoidBossDropList = new List<PickupIndex>();

        private void Awake()
        {
            SetSeed(seed);
            BuildDropTable();
        }

        // The items that can drop, and the void ones by tier, as the run builds its drop lists (every expansion is enabled here).
        private void BuildDropTable()
        {
            for (int i = 0; i < ItemCatalog.itemCount; i++)
            {
                ItemDef itemDef = ItemCatalog.GetItemDef((ItemIndex)i);
                if (itemDef.tier != ItemTier.NoTier)
                {
                    availableItems.Add(itemDef.itemIndex);
                }
                List<PickupIndex> dropList = itemDef.tier switch
                {
                    ItemTier.VoidTier1 => availableVoidTier1DropList,
                    ItemTier.VoidTier2 => availableVoidTier2DropList,
                    ItemTier.VoidTier3 => availableVoidTier3DropList,
                    ItemTier.VoidBoss => availableVoidBossDropList,
                    _ => null
                };
                dropList?.Add(PickupCatalog.FindPickupIndex(itemDef.itemIndex));
            }
        }

        private void OnEnable()
        {
            instance = this;
        }

        private void OnDisable()
        {
            if (instance == this)
            {
                instance = null;
            }
        }

        /// <summary>Seeds the run and its generators from one seed.</summary>
        public void SetSeed(ulong newSeed)
        {
            seed = newSeed;
            runRNG = new Xoroshiro128Plus(seed);
            treasureRng = new Xoroshiro128Plus(runRNG.nextUlong);
        }

        public bool IsPickupAvailable(PickupIndex pickupIndex)
        {
            PickupDef pickupDef = PickupCatalog.GetPickupDef(pickupIndex);
            if (pickupDef == null)
            {
                return false;
            }
            return (pickupDef.itemIndex != ItemIndex.None && availableItems.Contains(pickupDef.itemIndex))
                || (pickupDef.equipmentIndex != EquipmentIndex.None && availableEquipment.Contains(pickupDef.equipmentIndex));
        }

        /// <summary>A base cost scaled by the run's difficulty.</summary>
        public int GetDifficultyScaledCost(int baseCost) => (int)(baseCost * difficultyCoefficient);
    }
}
