/*
 * Holds an inspector-editable typed variable list and exposes it in two ways: as generic get, set
 * and increase calls, and as persistence hooks whose tag is the object's full name. SaveData wraps
 * the list's DataContainer.SerializedData in a Gamekit2D data object. LoadData casts the data back
 * to that type and passes it to the list.
 */
using Gamekit2D;
using UnityEngine;
using System.Linq;

using Data = System.Collections.IEnumerable;

namespace Ixralin {
	public class PersistentVars : MonoBehaviour {
		
		#region Inspector

		[SerializeField] public Utils.VarListTyped	vars;

		#endregion
		
		#region Public methods

		public TV SetVar<TV>(string key, TV value)   => vars.SetVar(key, value);
		public TV IncreaseVar<TV>(string key, TV value) => vars.IncreaseVar(key, value);
		public TV GetVar<TV>(string key)             => vars.GetVar<TV>(key);
		
		#endregion

		#region IPersist interface

		public string GetDataTag() => this.GetFullName();
		
		public Gamekit2D.Data SaveData()
		{
			return new Gamekit2D.Data<DataContainer.SerializedData>() { value = vars.GetSerializedData() };
		}

		public Gamekit2D.Data DeserializeData(Gamekit2D.Data data)
		{
			return data.Deserialize<DataContainer.SerializedData>();
		}

		public void LoadData(Gamekit2D.Data data)
		{
			// The cast expects data produced by SaveData or DeserializeData with the same
			// SerializedData payload type.
			vars.DeserializeData(data.Cast<DataContainer.SerializedData>().value);
		}
		
		#endregion
	}
}
