using System.Collections;
using UnityEngine;
using Gamekit2D;

namespace Ixralin
{
	//This script allow you to switch the active object based on what item the player currently have in their inventory
	public class InventorySwitcher : MonoBehaviour
	{
		[System.Serializable]
		public class ItemChoice
		{
			public string item;
			public GameObject objectToActive;
		}

		public bool checkOnUpdate;
		public ItemChoice[] itemChoices;             //A list of item, and associated object to enable when the player have the item
		public GameObject defaultChoice;            //The object to activate by default if the player have none of the item.

		protected GameObject m_chosenObject = null;
		protected InventoryController m_inventoryController;
		
		public void Start()
		{
			m_inventoryController = PlayerCharacter.PlayerInstance.GetComponent<InventoryController>();

			//first we disable all child, so we are aure no old state are still active.
			foreach(var choice in itemChoices)
			{
				if (choice.objectToActive)
				{
					choice.objectToActive.SetActive( false );
				}
			}
            
			//we activate the default one, we check and switch (if needed) at the end of the frame, to be sure every `Awake` has been done so it should be initialized by then.
			m_chosenObject = defaultChoice;
			if (m_chosenObject)
			{
				m_chosenObject.SetActive(true);
			}

			//Wait at the end of the frame to ckeck.
			StartCoroutine(CallAtEndOfFrame(CheckChosenObject));
		}

		public void Update()
		{
			if (checkOnUpdate && m_inventoryController != null)
			{
				CheckChosenObject();
			}
		}

		private void CheckChosenObject()
		{
			bool foundItem = false;
			
			GameObject objectToActive = null;
	        
			// No break: when several items are held, the last matching choice in the array wins.
			foreach(var itemEntry in itemChoices)
			{
				if (m_inventoryController.HasItem(itemEntry.item))
				{
					objectToActive = itemEntry.objectToActive;
					foundItem = true;
				}
			}

			if (!foundItem)
				objectToActive = defaultChoice;
        
			// only apply change if changing something and avoid diable / enable loop each frame.
			if (objectToActive != m_chosenObject)
			{
				if (m_chosenObject)
				{
					m_chosenObject.SetActive( false );
				}
				
				if (objectToActive)
				{
					objectToActive.SetActive( true );
				}
				
				m_chosenObject = objectToActive;
			}
		}

		/// <summary>
		/// Yields one frame rather than waiting for the real end of frame, which is enough for
		/// every Awake to have run.
		/// </summary>
		IEnumerator CallAtEndOfFrame(System.Action call)
		{
			yield return null;
			call?.Invoke();
		}

		/// <summary>
		/// Sets a single choice with no object: having the item activates nothing, lacking it
		/// activates goItem.
		/// </summary>
		public void ConfigureForDefaultItem(string keyItem, GameObject goItem)
		{
			itemChoices = new ItemChoice[1];
			itemChoices.Initialize();

			ItemChoice choice = new ItemChoice();
			choice.item = keyItem;
			choice.objectToActive = null;
			
			itemChoices.SetValue(choice, 0);
			
			defaultChoice = goItem;
		}
	}
}
