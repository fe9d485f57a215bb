/*
 * Shows exactly one child object for a door's state. Every frame it reads the integer global
 * variable "<DoorName>.State" and uses it as the index of the child to show.
 */
using UnityEngine;

namespace Ixralin
{
	public class MapDoor : MonoBehaviour
	{
		public string DoorName;
		public string DoorStateVar { get { return DoorName + ".State"; } }

		private int currentState;

		private void Awake()
		{
			// Starts on child 0 to match the initial state 0; every other child is hidden.
			currentState = 0;
			int childs = transform.childCount;
			if (childs > 0)
			{
				transform.GetChild(0).gameObject.SetActive(true);
				for (int i = 1; i < childs; i++)
				{
					transform.GetChild(i).gameObject.SetActive(false);
				}
			}
		}

		public void Update()
		{
			int newState = GlobalVars.Get<int>(DoorStateVar);
			if (currentState != newState)
			{
				// A value outside the child range is logged, and the currently shown child stays.
				if (newState >= 0 && newState < transform.childCount)
				{
					transform.GetChild(currentState).gameObject.SetActive(false);
					transform.GetChild(newState).gameObject.SetActive(true);
					currentState = newState;
				}
				else
				{
					Debug.LogError("Undefined state: " + newState);
				}
			}
		}


	}
}
