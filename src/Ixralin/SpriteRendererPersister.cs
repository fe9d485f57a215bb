/*
 * Persists whether the object's SpriteRenderer is enabled through the Gamekit2D scene persistence
 * manager, under the object's full name. Awake caches the renderer. OnEnable and OnDisable
 * register and unregister the component, and SaveData and LoadData move the enabled flag as a
 * bool.
 */
using Gamekit2D;
using UnityEngine;

namespace Ixralin
{
    public class SpriteRendererPersister : MonoBehaviour, IScenePersister
    {
        private SpriteRenderer sprite_;

        #region UNITY_BEHAVIOUR

        private void Awake()
        {
            // Needs a SpriteRenderer on the same GameObject; otherwise SaveData and LoadData
            // dereference null.
            sprite_ = GetComponent<SpriteRenderer>();
        }

        #endregion

        #region INTERFACE_IMPLEMENTATION

        string IScenePersister.GetDataTag()
        {
            return this.GetFullName();
        }


        Data IScenePersister.SaveData()
        {
            return new Data<bool>(sprite_.enabled);
        }

        void IScenePersister.LoadData(Data data)
        {
            // Only the renderer's enabled flag is restored. The sprite, colour and other settings
            // are left as they are.
            sprite_.enabled = data.Cast<bool>().value;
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
            PersistentDataManager.RegisterScenePersister(this);
        }

        private void OnDisable()
        {
            PersistentDataManager.UnregisterScenePersister(this);
        }

        #endregion
    }
}
