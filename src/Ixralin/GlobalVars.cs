/*
 * Singleton that wraps PersistentVars so any code can read and write variables through static
 * methods. Set and Increase raise OnGlobalVarModified with the variable name after each change. It
 * registers with PersistentDataManager as a static persister while enabled.
 */
using Gamekit2D;
using Ixralin.Events;
using UnityEngine;

namespace Ixralin {
	public class GlobalVars : PersistentVars, IStaticPersister
	{
		#region Public members
		
		public static GlobalVars Instance = null;

		public class Events {
			public static string OnGlobalVarModified	= $"{nameof(GlobalVars)}.{nameof(OnGlobalVarModified)}.Event";
		}

		#endregion

		#region Unity methods

		private void Awake() {
			// The newest instance wins: the previous instance's whole GameObject is destroyed.
			if (Instance) {
				Debug.LogWarning($"{nameof(GlobalVars)}: Destroyed {Instance.GetFullName()} by {this.GetFullName()}");
				Destroy(Instance.gameObject);
			}

			Instance = this;
		}

		#endregion
		
		#region Public static methods

		/// <summary>
		/// Every static accessor uses Instance and throws NullReferenceException if no GlobalVars
		/// has run Awake.
		/// </summary>
		public static T Set<T>(string name, T value) {
			T res = Instance.vars.SetVar<T>(name, value);
			EventManager.TriggerEvent(Events.OnGlobalVarModified, name);
			return res;
		}
		public static bool IsDefined(string name)  => Instance.vars.IsDefinedVar(name);
		public static T Get<T>(string name)    => Get<T>(name, default);
		public static T Get<T>(string name, T default_value) => Instance.vars.GetVar<T>(name, default_value);
		/// <summary>
		/// A missing variable reads as the string "0".
		/// </summary>
		public static string GetVarAsString(string name) => Instance.vars.GetVarAsString(name, "0");
		public static T Increase<T>(string name, T inc) {
			T res = Instance.vars.IncreaseVar<T>(name, inc);
			EventManager.TriggerEvent(Events.OnGlobalVarModified, name);
			return res;
		}
		
		#endregion
		
		#region IStaticPersister Interface

		private void OnEnable()  => PersistentDataManager.RegisterStaticPersister(this);
		private void OnDisable() => PersistentDataManager.UnregisterStaticPersister(this);

		#endregion
	}
}
