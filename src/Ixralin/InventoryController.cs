using UnityEngine;
using UnityEngine.Events;
using System.Collections.Generic;
using Gamekit2D;
using System;

namespace Ixralin
{
	public class InventoryController : MonoBehaviour, IScenePersister
	{
		/// <summary>
		/// Save payload; the slot lists are saved next to the item table, and loading takes both as
		/// given without checking that they agree.
		/// </summary>
		public class MyData
		{
			public Dictionary<string, InventoryItemData> InventoryItems;
			public string EquippedItem;
			public List<Inventory.SlotData> CommonSlots;
			public List<Inventory.SlotData> KeySlots;
			public List<Inventory.SlotData> NoteSlots;
		}

		/// <summary>
		/// Aggregate count per key across all slot groups; the slot groups keep it updated through
		/// their add and remove events.
		/// </summary>
		private Dictionary<string, InventoryItemData> m_InventoryItems = new Dictionary<string, InventoryItemData>();  //InventoryItemData is the class describing one entry.

		public Inventory.SlotsGroup CommonSlots;
		public Inventory.SlotsGroup KeySlots;
		public Inventory.SlotsGroup NoteSlots;

		public int MaxCommonItems = 10;
		public int MaxKeyItems = 100;
		public int MaxDocuments = 100;

		[SerializeField] private Transform SpawnItemsTransform;
		
		private IInventoryListener listener_;

		private string m_EquippedItem = "";    //Support only one Equiped item

		public string DATA_TAG = "";

		public Inventory.SlotsGroup[] AllSlotsGroups => new[] {CommonSlots, KeySlots, NoteSlots};

		public void SetListener(IInventoryListener listener)
		{
			listener_ = listener;
		}
		/// <summary>
		/// Slot groups are created here from the Max values, so changes to those values after Awake
		/// do not resize them.
		/// </summary>
		void Awake()
		{
			CommonSlots = new Inventory.SlotsGroup("COMMON", MaxCommonItems);
			KeySlots = new Inventory.SlotsGroup("KEY", MaxKeyItems);
			NoteSlots = new Inventory.SlotsGroup("NOTES", MaxDocuments);
			
			foreach (var slot in AllSlotsGroups)
			{
				slot.OnAddedItem += (name, amount) => { AddItemInternal(name, amount); };
				slot.OnRemovedItem += (name, amount) => { RemoveItemInternal(name, amount); };
			}
		}

		private Inventory.SlotsGroup GetSlot(string key)
		{
			switch (ItemManager.GetCategory(key))
			{
				case ItemManager.ItemCategory.Common: return CommonSlots;
				case ItemManager.ItemCategory.Key: return KeySlots;
				case ItemManager.ItemCategory.Note: return NoteSlots;
				default: return null;
			}
		}

		[ContextMenu("Dump")]
		public void Dump()
		{
			Debug.Log("--Items--");
			foreach (var kvp in m_InventoryItems)
			{
				Debug.Log(kvp.Key + ": x" + kvp.Value.amount);
			}
			
			foreach (var slot in AllSlotsGroups)
			{
				slot.Dump();
			}
		}
		
		public Type GetMonobehaviour<Type>(string item_name) where Type : class
		{
			if (m_InventoryItems.TryGetValue(item_name, out InventoryItemData item_data))
			{
				return item_data.GetMonoBehaviour() as Type;
			}
			return default;
		}
		
		//OnEnable / OnDisable will handle registration with the PersistentDataManager.
		void OnEnable()
		{
			PersistentDataManager.RegisterScenePersister(this);
		}

		void OnDisable()
		{
			PersistentDataManager.UnregisterScenePersister(this);
		}
		
		//Control item management, add and remove. Item have a unique ID 
		public bool AddItem(string key, int amount = 1)
		{
			bool result = false;
			
			// A negative amount is turned into a removal and reported as success whatever was
			// actually removed.
			if (amount < 0)
			{
				RemoveItem(key, -amount);
				result = true;
			}
			else if (!ItemManager.ExistsItem(key))
			{
				Debug.LogError("Trying to add [" + key + "] such doesn't exist!");
			}
			else
			{
				// Weapons and Reports are unique: a second copy is refused.
				if (ItemManager.IsUnique(key) && HasItem(key))
				{
					return false;
				}
				
				var slot = GetSlot(key);
				if (slot == null)
				{
					AddItemInternal(key, amount);
					result = true;
				}
				else
				{
					result = slot.Add(key, amount, out _);
				}
				
			}
			
			return result;
		}

