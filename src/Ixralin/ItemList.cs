/*
 * Holds one category of item definitions as an editor asset: a serialized list of key and data
 * entries, rebuilt into a dictionary after each load for lookup by key. ItemManager keeps three of
 * these lists and searches them for every query. Each entry's ItemUseEffect decides what using the
 * item does by building an effect resolver on demand, and supplies the prefab spawned for weapons.
 * The list also produces the translation keys its items need and plays per-item sounds over shared
 * audio defaults.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin
{
	[CreateAssetMenu(fileName = "NewItemList", menuName = "Ixralin Pressets/Inventory/ItemList")]
	public class ItemList : ScriptableObject, IPhraseKeysProvider, ISerializationCallbackReceiver
	{
		public string CategoryPrefix = "Item";
		public AudioParameters audio_parameters_;
		public AudioParameters audio_parameters_2_;

		[SerializeField] protected List<ItemDataEntry> itemsList = new List<ItemDataEntry>();
		
		public Dictionary<string, ItemData> m_Items = new Dictionary<string, ItemData>();
		
		/// <summary>
		/// Builds the translation keys for every entry, each paired with its asset indexes: a name
		/// key and a description key always, plus a content key for Note items. With prefix "Item"
		/// and key "Map", the first two are "ItemMap.Name" and "ItemMap.Description".
		/// </summary>
		public List<InheritedKey> RequestKeys()
		{
			var keys = new List<InheritedKey>();
			
			foreach (var item in itemsList)
			{
				var name_key = new InheritedKey();
				name_key.key = ItemManager.GetIdiomaticCategoryName(CategoryPrefix, item.key);
				name_key.internal_index = item.data.name_index;
				keys.Add(name_key);
				
				var description_key = new InheritedKey();
				description_key.key = ItemManager.GetIdiomaticCategoryDescription(CategoryPrefix, item.key);
				description_key.internal_index = item.data.description_index;
				keys.Add(description_key);

				if (item.data.use.effect == ItemUseEffect.EffectType.Note)
				{
					var content_key = new InheritedKey();
					content_key.key = ItemManager.GetIdiomaticCategoryDocContent(CategoryPrefix, item.key);
					content_key.internal_index = item.data.doc_content_index;
					keys.Add(content_key);					
				}
			}
			
			return keys;
		}
		
		public void PlaySound1(string item_key)
		{
			if (m_Items.TryGetValue(item_key, out var item))
			{				
				PlaySound(audio_parameters_, item.audio_clip_);
			}
		}
		
		public void PlaySound2(string item_key)
		{
			if (m_Items.TryGetValue(item_key, out var item))
			{				
				PlaySound(audio_parameters_2_, item.audio_clip_2_);
			}
		}

		/// <summary>
		/// Starts from a new AudioParameters built from the list-wide defaults and swaps in the
		/// item's clip only when one is set; if AudioManager has no instance, nothing plays.
		/// </summary>
		private void PlaySound(AudioParameters audio_parameters, AudioClip audio_clip)
		{
			var parameters = new AudioParameters(audio_parameters);

			if (audio_clip)
				parameters.clip_ = audio_clip;
			
			AudioManager.Instance?.PlayAudio(parameters);
		}
		
		[System.Serializable]
		public class ItemData
	    {
	        public Texture2D iconTexture;
	        public AudioClip audio_clip_;
	        public AudioClip audio_clip_2_;
	        public ItemUseEffect use;

	        public List<AssetIndex> name_index = new List<AssetIndex>();
			public List<AssetIndex> description_index = new List<AssetIndex>();
			public List<AssetIndex> doc_content_index = new List<AssetIndex>();

	        public int maxInSlots = 1;
	}
		
		[System.Serializable]
		public class ItemDataEntry
	    {
	        public string key;
	        public ItemData data;
	    }

		void ISerializationCallbackReceiver.OnBeforeSerialize()
	    {
	    }

	    /// <summary>
	    /// Unity does not serialize dictionaries, so m_Items is rebuilt from itemsList after every
	    /// load; a duplicated key keeps the later entry's data.
	    /// </summary>
	    void ISerializationCallbackReceiver.OnAfterDeserialize()
	    {
	        m_Items.Clear();
	        foreach (var itemsListItem in itemsList)
	        {
	            m_Items[itemsListItem.key] = itemsListItem.data;
	        }
	    }
	}


	[System.Serializable]
	public class ItemUseEffect
	{
		[System.Serializable]
		public enum EffectType
	    {
	        NoEffect = 0,
			RecoverO2,
			RecoverStress,
			Sonar,
			Weapon,
			Ammo,
			DUX,
			DUXModule,
			Note = 50,
			Reports
	    }

		public EffectType effect = EffectType.NoEffect;
		[SerializeField] private float amount = 0.0f;
		[SerializeField, DrawIf("effect", EffectType.Weapon, DrawIfAttribute.DisablingType.DontDraw)] private FireWeapon fireWeapon;
		[SerializeField, DrawIf("effect", EffectType.DUX, DrawIfAttribute.DisablingType.DontDraw)] private DUX duxPrefab;

		

		/// <summary>
		/// Only Weapon effects give a prefab; InventoryController spawns it when the item first
		/// enters the inventory, so every other effect gets no runtime object.
		/// </summary>
		public MonoBehaviour GetEquipPrefab()
		{
			MonoBehaviour prefab = null;

			if (effect == EffectType.Weapon)
			{
				prefab = fireWeapon;
			}

			return prefab;
		}

		public void Resolve(string item_category, string item_key, IItemEffectListener listener)
		{
			// Effects with no resolver still call OnResolved, so the listener is told the use
			// finished even though nothing happened.
			var effect = GetResolver();

			if (effect == null)
			{
				Debug.LogWarning("Item Resolver not found!");
				listener.OnResolved();
				return;
			}
			
			effect.Resolve(item_category, item_key, listener);
		}

		public bool ConsumeWhenUse(string item_key)
		{
			var effect = GetResolver();

			return effect != null && effect.ConsumeWhenUse();
		}

		/// <summary>
		/// Builds a fresh resolver on each call; NoEffect, RecoverStress, Weapon, Ammo and
		/// DUXModule have none and return null, which also makes ConsumeWhenUse false for them.
		/// </summary>
		protected IItemEffectResolver GetResolver()
		{
			switch (effect)
			{
				case EffectType.RecoverO2:
					return new ItemEffects.RecoverO2(amount);
				case EffectType.Sonar:
					return new ItemEffects.SonarEffect();
				case EffectType.Note:
					return new ItemEffects.NoteEffect();
				case EffectType.Reports:
					return new ItemEffects.ReportsEffect();
				case EffectType.DUX:
					return new ItemEffects.DUXEffect(duxPrefab);
				default: return null;
			}
		}
	}
}
