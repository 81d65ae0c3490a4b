// Stand-in for the game: a master's inventory of items and equipment, and the item transformations on it.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.Networking;

namespace RoR2
{
    /// <summary>Why an item turned into another (recorded with the transformation).</summary>
    public enum ItemTransformationTypeIndex
    {
        Default,
        TriggeredOncePerBody,
        TriggeredOncePerRun,
        DoNotProcOnRepeatInfection,
        TransferPermanentItems
    }

    /// <summary>Where a piece of equipment is held: a slot, and a set within the slot.</summary>
    public struct EquipmentLocation : IEquatable<EquipmentLocation>
    {
        public byte slot;
        public byte set;

        public EquipmentLocation(byte slot, byte set)
        {
            this.slot = slot;
            this.set = set;
        }

        public bool Equals(EquipmentLocation other) => slot == other.slot && set == other.set;

        public override bool Equals(object obj) => obj is EquipmentLocation other && Equals(other);

        public override int GetHashCode() => (slot << 8) | set;
    }

    /// <summary>One held piece of equipment: which, when its charge is ready, and how many charges it has.</summary>
    public struct EquipmentState
    {
        public static readonly EquipmentState empty = new EquipmentState(EquipmentIndex.None, Run.FixedTimeStamp.negativeInfinity, 0, false);

        public readonly EquipmentIndex equipmentIndex;
        public readonly Run.FixedTimeStamp chargeFinishTime;
        public readonly byte charges;
        public readonly bool expires;

        public EquipmentState(EquipmentIndex equipmentIndex, Run.FixedTimeStamp chargeFinishTime, byte charges, bool expires)
        {
            this.equipmentIndex = equipmentIndex;
            this.chargeFinishTime = chargeFinishTime;
            this.charges = charges;
            this.expires = expires;
        }

        public EquipmentDef equipmentDef => EquipmentCatalog.GetEquipmentDef(equipmentIndex);
    }

    /// <summary>A set of equipment indexes (filled with a collection initializer).</summary>
    public class EquipmentMask : IEnumerable<EquipmentIndex>
    {
        private readonly HashSet<EquipmentIndex> indexes = new HashSet<EquipmentIndex>();

        public void Add(EquipmentIndex equipmentIndex) => indexes.Add(equipmentIndex);

        public bool Has(EquipmentIndex equipmentIndex) => indexes.Contains(equipmentIndex);

        public IEnumerator<EquipmentIndex> GetEnumerator() => indexes.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }

    public class Inventory : NetworkBehaviour
    {
        /// <summary>Turns up to maxToTransform of one item into as many of another.</summary>
        public struct ItemTransformation
        {
            /// <summary>An item and how many of it moved.</summary>
            public struct ItemAndCount
            {
                public ItemIndex itemIndex;
                public int count;
            }

            /// <summary>What a transformation did.</summary>
            public struct TryTransformResult
            {
                public ItemAndCount takenItem;
                public ItemAndCount givenItem;
                public int totalTransformed;
                public ItemTransformationTypeIndex transformationType;
            }

            /// <summary>Raised on the server after each transformation that moved items.</summary>
            public static event Action<TryTransformResult> onItemTransformedServerGlobal;

            public ItemIndex originalItemIndex;
            public ItemIndex newItemIndex;
            public int minToTransform;
            public int maxToTransform;
            public ItemTransformationTypeIndex transformationType;
            public bool doNotSendNotification;

            /// <summary>
            /// Takes min(held, maxToTransform) of the original item and gives as many of the new one; fails (moving nothing)
            /// when that is fewer than minToTransform (at least 1).
            /// </summary>
            public bool TryTransform(Inventory inventory, out TryTransformResult result)
            {
                result = default;
                if (!inventory || originalItemIndex == ItemIndex.None)
                {
                    return false;
                }
                int count = Math.Min(inventory.GetItemCountPermanent(originalItemIndex), maxToTransform);
                if (count < Math.Max(1, minToTransform))
                {
                    return false;
                }
                inventory.RemoveItemPermanent(originalItemIndex, count);
                if (newItemIndex != ItemIndex.None)
                {
                    inventory.GiveItemPermanent(newItemIndex, count);
                }
                result = new TryTransformResult
                {
                    takenItem = new ItemAndCount { itemIndex = originalItemIndex, count = count },
                    givenItem = new ItemAndCount { itemIndex = newItemIndex, count = newItemIndex != ItemIndex.None ? count : 0 },
                    totalTransformed = count,
                    transformationType = transformationType
                };
                if (!doNotSendNotification && newItemIndex != ItemIndex.None)
                {
                    CharacterMaster master = inventory.GetComponent<CharacterMaster>();
                    if (master)
                    {
                        CharacterMasterNotificationQueue.PushItemTransformNotification(master, originalItemIndex, newItemIndex, CharacterMasterNotificationQueue.TransformationType.Default);
                    }
                }
                if (NetworkServer.active)
                {
                    onItemTransformedServerGlobal?.Invoke(result);
                }
                return true;
            }
        }

