/*
 * Answers static queries about item definitions by searching three ItemList assets in the order
 * common, key, note, so a key listed twice resolves to the first list holding it. Awake publishes
 * a single instance that every static method reads, so those methods need that Awake to have run.
 * Awake also loads all ItemCombination resources into a table keyed by the ordered pair of input
 * keys. The other helpers derive translation keys and sounds from whichever list owns a key, and
 * Use forwards to that item's ItemUseEffect and then raises OnItemUsed.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
	public class ItemManager : MonoBehaviour
	{
		public static ItemManager Instance;
		
		public enum ItemCategory
		{
			Common,
			Key,
			Note,
			Unknown
		}
		
		public ItemList m_CommonItemList;
		public ItemList m_KeyItemList;
		public ItemList m_NoteItemList;
		
		public string CombineItemIdiomatic;
		
		public static event System.Action<string> OnItemUsed;
		
		private Dictionary<KeyValuePair<string, string>, ItemCombination> m_ItemCombinations;

		/// <summary>
		/// A newer ItemManager replaces the older one and destroys its whole GameObject, so the
		/// last one to wake becomes Instance.
		/// </summary>
		void Awake()
		{
			if(Instance) Destroy(Instance.gameObject);
			Instance = this;

			InitCombinations();
		}

		/// <summary>
		/// Pairs are ordered, so a combination stored as (a, b) is found by TryCombine(a, b) but
		/// not by TryCombine(b, a); Dictionary.Add throws if two combinations share the same pair.
		/// </summary>
		private void InitCombinations()
		{
			ItemCombination[] combinations = Resources.LoadAll<ItemCombination>("");
					
			Debug.Log( string.Format("Item Combinations: {0}", combinations.Length ) );
			
			m_ItemCombinations = new Dictionary<KeyValuePair<string, string>, ItemCombination>();
			foreach (ItemCombination combination in combinations)
			{
				string key1 = combination.GetKey1();
				string key2 = combination.GetKey2();
				
				m_ItemCombinations.Add( new KeyValuePair<string, string>(key1, key2), combination );
			}
		}

		public List<ItemList> AllItemLists()
		{
			var lists = new List<ItemList>();
			lists.Add(m_CommonItemList);
			lists.Add(m_KeyItemList);
			lists.Add(m_NoteItemList);

			return lists;
		}

		/// <summary>
		/// Returns Unknown when no list holds the key, which InventoryController treats as an item
		/// kept outside any slot group.
		/// </summary>
		public static ItemCategory GetCategory(string key)
		{
			ItemCategory category = ItemCategory.Unknown;
			
			if (!Instance)
			{
				Debug.LogError( "ItemManager::GetCategory: No ItemManager instance!" );
			}
			
			if (Instance.m_CommonItemList.m_Items.ContainsKey(key))
			{
				category = ItemCategory.Common;
			}
			else if (Instance.m_KeyItemList.m_Items.ContainsKey(key))
			{
				category = ItemCategory.Key;
			}
			else if (Instance.m_NoteItemList.m_Items.ContainsKey(key))
			{
				category = ItemCategory.Note;
			}
			
			return category;
		}
		
		/// <summary>
		/// Only the first list holding the key resolves it, passing that list's prefix as the
		/// category; an unknown key does nothing and raises no event.
		/// </summary>
		public static void Use(string key, IItemEffectListener listener)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.TryGetValue(key, out var item_data))
				{
					item_data.use.Resolve(list.CategoryPrefix, key, listener);
					OnItemUsed?.Invoke(key);
					break;
				}
			}
		}
			
		public static bool ConsumeWhenUse(string key)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(key))
				{
					return list.m_Items[key].use.ConsumeWhenUse(key);
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// NoEffect, Weapon and unknown keys are not usable; every other effect is, whether or not
		/// a resolver exists for it.
		/// </summary>
		public static bool IsUsable(string key)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(key))
				{
					var effect = list.m_Items[key].use.effect;
					if (effect == ItemUseEffect.EffectType.NoEffect || 
					    effect == ItemUseEffect.EffectType.Weapon)
					{
						return false;
					}
					else
					{
						return true;
					}
				}
			}
			
			return false;
		}
		
		/// <summary>
		/// Only the first key of each pair is checked, so an item that appears only as the second
		/// input of a combination reports false.
		/// </summary>
		public static bool IsCombinable(string key)
		{
			foreach (var key_pair in Instance.m_ItemCombinations.Keys)
			{
				if (key_pair.Key == key)
				{
					return true;
				}
			}

			return false;
		}
		
		public static string TryCombine(string key1, string key2)
		{
			var key_pair = new KeyValuePair<string, string>(key1, key2);

			if (Instance.m_ItemCombinations.TryGetValue(key_pair, out var combination))
			{
				return combination.GetResult();
			}
			
			return null;
		}

		/// <summary>
		/// Reports items get 100 and all others, known or not, get 0.
		/// </summary>
		public static int GetPriority(string key)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(key))
				{
					var effect = list.m_Items[key].use.effect;
					if (effect == ItemUseEffect.EffectType.Reports)
						return 100;

					return 0;
				}
			}

			return 0;
		}
		
		/// <summary>
		/// Weapon and Reports items are unique, and so is any key no list holds;
		/// InventoryController refuses to add a unique item it already has.
		/// </summary>
		public static bool IsUnique(string key)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(key))
				{
					var effect = list.m_Items[key].use.effect;
					if (effect == ItemUseEffect.EffectType.Weapon)
						return true;
					if (effect == ItemUseEffect.EffectType.Reports)
						return true;

					return false;
				}
			}
			
			return true;
		}
		
		public static int GetMaxBySlot(string key)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(key))
				{
					return list.m_Items[key].maxInSlots;
				}
			}
			return 1;
		}

		/// <summary>
		/// This and IsAmmo go through GetData, so an unknown key throws instead of returning false.
		/// </summary>
		public static bool IsEquippable(string key)
		{
			return GetData(key).use.effect == ItemUseEffect.EffectType.Weapon;
		}

		public static bool IsAmmo(string key)
		{
			return GetData(key).use.effect == ItemUseEffect.EffectType.Ammo;
		}

		public static ItemList.ItemData GetData(string key)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(key))
				{
					return list.m_Items[key];
				}
			}
			throw new UnityEngine.UnityException("ItemManager::GetData: invalid key, " + key);
		}

		public static MonoBehaviour GetPrefab(string key)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(key))
				{
					return list.m_Items[key].use.GetEquipPrefab();
				}
			}
			throw new UnityEngine.UnityException("ItemManager::GetPrefab: invalid key, " + key);
		}

		public static bool ExistsItem(string key)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(key))
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Name and description keys are prefix, item key, then suffix: with prefix "Item" and key
		/// "Map", the name key is "ItemMap.Name". A key in no list gets an empty prefix and a
		/// logged error.
		/// </summary>
		public static string GetIdiomaticNameKey(string itemKey) => GetIdiomaticPrefix(itemKey) + itemKey + ".Name";
		public static string GetIdiomaticDescriptionKey(string itemKey) => GetIdiomaticPrefix(itemKey) + itemKey + ".Description";
		public static string GetItemName(string itemKey) => Translator.Instance[GetIdiomaticNameKey(itemKey)];
		public static string GetItemDescription(string itemKey) => Translator.Instance[GetIdiomaticDescriptionKey(itemKey)];
		public static string GetIdiomaticCategoryName(string category, string itemKey) => category + itemKey + ".Name";
		public static string GetIdiomaticCategoryDescription(string category, string itemKey) => category + itemKey + ".Description";
		public static string GetIdiomaticCategoryDocContent(string category, string itemKey) => category + itemKey + ".Content";

		private static string GetIdiomaticPrefix(string itemKey)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(itemKey))
				{
					return list.CategoryPrefix;
				}
			}
			
			Debug.LogError("ItemManager::GetIdiomaticPrefix: item not found" + itemKey);
			
			return "";
		}


		/// <summary>
		/// Plays through the first list holding the key; an unknown key plays nothing.
		/// </summary>
		public void PlaySound1(string itemKey)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(itemKey))
				{
					list.PlaySound1(itemKey);
					return;
				}
			}
		}


		public void PlaySound2(string itemKey)
		{
			foreach (var list in Instance.AllItemLists())
			{
				if (list.m_Items.ContainsKey(itemKey))
				{
					list.PlaySound2(itemKey);
					return;
				}
			}
		}


		/// <summary>
		/// Looks up the combine phrase with the translated item name as its extra argument.
		/// </summary>
		public static string GetIdiomaticCombine(string item_key)
		{
			var combine_key = Instance.CombineItemIdiomatic;
			var item_name = GetItemName(item_key);
			
			return Translator.Instance[combine_key, item_name];
		}
		
	}
}
