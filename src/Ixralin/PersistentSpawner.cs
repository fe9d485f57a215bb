/*
 * Instantiates prefabs loaded from Resources by name. When asked, it records each spawn's position
 * and rotation under the active scene and prefab name, so SpawnAllRemembered can recreate them
 * later. The record is a scene, then prefab, then list map, saved and restored through the
 * persistent data manager as a static persister. Init resets the record on construction and on
 * every InitApplication.OnInit. Spawned objects are named from the prefab name plus their index in
 * the record, and new spawns notify every ISpawneable in the object's hierarchy.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Gamekit2D;

namespace Ixralin
{
    public class PersistentSpawner : IStaticPersister
    {
        /// <summary>
        /// The constructor is private, so the static Instance is the only object. It registers with
        /// the data manager as soon as the class is first used.
        /// </summary>
        private PersistentSpawner()
        {
            Init();

            InitApplication.OnInit += Init;
            PersistentDataManager.RegisterStaticPersister(this);
        }

        ~PersistentSpawner()
        {
            InitApplication.OnInit -= Init;
            PersistentDataManager.UnregisterStaticPersister(this);
        }

        public void SpawnAllRemembered()
        {
            // Recreated objects are not recorded again and are not notified. Their indices restart
            // at 0 for each prefab, so each one gets the same name it got at its first spawn.
            if (spawns_.TryGetValue(SceneManager.GetActiveScene().name, out var level))
            {
                foreach (var kv in level)
                {
                    string prefab_name = kv.Key;
                    int i = 0;
                    foreach (var spawn_instance in kv.Value)
                        Instantiate(prefab_name, i++, spawn_instance, false, null);
                }
            }
        }

        public void Spawn(GameObject prefab, Vector3 position, Quaternion rotation, bool remember = true, Data data = null)
        {
            SpawnInstance spawn_instance = new SpawnInstance(position, rotation);

            // An unremembered spawn passes a null index, which string.Format renders as empty, so
            // its name ends in "_Spawned_".
            if (remember)
            {
                // The recorded index becomes part of the name: the third remembered spawn of a
                // prefab named Crate becomes Crate_Spawned_2.
                RememberPrefab(prefab.name, spawn_instance, out var i);
                Instantiate(prefab.name, i, spawn_instance, true, data);
            }
            else
                Instantiate(prefab.name, null, spawn_instance, true, data);
        }

        /// <summary>
        /// Creates the scene and prefab entries on first use. The id is the list length before the
        /// add, so ids start at 0 and rise by one for each remembered spawn of that prefab in that
        /// scene.
        /// </summary>
        private void RememberPrefab(string prefab_name, SpawnInstance spawn_instance, out int id)
        {
            string scene_name = SceneManager.GetActiveScene().name;
            if (spawns_.TryGetValue(scene_name, out var level))
            {
            }
            else
            {
                level = new Dictionary<string, List<SpawnInstance>>();
                spawns_.Add(scene_name, level);
            }

            if (level.TryGetValue(prefab_name, out var list))
                id = list.Count;
            else
            {
                id = 0;
                level[prefab_name] = new List<SpawnInstance>();
            }

            spawns_[scene_name][prefab_name].Add(spawn_instance);
        }

        /// <summary>
        /// Loads the prefab by its Resources path on each call. Position and rotation are passed to
        /// Instantiate and then written to the transform again.
        /// </summary>
        private void Instantiate(string name, int? id, SpawnInstance spawn_data, bool notify_spawn, Data data)
        {
            GameObject go;

            go = MonoBehaviour.Instantiate(Resources.Load<GameObject>(name), spawn_data.position, spawn_data.rotation);

            go.name = MakeName(name, id);
            go.transform.position = spawn_data.position;
            go.transform.rotation = spawn_data.rotation;

            if(notify_spawn)
                foreach (var spawneable in go.GetComponentsInChildren<ISpawneable>())
                    spawneable.OnSpawned(data);
        }

        /// <summary>
        /// Name pattern for spawned objects: the prefab name, then the index.
        /// </summary>
        const string kNamesFormat = "{0}_Spawned_{1}";
        private string MakeName(string name, int? i)
        {
            return string.Format(kNamesFormat, name, i);
        }

        public class SpawnInstance
        {
            public Vector3 position;
            public Quaternion rotation;

            public SpawnInstance() {}
            public SpawnInstance(Vector3 position, Quaternion rotation)
            {
                this.position = position;
                this.rotation = rotation;
            }
        }

        /// <summary>
        /// The wrapper type that SaveData stores and LoadData reads back.
        /// </summary>
        public class MyData
        {
            public Dictionary<string, Dictionary<string, List<SpawnInstance>>> spawns;
        }

        Dictionary<string, Dictionary<string, List<SpawnInstance>>> spawns_;

        string IStaticPersister.GetDataTag()
        {
            return GetType().Name;
        }

        Data IStaticPersister.SaveData()
        {
            // The live dictionary is wrapped by reference, so later spawns also change what this
            // Data object holds.
            return new Data<MyData>(new MyData { spawns = spawns_});
        }

        Data IStaticPersister.DeserializeData(Data data)
        {
            return data.Deserialize<MyData>();
        }

        void IStaticPersister.LoadData(Data data)
        {
            // Replaces the whole record, entries for every scene included, with the loaded one.
            var loaded_data = data.Cast<MyData>().value;
            spawns_ = loaded_data.spawns;
        }

        void Init()
        {
            spawns_ = new Dictionary<string, Dictionary<string, List<SpawnInstance>>>();
        }

        /// <summary>
        /// Builds the single instance during type initialization, which also registers it for
        /// saving.
        /// </summary>
        public static PersistentSpawner Instance = new PersistentSpawner();
    }
}
