/*
 * Spawns a prefab at its own transform when TrySpawn is called and every common condition passes.
 * The first special spawn whose conditions all pass and that has uses left spawns and uses one up;
 * otherwise a traveller may come out of the passage with a chance equal to its motivation, spawned
 * with that entity's persistent data. Either spawn runs the on_spawn_ command. Remaining uses are
 * saved and restored through the scene persister, keyed by the object's full name.
 */
using System.Collections.Generic;
using System.Linq;
using Gamekit2D;
using Ixralin.Commands;
using Ixralin.Passages;
using UnityEngine;

namespace Ixralin
{
    public class TeuthidAutoSpawner : MonoBehaviour, IScenePersister
    {
        [System.Serializable]
        public class SpecialSpawn
        {
            public List<Condition> conditions = new List<Condition>();
            /// <summary>
            /// Remaining uses; at zero the entry no longer spawns, even when its conditions pass.
            /// </summary>
            public int times = 1;
        }

        public GameObject prefab_;
        public Passage passage_;
        public CmdDefinition on_spawn_ = null;

        public List<Condition> common_conditions_;
        public List<SpecialSpawn> special_spawns_;

        private void Awake()
        {
        }

        [ContextMenu("TestTrySpawn")]
        public void TestTrySpawn()
        {
            if (!Application.isPlaying)
                return;
            TrySpawn();
        }

        public void TrySpawn()
        {
            //Check if the conditions are met
            foreach (var condition in common_conditions_)
            {
                // Conditions get no context, so "$" names are read literally.
                if (!condition.Check(null))
                    return;
            }

            bool spawning_special = false;
            foreach (var special in special_spawns_)
            {
                bool spawn_it = true;
                foreach (var condition in special.conditions)
                {
                    if (!condition.Check(null))
                    {
                        spawn_it = false;
                        break;
                    }
                }
                // Only one special spawns per call; one that passes with no uses left is skipped
                // and the next is tried.
                if (spawn_it && special.times > 0)
                {
                    SpawnNew();
                    special.times--;
                    spawning_special = true;
                    break;
                }
            }

            //If not spawning specials, then try to spawn a regular travelling entity
            if (!spawning_special)
            {
                TrySpawnTraveller();
            }
        }

        private void SpawnNew()
        {
            PersistentSpawner.Instance.Spawn(prefab_, transform.position, transform.rotation, true, null);
            on_spawn_.ExecSafe();
        }

        /// <summary>
        /// Motivation acts as a chance: at 0.3, a roll of 0.7 stops here and a roll of 0.2 goes on.
        /// </summary>
        private void TrySpawnTraveller()
        {
            //Procedural generate premoving teuthids
            if (PassageManager.Instance.GetMotivation(passage_) < UnityEngine.Random.Range(0f, 1f))
                return;

            //Load from passage
            string entity_tag_to_load;
            // Nothing spawns when no traveller is popped or its tag has no stored data.
            if (PassageManager.Instance.PopTraveller(passage_, out entity_tag_to_load))
            {
                Data data;
                if (PersistentDataManager.Instance.TryGetData(entity_tag_to_load, out data))
                {
                    PersistentSpawner.Instance.Spawn(prefab_, transform.position, transform.rotation, true, data);
                    PersistentDataManager.Instance.MarkAsRemoved(entity_tag_to_load);

                    on_spawn_.ExecSafe();
                }
            }
        }

        void OnEnable()
        {
            PersistentDataManager.RegisterScenePersister(this);
        }

        void OnDisable()
        {
            PersistentDataManager.UnregisterScenePersister(this);
        }

        string IScenePersister.GetDataTag()
        {
            return gameObject.GetFullName();
        }

        Data IScenePersister.SaveData()
        {
            // Uses are saved in list order, which LoadData matches by index.
            return new Data<int[]>(special_spawns_.Select((SpecialSpawn special_spawn) =>
            {
                return special_spawn.times;
            }).ToArray());
        }

        Data IScenePersister.DeserializeData(Data data)
        {
            return data.Deserialize<int[]>();
        }

        void IScenePersister.LoadData(Data data)
        {
            var times = data.Cast<int[]>().value;
            // Only the shorter length is copied: three saved values over a two-entry list update
            // both entries and drop the third.
            for (int i = 0; i < times.Length && i < special_spawns_.Count; i++)
            {
                special_spawns_[i].times = times[i];
            }
        }

        void IScenePersister.LoadNoData()
        {
        }

        void IScenePersister.PostLoad()
        {
        }
    }
}
