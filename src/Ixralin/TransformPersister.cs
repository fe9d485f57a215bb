/*
 * Persists an object's world position, but not its rotation or scale, through the Gamekit2D scene
 * persistence manager under the object's full name. The component is registered while enabled.
 */
using Gamekit2D;
using UnityEngine;

namespace Ixralin
{
    public class TransformPersister : MonoBehaviour, IScenePersister
    {
        private Transform tmx_;
        #region UNITY_BEHAVIOUR

        private void Awake()
        {
            // Every GameObject has a Transform, so this lookup is never null.
            tmx_ = GetComponent<Transform>();
        }

        #endregion

        #region INTERFACE_IMPLEMENTATION

        string IScenePersister.GetDataTag()
        {
            return this.GetFullName();
        }

        Data IScenePersister.SaveData()
        {
            // This is the world position, so a child restored under a parent that has since moved
            // keeps its old spot in the world.
            return new Data<Vector3>(tmx_.position);
        }

        void IScenePersister.LoadData(Data data)
        {
            tmx_.position = data.Cast<Vector3>().value;
        }

        void IScenePersister.LoadNoData() { }

        void IScenePersister.PostLoad() { }

        Data IScenePersister.DeserializeData(Data data)
        {
            // Must deserialize as Vector3 to match the Data<Vector3> written by SaveData.
            return data.Deserialize<Vector3>();
        }

        #endregion

        #region MONO_BEHAVIOUR

        private void OnEnable()
        {
            PersistentDataManager.RegisterScenePersister(this);
        }

        private void OnDisable()
        {
            // Once disabled, the object's position is neither saved nor restored until it is
            // enabled again.
            PersistentDataManager.UnregisterScenePersister(this);
        }
        #endregion
    }
}
