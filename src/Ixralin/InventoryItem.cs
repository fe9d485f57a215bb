using UnityEngine;
using UnityEngine.Events;
using Gamekit2D;

namespace Ixralin
{
	//this class holds a simple functionality, when a player touch it, it catch it...
	public class InventoryItem : MonoBehaviour, IScenePersister
	{
		public string inventoryKey = "";        //This id is used to know which item the inventory need to add.

		public bool disableOnCatch;
		public bool disableOnLoadWhenCatched = true;
		
		public AudioClip clip;
		
		//these event will call methods by themselves. No need to do it through script.
		public UnityEvent OnCatch;
		public UnityEvent OnLoadedButCatched;

		/// <summary>
		/// Saved state; once true, Catch does nothing more.
		/// </summary>
		protected bool m_catched = false;     //this flag is what is used to tell if the item was taken. when loading, we know if it is supposed to be here or was already taken

		void Awake()
		{
			if (inventoryKey == "")
			{
				Debug.LogError("InventoryItem with empty name! Instance: " + this.GetFullName());
			}
		}
		
		void OnDrawGizmos()
		{
			Gizmos.DrawIcon(transform.position, "InventoryItem", false);
		}
		
		//the function catch is what will add it to the inventory and make it disappear.
		public void Catch()
		{
			if (!m_catched)
			{
				m_catched = true;

				// The item is added before the object is disabled and events fire, so OnCatch
				// listeners already see it in the inventory.
				PlayerCharacter.PlayerInstance.GetComponent<InventoryController>().AddItem(inventoryKey);

				if (disableOnCatch)
				{
					gameObject.SetActive(false);
				}			

				if (clip)
					AudioSource.PlayClipAtPoint(clip, transform.position);

				OnCatch.Invoke();

				//as we catched it, we tell the persistent manager it need to be saved the next time we save.
				Save();
			}
		}
		
		//There are a couple of function that needed to be called by listener. OnEnable / OnDisable will handle registration,
		//and Save is to tell the PersistentManager this stuff should
		//be stored. The full name in the hierarchy is used to pair the object with its entry in a save file.
		void OnEnable()
		{
			PersistentDataManager.RegisterScenePersister(this);
		}

		void OnDisable()
		{
			PersistentDataManager.UnregisterScenePersister(this);
		}

		public void Save()
		{
			PersistentDataManager.SetDirty(this);
		}
		
		/// <summary>
		/// Save entries are keyed by hierarchy path; renaming or reparenting the object orphans its
		/// saved state.
		/// </summary>
		public string GetDataTag() => this.GetFullName();
		public Data SaveData() => new Data<bool>(m_catched);
		public Data DeserializeData(Data data) => data.Deserialize<bool>();

		public void LoadData(Data data)
		{
			Data<bool> boolData = data.Cast<bool>();
			m_catched = boolData.value;

			// Items already caught are hidden on load only when disableOnLoadWhenCatched is set;
			// OnLoadedButCatched fires either way.
			if (m_catched)
			{
				OnLoadedButCatched.Invoke();

				if (disableOnLoadWhenCatched)
				{
					gameObject.SetActive(false);
				}
			}
		}

		public void LoadNoData()
		{ }

		void IScenePersister.PostLoad()
		{ }
	}
}
