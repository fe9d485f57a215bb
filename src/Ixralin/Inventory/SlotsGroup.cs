using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Gamekit2D;
using Ixralin.ItemEffects;

namespace Ixralin.Inventory
{
    /// <summary>
    /// An ordered list of inventory slots kept sorted by priority, highest first, with a fixed slot
    /// limit.
    /// </summary>
    public class SlotsGroup
    {
        /// <summary>
        /// Slot data
        /// </summary>
        public List<SlotData> slots_ { get; private set; }

        /// <summary>
        /// Name for this group
        /// </summary>
        string name_;

        /// <summary>
        /// Maximum slot allowed
        /// </summary>
        int max_slots_;

        public SlotsGroup(string name, int max)
        {
            name_ = name;
            max_slots_ = max;

            slots_ = new List<SlotData>();
        }

        /// <summary>
        /// Removing item from inventory event
        /// </summary>
        public event System.Action<string, int> OnRemovedItem;

        /// <summary>
        /// Adding item to inventory event
        /// </summary>
        public event System.Action<string, int> OnAddedItem;

        /// <summary>
        /// Get elements count
        /// </summary>
        public int Count => slots_.Count;

        /// <summary>
        /// Clear inventory
        /// </summary>
        public void Clear()
        {
            slots_.Clear();
        }

        /// <summary>
        /// Create slots from saved data
        /// </summary>
        /// <param name="slots">Stored slots</param>
        public void LoadSlots(List<SlotData> slots)
        {
            // Takes the list itself, not a copy; changes made by the caller show up here.
            slots_ = slots;
        }

        /// <summary>
        /// Put new item
        /// </summary>
        /// <param name="key">Element key access</param>
        /// <param name="amount">Element amount</param>
        /// <param name="new_pos">Position of the new slot</param>
        /// <returns>Whether element can be allocated or not</returns>
        public bool Add(string key, int amount, out int new_pos)
        {
            List<SlotData> slots = new List<SlotData>(slots_);
            new_pos = 0;

            // A unique item always gets its own slot holding the full amount.
            if (ItemManager.IsUnique(key))
            {   // Unique element
                // It takes a free slot: with max 10, a unique item fails once there are 10 slots.
                if (Count < max_slots_)
                {
                    new_pos = 0;
                    if (slots.Count > 0)
                    {
                        // Walks back from the end past lower-priority slots; new items go after
                        // equal priorities. Example: priorities [5,3,1] and a new 3 gives position
                        // 2.
                        new_pos = slots.Count;
                        int priority = ItemManager.GetPriority(key);
                        while (0 < new_pos)
                        {
                            if (ItemManager.GetPriority(slots[new_pos - 1].key) >= priority)
                            {
                                break;
                            }
                            --new_pos;
                        }
                    }
                    slots.Insert(new_pos, new SlotData(key, amount));
                }
                else
                {
                    return false;
                }
            }
            else
            {   // Stacked element
                int pending = amount;

                // Have one key in some slot
                for (int i = Count - 1; i >= 0; --i)
                {
                    if (slots[i].key == key)
                    {   // Adding space into steaked object
                        // Fills up to the per-slot maximum. Example: max 10, slot has 7, adding 5
                        // adds 3 and leaves 2 pending.
                        int count = System.Math.Min(pending, ItemManager.GetMaxBySlot(key) - slots[i].amount);
                        // SlotData is a class shared with slots_, so the copy's slot gets a new
                        // object; a later failure leaves slots_ as it was.
                        slots[i] = new SlotData(key, slots[i].amount + count) { seen = slots[i].seen };

                        pending -= count;
                        break;
                    }
                }

                Stack<SlotData> newSlots = new Stack<SlotData>();

                // Splits the rest into full slots. Example: max 10 and 25 pending gives 10, 10, 5.
                while (pending > 0)
                {
                    // Empty slots
                    if (slots.Count + newSlots.Count < max_slots_)
                    {   // Reserving items
                        int count = System.Math.Min(ItemManager.GetMaxBySlot(key), pending);
                        newSlots.Push(new SlotData(key, count));
                        pending -= count;
                    }
                    else
                    {   // No space in inventory for more item
                        // Returns before slots_ is replaced, so pending slots are dropped.
                        return false;
                    }
                }

                // New slots after ordering by type first, priority after
                if (slots.Count > 0)
                {
                    new_pos = slots.Count;
                    int priority = ItemManager.GetPriority(key);
                    while (0 < new_pos)
                    {
                        if (ItemManager.GetPriority(slots[new_pos - 1].key) >= priority)
                        {
                            break;
                        }
                        --new_pos;
                    }
                }

                // All new slots go in at one position, so stacks of this key stay next to each
                // other.
                while (newSlots.Count > 0)
                {
                    slots.Insert(new_pos, newSlots.Pop());
                }
            }

            slots_ = slots;

            // Ok
            OnAddedItem?.Invoke(key, amount);

            return true;
        }

