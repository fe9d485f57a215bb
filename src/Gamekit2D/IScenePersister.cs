using UnityEngine;

namespace Gamekit2D
{
    public interface IScenePersister
    {
        public string GetDataTag();
        public Data SaveData();
        public Data DeserializeData(Data data);
        public void LoadData(Data data);
        public void LoadNoData();
        public void PostLoad();

        /// <summary>
        /// Called on a scene load when this persister's tag was marked removed (its entity was
        /// taken out and restored elsewhere), so its object leaves this scene.
        /// </summary>
        public void LoadRemoved()
        {
            if (this is Component component)
                Object.Destroy(component.gameObject);
        }
    }
}