		private void AddItemInternal(string name, int amount)
		{
			// If we don't have it, create a new entry. Else just add it.
			if (!m_InventoryItems.ContainsKey(name))
			{
				var itemData = new InventoryItemData();
				
				itemData.amount = amount;
				
				SetItemMonoBehaviour(itemData, name);

				m_InventoryItems.Add(name, itemData);
				EquipWheneverFirstEquip(name);
			}
			else
			{
				m_InventoryItems[name].amount += amount;
			}
		}

		/// <summary>
		/// Auto-equips only when nothing is equipped and the new item is the sole equippable item
		/// held.
		/// </summary>
		private void EquipWheneverFirstEquip(string new_item)
		{
			if (string.IsNullOrEmpty(m_EquippedItem) && ItemManager.IsEquippable(new_item))
			{
				// check if no other equippable item is in inventory
				foreach (var item_key in m_InventoryItems.Keys)
				{
					if (item_key != new_item && ItemManager.IsEquippable(item_key))
					{
						return;
					}
				}
				
				EquipItem(new_item);
			}
		}
		private void SetItemMonoBehaviour(InventoryItemData itemData, string name)
		{
			var mono_prefab = ItemManager.GetPrefab(name);
			if (mono_prefab != null)
				itemData.SetMonoBehaviour(Instantiate(mono_prefab, SpawnItemsTransform));
		}

		//Remove item from inventory. amount is an optional parameter.
		//return how many were removed
		public int RemoveItem(string key, int amount = 1)
		{
			if (!ItemManager.ExistsItem(key))
			{
				Debug.LogErrorFormat("Trying to remove [{0}] such doesn't exist!", key);
				return 0;
			}
			
			var slot = GetSlot(key);
			if (slot == null)
			{
				return RemoveItemInternal(key, amount);
			}
			else
			{
				return slot.RemoveByKey(key, amount);
			}
		}

		public string GetItemStatus(string key)
		{
			if (m_InventoryItems.TryGetValue(key, out var item_data))
			{
				return item_data.GetStatus();
			}
			return "";
		}

		public bool IsItemEquipped(string key)
		{
			return m_EquippedItem == key;
		}

		protected int RemoveItemInternal(string key, int amount)
		{
			int removed_amount = 0;
			
			if (m_InventoryItems.ContainsKey(key))
			{
				// Reports at most what was held; the count may go negative, but the entry is then
				// removed.
				removed_amount = System.Math.Min(amount, m_InventoryItems[key].amount);
				m_InventoryItems[key].amount -= amount;

				// Reaching zero removes the entry, destroys its spawned object and clears the
				// equip if it was this item.
				if (m_InventoryItems[key].amount <= 0)
				{
					//if we end up with no more item, we need to remove the entry altogether, and destroy the monobehaviour associated if exists
					// An equipped item is unequipped first, so the listener lets go of its object.
					if (m_EquippedItem == key)
					{
						NotifyUnequip();
					}
					if (m_InventoryItems[key].GetMonoBehaviour())
					{
						Destroy(m_InventoryItems[key].GetMonoBehaviour().gameObject);
					}

					m_InventoryItems.Remove(key);

					if (m_EquippedItem == key)
					{
						m_EquippedItem = "";
					}
				}
			}

			return removed_amount;
		}

		public bool HasItem(string key, int amount = 1)
		{
			if (m_InventoryItems.ContainsKey(key) && m_InventoryItems[key].amount >= amount)
			{
				return true;
			}
			return false;
		}

		public bool HasEquipped(string key)
		{
			return (key != "") && (key == m_EquippedItem);
		}

		public bool UseItem(string key, IItemEffectListener listener)
		{
			if (m_InventoryItems.ContainsKey(key))
			{
				//if we use it succesfully, we make it disappear from the inventory by removing it once
				ItemManager.Use(key, listener);
				
				// The item is consumed right after Use starts, without waiting for the listener to
				// report resolution.
				if (ItemManager.ConsumeWhenUse(key))
				{
					RemoveItem(key);
				}

				return true;
			}
			return false;
		}

