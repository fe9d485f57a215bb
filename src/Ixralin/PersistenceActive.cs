/*
 * Saves and restores whether a GameObject is active through the Gamekit2D scene persistence
 * manager. The component registers itself while enabled and stores m_Active as a bool under the
 * object's full name. On load it applies the stored flag to the GameObject.
 */
using Gamekit2D;
using UnityEngine;

namespace Ixralin
{
    public class PersistenceActive : MonoBehaviour, IScenePersister
    {
        public bool m_Active = true;

        #region INTERFACE IMPLEMENTATION

        /// <summary>
        /// This only changes the flag that will be saved. The GameObject is activated or
        /// deactivated only in LoadData.
        /// </summary>
        public void SetActive(bool active)
        {
            m_Active = active;
        }

        string IScenePersister.GetDataTag()
        {
            return this.GetFullName();
        }


        Data IScenePersister.SaveData()
        {
            return new Data<bool>(m_Active);
        }

        void IScenePersister.LoadData(Data data)
        {
            m_Active = data.Cast<bool>().value;
            // Deactivating here triggers OnDisable, which removes this persister from the manager
            // until the object is enabled again.
            this.gameObject.SetActive(m_Active);
        }

        void IScenePersister.LoadNoData() { }

        void IScenePersister.PostLoad() { }

        Data IScenePersister.DeserializeData(Data data)
        {
            // Must deserialize as bool to match the Data<bool> written by SaveData.
            return data.Deserialize<bool>();
        }

        #endregion

        #region MONO_BEHAVIOUR

        private void OnEnable()
        {
            // Registration lasts only while the component is enabled, so an inactive object is
            // neither saved nor loaded.
            PersistentDataManager.RegisterScenePersister(this);
        }

        private void OnDisable()
        {
            PersistentDataManager.UnregisterScenePersister(this);
        }

        #endregion
    }
}