        /// <summary>What FindBestEquipmentLocationOrCurrent looks for.</summary>
        public struct EquipmentLocationQueryArgs
        {
            /// <summary>Only locations holding one of these (null: any equipment).</summary>
            public EquipmentMask equipmentWhitelist;
            public bool allowOccupied;
            public bool allowEmpty;
            /// <summary>Look at every slot, not only the active one.</summary>
            public bool searchAllSlots;
        }

        /// <summary>Raised (with the inventory) after any inventory's contents change.</summary>
        public static event Action<Inventory> onInventoryChangedGlobal;

        /// <summary>Raised after this inventory's contents change.</summary>
        public event Action onInventoryChanged;

        private Dictionary<ItemIndex, int> itemStacks = new Dictionary<ItemIndex, int>();
        private Dictionary<EquipmentLocation, EquipmentState> equipmentStates = new Dictionary<EquipmentLocation, EquipmentState>();

        /// <summary>Health gained from Infusion kills.</summary>
        public uint infusionBonus;

        public byte activeEquipmentSlot;

        public EquipmentLocation activeEquipmentLocation => new EquipmentLocation(activeEquipmentSlot, 0);

        public EquipmentIndex currentEquipmentIndex => GetEquipment(activeEquipmentLocation).equipmentIndex;

        private void Awake()
        {
            // A copy made by Instantiate starts with the original's contents, in collections of its own.
            itemStacks = new Dictionary<ItemIndex, int>(itemStacks);
            equipmentStates = new Dictionary<EquipmentLocation, EquipmentState>(equipmentStates);
        }

        #region Items

        public int GetItemCountPermanent(ItemIndex itemIndex) => itemStacks.TryGetValue(itemIndex, out int count) ? count : 0;

        /// <summary>The count that counts for the item's effects: every item held here is held permanently.</summary>
        public int GetItemCountEffective(ItemIndex itemIndex) => GetItemCountPermanent(itemIndex);

        public int GetItemCountEffective(ItemDef itemDef) => itemDef ? GetItemCountEffective(itemDef.itemIndex) : 0;

        public int GetItemCount(ItemIndex itemIndex) => GetItemCountPermanent(itemIndex);

        public int GetItemCount(ItemDef itemDef) => itemDef ? GetItemCount(itemDef.itemIndex) : 0;

        public void GiveItemPermanent(ItemIndex itemIndex, int count = 1)
        {
            if (itemIndex == ItemIndex.None || count <= 0)
            {
                return;
            }
            itemStacks[itemIndex] = GetItemCountPermanent(itemIndex) + count;
            HandleInventoryChanged();
        }

        public void GiveItemPermanent(ItemDef itemDef, int count = 1)
        {
            if (itemDef)
            {
                GiveItemPermanent(itemDef.itemIndex, count);
            }
        }

        public void GiveItem(ItemDef itemDef, int count = 1) => GiveItemPermanent(itemDef, count);

        public void RemoveItemPermanent(ItemIndex itemIndex, int count = 1)
        {
            int held = GetItemCountPermanent(itemIndex);
            if (itemIndex == ItemIndex.None || count <= 0 || held == 0)
            {
                return;
            }
            int left = Math.Max(0, held - count);
            if (left == 0)
            {
                itemStacks.Remove(itemIndex);
            }
            else
            {
                itemStacks[itemIndex] = left;
            }
            HandleInventoryChanged();
        }

        public void RemoveItemPermanent(ItemDef itemDef, int count = 1)
        {
            if (itemDef)
            {
                RemoveItemPermanent(itemDef.itemIndex, count);
            }
        }

        public void RemoveItem(ItemDef itemDef, int count = 1) => RemoveItemPermanent(itemDef, count);

        /// <summary>Gives this inventory the items of another (its equipment is not copied).</summary>
        public void CopyItemsFrom(Inventory other)
        {
            if (!other)
            {
                return;
            }
            foreach (var pair in other.itemStacks)
            {
                itemStacks[pair.Key] = GetItemCountPermanent(pair.Key) + pair.Value;
            }
            HandleInventoryChanged();
        }