		//Control the set of item equiped. Support simply equiping and unequiping
		public bool EquipItem(string key)
		{
			// if already equipped or if we don't have it, return
			if ((m_EquippedItem == key) || !m_InventoryItems.ContainsKey(key)) return false;

			m_EquippedItem = key;
			
			NotifyEquip();
			
			return true;
		}

		public bool UnequipItem(string key)
		{
			if (m_InventoryItems.ContainsKey(key) && (m_EquippedItem == key))
			{
				NotifyUnequip();

				m_EquippedItem = "";
				
				return true;
			}

			return false;
		}

		private void NotifyEquip()
		{
			if (m_EquippedItem != "")
			{
				IWeapon weapon = m_InventoryItems[m_EquippedItem].GetMonoBehaviour() as IWeapon;
				if (weapon != null)
				{
					listener_.OnEquip(weapon);
				}
			}
		}

		private void NotifyUnequip()
		{
			IWeapon weapon = m_InventoryItems[m_EquippedItem].GetMonoBehaviour() as IWeapon;
			if (weapon != null)
			{
				listener_.OnUnequip(weapon);
			}
		}
		

		/// This function checks if an item is equipped and if that item have the T monobehaviour, it will return it.
		public T GetEquip<T>()
			where T : MonoBehaviour
		{
			T t = null;

			if (m_InventoryItems.ContainsKey(m_EquippedItem))
			{
				t = m_InventoryItems[m_EquippedItem].GetMonoBehaviour() as T;
			}

			return t;
		}
		

		
		//Destroy all entry. Each is removed as by RemoveItem: its object destroyed and its equip cleared.
		public void Clear()
		{
			foreach (var key in new List<string>(m_InventoryItems.Keys)) RemoveItemInternal(key, m_InventoryItems[key].amount);
			foreach (var slot in AllSlotsGroups) slot.Clear();
		}

		//Tag the data to control where the data is to be stored in the save file.
		public string GetDataTag()
		{
			if (string.IsNullOrEmpty(DATA_TAG))
				return this.GetFullName();			//If the key is empty, we use the Transform path in the hierarchy as the key (guaranted to be unique, but is breakable if you move the object around )
			
			return DATA_TAG;
		}

		//Serialize the data. We skip the MonoBehaviour value as it's a runtime value
		public Data SaveData()
		{
			// Each entry prepares its own data before the table itself is handed to the save.
			foreach (var item_entry in m_InventoryItems)
			{
				item_entry.Value.SaveData();
			}
			
			return new Data<MyData>(new MyData()
			{
				InventoryItems = m_InventoryItems,
				EquippedItem = m_EquippedItem,
				CommonSlots = CommonSlots.slots_,
				KeySlots = KeySlots.slots_,
				NoteSlots = NoteSlots.slots_
			});
		}

		//tell how to deserialize from json
		public Data DeserializeData(Data data)
		{
			return data.Deserialize<MyData>();
		}

		public void LoadData(Data data) 
		{
			Data<MyData> asMyData = data.Cast<MyData>();

			// The loaded table replaces the current one outright; objects spawned for previous
			// entries are not destroyed here.
			m_InventoryItems = asMyData.value.InventoryItems;

			CommonSlots.LoadSlots(asMyData.value.CommonSlots);
			KeySlots.LoadSlots(asMyData.value.KeySlots);
			NoteSlots.LoadSlots(asMyData.value.NoteSlots);

			//Load would be too early usually, no levels were loaded, and no MonoBehaviour created. We create the MonoBehaviour & spawn them again
			//The catch is also necessary to know if the item isn't destroyed/hided by some other action.
			foreach (var kvp in m_InventoryItems)
			{
				SetItemMonoBehaviour(kvp.Value, kvp.Key);

				kvp.Value.LoadData();
			}
			
			// Equip is restored after the objects are respawned so NotifyEquip can find the weapon
			// component.
			m_EquippedItem = asMyData.value.EquippedItem;
		
			NotifyEquip();
		}

		public void LoadNoData()
		{ }

		void IScenePersister.PostLoad()
		{ }


		public FireWeapon FindWeaponWithAmmo(string ammoItemKey)
		{
			foreach (var kvp in m_InventoryItems)
			{
				FireWeapon fireWeapon = kvp.Value.GetMonoBehaviour() as FireWeapon;
				if (fireWeapon && fireWeapon.AmmoItemKey == ammoItemKey)
					return fireWeapon;
			}

			return null;
		}
	}
}
