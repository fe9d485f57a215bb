/*
 * Declares how an object gives a data tag, saves, deserializes and loads its Data.
 */
using UnityEngine;

namespace Gamekit2D
{
    public interface IStaticPersister
    {
        public string GetDataTag();
        public Data SaveData();
        public Data DeserializeData(Data data);
        public void LoadData(Data data);
    }
}
