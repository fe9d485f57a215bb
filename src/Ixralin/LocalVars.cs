/*
 * Scene-level PersistentVars that registers as a scene persister while enabled. Both load hooks do
 * nothing, so when there is no saved data the inspector values are kept.
 */
using Gamekit2D;

namespace Ixralin {
	public class LocalVars : PersistentVars, IScenePersister
	{
		#region IScenePersister Interface

		void IScenePersister.LoadNoData()                   { }
		void IScenePersister.PostLoad()                     { }

		private void OnEnable()  => PersistentDataManager.RegisterScenePersister(this);
		private void OnDisable() => PersistentDataManager.UnregisterScenePersister(this);

		#endregion
	}
}