        #endregion

        #region Equipment

        public EquipmentState GetEquipment(EquipmentLocation location) =>
            equipmentStates.TryGetValue(location, out EquipmentState state) ? state : EquipmentState.empty;

        public EquipmentState GetEquipment(ref EquipmentLocation location) => GetEquipment(location);

        public EquipmentState GetActiveEquipment() => GetEquipment(activeEquipmentLocation);

        public void SetEquipment(EquipmentState equipmentState, EquipmentLocation location)
        {
            if (equipmentState.equipmentIndex == EquipmentIndex.None)
            {
                equipmentStates.Remove(location);
            }
            else
            {
                equipmentStates[location] = equipmentState;
            }
            HandleInventoryChanged();
        }

        public void SetEquipment(ref EquipmentState equipmentState, ref EquipmentLocation location) => SetEquipment(equipmentState, location);

        /// <summary>Puts the equipment, fully charged, in the given location.</summary>
        public void SetEquipmentIndex(EquipmentIndex equipmentIndex, EquipmentLocation location)
        {
            SetEquipment(new EquipmentState(equipmentIndex, Run.FixedTimeStamp.now, 1, false), location);
        }

        /// <summary>Puts the equipment, fully charged, in the active slot, in place of what was there (the flag says it replaces it).</summary>
        public void SetEquipmentIndex(EquipmentIndex equipmentIndex, bool isRemovingOrReplacing)
        {
            SetEquipmentIndex(equipmentIndex, activeEquipmentLocation);
        }

        public bool HasEquipment(EquipmentIndex equipmentIndex)
        {
            if (equipmentIndex == EquipmentIndex.None)
            {
                return false;
            }
            foreach (EquipmentState state in equipmentStates.Values)
            {
                if (state.equipmentIndex == equipmentIndex)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The first location that fits the query (slots in order, then sets), or the active one if none does.</summary>
        public EquipmentLocation FindBestEquipmentLocationOrCurrent(EquipmentLocationQueryArgs args)
        {
            var candidates = new List<EquipmentLocation>();
            if (args.searchAllSlots)
            {
                candidates.AddRange(equipmentStates.Keys);
                candidates.Sort((a, b) => a.slot != b.slot ? a.slot.CompareTo(b.slot) : a.set.CompareTo(b.set));
                if (!candidates.Contains(activeEquipmentLocation))
                {
                    candidates.Insert(0, activeEquipmentLocation);
                }
            }
            else
            {
                candidates.Add(activeEquipmentLocation);
            }
            foreach (EquipmentLocation location in candidates)
            {
                EquipmentIndex held = GetEquipment(location).equipmentIndex;
                bool empty = held == EquipmentIndex.None;
                if (empty ? !args.allowEmpty : !args.allowOccupied)
                {
                    continue;
                }
                if (!empty && args.equipmentWhitelist != null && !args.equipmentWhitelist.Has(held))
                {
                    continue;
                }
                return location;
            }
            return activeEquipmentLocation;
        }

        /// <summary>Uses up charges of the equipment at the location.</summary>
        public void DeductEquipmentCharges(ref EquipmentLocation location, int deduction)
        {
            EquipmentState state = GetEquipment(location);
            if (state.equipmentIndex == EquipmentIndex.None)
            {
                return;
            }
            byte charges = (byte)Math.Max(0, state.charges - deduction);
            SetEquipment(new EquipmentState(state.equipmentIndex, state.chargeFinishTime, charges, state.expires), location);
        }

        /// <summary>Brings the active equipment's next charge closer by the given seconds.</summary>
        public void DeductActiveEquipmentCooldown(float seconds)
        {
            EquipmentState state = GetActiveEquipment();
            if (state.equipmentIndex == EquipmentIndex.None)
            {
                return;
            }
            SetEquipment(new EquipmentState(state.equipmentIndex, state.chargeFinishTime - seconds, state.charges, state.expires), activeEquipmentLocation);
        }

        /// <summary>The factor on equipment cooldowns from the items held: no stock item changes it in the stand-in, so it is 1.</summary>
        public float CalculateEquipmentCooldownScale() => 1f;

        #endregion

        private void HandleInventoryChanged()
        {
            onInventoryChanged?.Invoke();
            onInventoryChangedGlobal?.Invoke(this);
        }
    }
}