        /// <summary>
        /// Use item from inventory by slot (Consumibles are removed while removabe are swap equiped)
        /// </summary>
        /// <param name="slot_index">Slot index</param>
        /// <param name="listener">Item effects listener</param>
        /// <returns>Whether item was removed or not</returns>
        public bool UseItemBySlot(int slot_index, IItemEffectListener listener)
        {
            string key = GetSlot(slot_index);

            // Used before it is removed, so the effect still sees the key while it runs.
            ItemManager.Use(key, listener);
            if (ItemManager.ConsumeWhenUse(key))
            {
                RemoveBySlot(slot_index);
            }

            return true;
        }

        /// <summary>
        /// Remove by slot key
        /// </summary>
        /// <param name="key">Element key</param>
        /// <param name="amount">Element amount to remove</param>
        /// <returns>Amount of removed items</returns>
        public int RemoveByKey(string key, int amount = 1)
        {
            int pending = amount;

            // Going backwards keeps the lower indices valid after RemoveAt.
            for (int i = Count - 1; i >= 0; --i)
            {
                if (slots_[i].key == key)
                {   // Removing space into steaked object
                    int count = System.Math.Min(pending, slots_[i].amount);
                    slots_[i].Decrease(count);
                    pending -= count;

                    if (slots_[i].amount == 0)
                    {
                        slots_.RemoveAt(i);
                    }
                }
            }

            int removed = amount - pending;

            OnRemovedItem?.Invoke(key, removed);

            return removed;
        }

        /// <summary>
        /// Remove item by slot
        /// </summary>
        /// <param name="slot_index">Slot index</param>
        /// <param name="amount">Element amount to remove</param>
        public void RemoveBySlot(int slot_index, int amount = 1)
        {
            int removed = System.Math.Min(slots_[slot_index].amount, amount);
            string key = slots_[slot_index].key;

            slots_[slot_index].Decrease(removed);

            // Remove item/s out of limits dependig on how it was stacked
            if (slots_[slot_index].amount <= 0)
            {
                slots_.RemoveAt(slot_index);
            }

            OnRemovedItem?.Invoke(key, removed);
        }

        /// <summary>
        /// Removes the whole slot and reports its full amount.
        /// </summary>
        public void ClearSlot(int slot_index)
        {
            OnRemovedItem?.Invoke(slots_[slot_index].key, slots_[slot_index].amount);
            slots_.RemoveAt(slot_index);
        }

        /// <summary>
        /// Get the key of a slot by its index
        /// </summary>
        /// <param name="index">Slot index</param>
        /// <returns>Slot key</returns>
        public string GetSlot(int index)
        {
            return slots_[index].key;
        }

        /// <summary>
        /// Get the key of a slot by its index
        /// </summary>
        /// <param name="index">Slot index</param>
        /// <param name="amount">Slot amount of the returned key element</param>
        /// <returns>Slot key</returns>
        public string GetSlot(int index, out int amount)
        {
            amount = slots_[index].amount;
            return GetSlot(index);
        }

        /// <summary>
        /// Whether the slot was seen or not
        /// </summary>
        /// <param name="index">Slot index</param>
        /// <returns></returns>
        public bool IsSlotSeen(int index)
        {
            return slots_[index].seen;
        }

        /// <summary>
        /// Mark when the slot has been seen
        /// </summary>
        /// <param name="index">Slot index</param>
        public void SetSlotSeen(int index)
        {
            slots_[index].seen = true;
        }

        /// <summary>
        /// Debug information
        /// </summary>
        public void Dump()
        {
            Debug.LogFormat("::{0}::", name_);
            for (int i = 0; i < Count; ++i)
            {
                int amount;
                string key = GetSlot(i, out amount);
                Debug.LogFormat("{0}: {1} x {2}", i, key, amount);
            }
        }
    }

    /// <summary>
    /// One inventory slot: the item key, how many it holds, and whether the player has seen it.
    /// </summary>
    public class SlotData
    {
        public string key;
        public int amount;
        public bool seen;

        /// <summary>
        /// Parameterless constructor, probably for restoring saved slots.
        /// </summary>
        public SlotData()
        {
        }

        public SlotData(string key, int amount)
        {
            this.key = key;
            this.amount = amount;
            seen = false;
        }

        public void Increase(int amount)
        {
            this.amount += amount;
        }

        public void Decrease(int amount)
        {
            // The amount is not floored at zero; callers cap how much they remove.
            Increase(-amount);
        }
    };
}
