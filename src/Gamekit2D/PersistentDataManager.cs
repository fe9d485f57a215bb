/*
 * Keeps game state across scenes and save slots: registered scene and static persisters hand their
 * state to the manager as Data objects, kept in memory by each persister's tag and written to or
 * read from a per-slot save file. A Data<...> holds up to five typed fields. When saved, each
 * field is encoded to JSON text on its own and the texts are wrapped in a Data<string,...> of the
 * same size. When read back, entries stay in that string form, flagged StillSerialized, until a
 * Cast or a persister's DeserializeData decodes them with the real types. Scene persisters get
 * their data only in a pass queued by LoadScenePersisters and run on the next Update, while
 * LoadGame hands static persisters theirs at once.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Ixralin;
using UnityEngine.SceneManagement;

namespace Gamekit2D
{
    /// <summary>
    /// Base of the typed Data&lt;...&gt; holders and the entry point for turning a saved string
    /// back into one; a plain Data carries no values.
    /// </summary>
    public class Data
    {
        /// <summary>
        /// Number of value fields, set to 1 through 5 by each Data&lt;...&gt; constructor and saved
        /// as the entry's size; a plain Data keeps 0.
        /// </summary>
        protected int num_fields = 0;
        /// <summary>
        /// True while the value fields hold per-field JSON strings instead of decoded values, as
        /// DeserializeToStrings leaves them.
        /// </summary>
        protected bool still_serialized = false;

        public int NumFields
        {
            get => num_fields;
            protected set => num_fields = value;
        }

        public bool StillSerialized
        {
            get => still_serialized;
            protected set => still_serialized = value;
        }

        /// <summary>
        /// A plain Data has no value fields, so it is serialized as it is; the typed subclasses
        /// override this with the two-level encoding.
        /// </summary>
        public virtual String SerializeToStrings() => JsonHelper.Serialize(this);
        /// <summary>
        /// Picks the string-only shape matching the saved field count. For example, size 2 gives a
        /// Data&lt;string,string&gt; whose value0 and value1 are still JSON text, and the flag
        /// tells Cast to decode them. A size outside 0 to 5 throws.
        /// </summary>
        public static Data DeserializeToStrings(string data_str, int size)
        {
            Data d;
            switch (size)
            {
                case 0: d = JsonHelper.Deserialize<Data>(data_str); break;
                case 1: d = JsonHelper.Deserialize<Data<string>>(data_str); break;
                case 2: d = JsonHelper.Deserialize<Data<string, string>>(data_str); break;
                case 3: d = JsonHelper.Deserialize<Data<string, string, string>>(data_str); break;
                case 4: d = JsonHelper.Deserialize<Data<string, string, string, string>>(data_str); break;
                case 5: d = JsonHelper.Deserialize<Data<string, string, string, string, string>>(data_str); break;
                default: throw new Exception("Data Deserialize: too many fields");
            }
            d.still_serialized = true;
            return d;
        }

        /// <summary>
        /// Only clears the flag and converts nothing, so a later Cast treats the string holder as
        /// already decoded and casts it directly.
        /// </summary>
        public void Deserialize() { still_serialized = false; }

        /// <summary>
        /// In string form this returns a new decoded object and leaves this one unchanged;
        /// otherwise this object itself is cast. A type argument count that differs from the
        /// object's field count ends in an InvalidCastException.
        /// </summary>
        public Data<T> Cast<T>() => (Data<T>)(still_serialized ? Deserialize<T>() : this);

        public Data<T0, T1> Cast<T0, T1>() => (Data<T0, T1>)(still_serialized ? Deserialize<T0, T1>() : this);

        public Data<T0, T1, T2> Cast<T0, T1, T2>() => (Data<T0, T1, T2>)(still_serialized ? Deserialize<T0, T1, T2>() : this);

        public Data<T0, T1, T2, T3> Cast<T0, T1, T2, T3>() =>
            (Data<T0, T1, T2, T3>)(still_serialized ? Deserialize<T0, T1, T2, T3>() : this);

        public Data<T0, T1, T2, T3, T4> Cast<T0, T1, T2, T3, T4>() =>
            (Data<T0, T1, T2, T3, T4>)(still_serialized ? Deserialize<T0, T1, T2, T3, T4>() : this);

        /// <summary>
        /// Decodes the single string field as JSON of type T0; the new object's flag is false by
        /// default, so casting it again does no further decoding.
        /// </summary>
        public Data Deserialize<T0>() => new Data<T0>(
            JsonHelper.Deserialize<T0>(((Data<string>)this).value));

        /// <summary>
        /// Each string field is decoded on its own with its own type argument, in field order:
        /// value0 as T0, value1 as T1.
        /// </summary>
        public Data Deserialize<T0, T1>()
        {
            var t = (Data<string, string>)this;
            return new Data<T0, T1>(
                JsonHelper.Deserialize<T0>(t.value0),
                JsonHelper.Deserialize<T1>(t.value1));
        }

        public Data Deserialize<T0, T1, T2>()
        {
            var t = (Data<string, string, string>)this;
            return new Data<T0, T1, T2>(
                JsonHelper.Deserialize<T0>(t.value0),
                JsonHelper.Deserialize<T1>(t.value1),
                JsonHelper.Deserialize<T2>(t.value2));
        }

        public Data Deserialize<T0, T1, T2, T3>()
        {
            var t = (Data<string, string, string, string>)this;
            return new Data<T0, T1, T2, T3>(
                JsonHelper.Deserialize<T0>(t.value0),
                JsonHelper.Deserialize<T1>(t.value1),
                JsonHelper.Deserialize<T2>(t.value2),
                JsonHelper.Deserialize<T3>(t.value3));
        }

        public Data Deserialize<T0, T1, T2, T3, T4>()
        {
            var t = (Data<string, string, string, string, string>)this;
            return new Data<T0, T1, T2, T3, T4>(
                JsonHelper.Deserialize<T0>(t.value0),
                JsonHelper.Deserialize<T1>(t.value1),
                JsonHelper.Deserialize<T2>(t.value2),
                JsonHelper.Deserialize<T3>(t.value3),
                JsonHelper.Deserialize<T4>(t.value4));
        }
    }

    /// <summary>
    /// Typed holder for one value, whose saved form is decoded later through Cast&lt;T&gt;.
    /// </summary>
    public class Data<T> : Data
    {
        public T value;

        /// <summary>
        /// A holder built without arguments still reports one field, so its saved size matches its
        /// shape.
        /// </summary>
        public Data()
        {
            num_fields = 1;
        }

        public Data(T value)
        {
            num_fields = 1;
            this.value = value;
        }

        /// <summary>
        /// Two-level encoding: the value becomes JSON text first, that text becomes the field of a
        /// Data&lt;string&gt;, and the wrapper is serialized. Reading it back with
        /// DeserializeToStrings(text, 1) and then Cast&lt;T&gt;() reverses both steps.
        /// </summary>
        public override string SerializeToStrings() =>
            JsonHelper.Serialize(new Data<string>(JsonHelper.Serialize<T>(value)));
    }

    public class Data<T0, T1> : Data
    {
        public T0 value0;
        public T1 value1;

        public Data()
        {
            num_fields = 2;
        }

        public Data(T0 value0, T1 value1)
        {
            num_fields = 2;
            this.value0 = value0;
            this.value1 = value1;
        }

        /// <summary>
        /// Example: for Data&lt;int,bool&gt; each value is serialized separately, both texts go
        /// into a Data&lt;string,string&gt;, and that wrapper is serialized; NumFields, here 2, is
        /// saved next to it so the reader picks the same shape.
        /// </summary>
        public override String SerializeToStrings() =>
            JsonHelper.Serialize(new Data<string, string>(
                JsonHelper.Serialize(value0),
                JsonHelper.Serialize(value1)
            ));
    }

    public class Data<T0, T1, T2> : Data
    {
        public T0 value0;
        public T1 value1;
        public T2 value2;

        public Data()
        {
            num_fields = 3;
        }

        public Data(T0 value0, T1 value1, T2 value2)
        {
            num_fields = 3;
            this.value0 = value0;
            this.value1 = value1;
            this.value2 = value2;
        }

        public override string SerializeToStrings() =>
            JsonHelper.Serialize(new Data<string, string, string>(
                JsonHelper.Serialize(value0),
                JsonHelper.Serialize(value1),
                JsonHelper.Serialize(value2)
            ));
    }

    public class Data<T0, T1, T2, T3> : Data
    {
        public T0 value0;
        public T1 value1;
        public T2 value2;
        public T3 value3;

        public Data()
        {
            num_fields = 4;
        }

        public Data(T0 value0, T1 value1, T2 value2, T3 value3)
        {
            num_fields = 4;
            this.value0 = value0;
            this.value1 = value1;
            this.value2 = value2;
            this.value3 = value3;
        }

        public override string SerializeToStrings() =>
            JsonHelper.Serialize(new Data<string, string, string, string>(
                JsonHelper.Serialize(value0),
                JsonHelper.Serialize(value1),
                JsonHelper.Serialize(value2),
                JsonHelper.Serialize(value3)
            ));
    }

    public class Data<T0, T1, T2, T3, T4> : Data
    {
        public T0 value0;
        public T1 value1;
        public T2 value2;
        public T3 value3;
        public T4 value4;

        public Data()
        {
            num_fields = 5;
        }

        public Data(T0 value0, T1 value1, T2 value2, T3 value3, T4 value4)
        {
            num_fields = 5;
            this.value0 = value0;
            this.value1 = value1;
            this.value2 = value2;
            this.value3 = value3;
            this.value4 = value4;
        }

        /// <summary>
        /// Five fields is the largest shape DeserializeToStrings has a case for.
        /// </summary>
        public override string SerializeToStrings() =>
            JsonHelper.Serialize(new Data<string, string, string, string, string>(
                JsonHelper.Serialize(value0),
                JsonHelper.Serialize(value1),
                JsonHelper.Serialize(value2),
                JsonHelper.Serialize(value3),
                JsonHelper.Serialize(value4)
            ));
    }

    public class PersistentDataManager
    {
        /// <summary>
        /// Created when the class is first used; every static entry point goes through this field.
        /// </summary>
        public static PersistentDataManager Instance = new PersistentDataManager();

        /// <summary>
        /// One saved entry: the persister's tag, its two-level JSON text and its field count, which
        /// picks the shape on reading.
        /// </summary>
        [Serializable]
        public class PersisterData
        {
            public string key;
            public string value;
            public int size;

            public PersisterData()
            {
            }

            public PersisterData(string key, string value, int size)
            {
                this.key = key;
                this.value = value;
                this.size = size;
            }
        }

        /// <summary>
        /// Whole contents of one save file: the scene and arrival tag to resume at, scene and
        /// static entries, and the tags marked removed.
        /// </summary>
        [Serializable]
        public class GameDataSlot
        {
            public string scene;
            public int destination_tag;
            public PersisterData[] data_persisters;
            public string[] removed_persisters;
            public PersisterData[] data_static;
        }

        [Serializable]
        public class DataEntry<DataType>
        {
            public String dataTag;
            public Data<DataType> dataContent;
        }

        protected static PersistentDataManager instance;

        /// <summary>
        /// Init and ClearPersisters empty this set; static registrations survive Init.
        /// </summary>
        protected HashSet<IScenePersister> m_ScenePersisters = new HashSet<IScenePersister>();
        protected HashSet<IStaticPersister> m_StaticPersisters = new HashSet<IStaticPersister>();

        /// <summary>
        /// Latest saved state of each scene persister by tag. Entries read from a file stay in
        /// string form until the load pass swaps in decoded objects.
        /// </summary>
        protected Dictionary<string, Data> m_StoreScene = new Dictionary<string, Data>();

        /// <summary>
        /// After LoadGame these entries stay in string form, since the decoded copy goes to the
        /// persister without being stored back.
        /// </summary>
        protected Dictionary<string, Data> m_StoreStatic = new Dictionary<string, Data>();

        /// <summary>
        /// Tags whose objects were removed; a persister with such a tag and no stored entry gets
        /// LoadRemoved on load.
        /// </summary>
        protected HashSet<string> m_RemovedPersisters = new HashSet<string>();

        /// <summary>
        /// Filled from player preferences by InitPlayerPreferences; -1 when nothing was saved, and
        /// ContinueGame loads only when it is above 0.
        /// </summary>
        protected int m_LastSaveSlot = 0;
        protected string m_CurrentScene;
        protected int m_CurrentDestTag;

        //Singleton
        private PersistentDataManager()
        {
            // Init runs first, so the stores start empty and preferences are read before any
            // Update can run queued work.
            Init();
            // This class is not a MonoBehaviour, so Update is driven through UpdateCaller instead
            // of by a scene object.
            UpdateCaller.Add(Update);
            InitApplication.OnInit += Init;
        }

        ~PersistentDataManager()
        {
            UpdateCaller.Remove(Update);
            InitApplication.OnInit -= Init;
        }

        /// <summary>
        /// Actions queued by LoadPersistersInternal; Update runs them once, in the order added,
        /// then clears the queue.
        /// </summary>
        private event Action schedule;

        /// <summary>
        /// Runs at construction and again on every InitApplication.OnInit. It clears the scene
        /// registrations, stored data and any queued load, then rereads the saved preferences. The
        /// static persisters stay registered: the process-wide managers register only once.
        /// </summary>
        private void Init()
        {
            m_ScenePersisters.Clear();
            m_StoreScene.Clear();
            m_StoreStatic.Clear();
            m_RemovedPersisters.Clear();
            schedule = null;
            InitPlayerPreferences();
        }

        private void Update()
        {
            if (schedule != null)
            {
                schedule();
                // Clearing after the call also drops any action queued while the list was running.
                schedule = null;
            }
        }

        public static void RegisterScenePersister(IScenePersister persister)
        {
            // A persister with a null or empty tag is never registered, so it is neither saved by
            // a full save nor loaded.
            if (!String.IsNullOrEmpty(persister.GetDataTag()))
                Instance?.RegisterScenePersisterInternal(persister);
        }

        public static void UnregisterScenePersister(IScenePersister persister)
        {
            Instance?.UnregisterScenePersisterInternal(persister);
        }

        public static void RegisterStaticPersister(IStaticPersister persister)
        {
            if (!String.IsNullOrEmpty(persister.GetDataTag()))
                Instance?.RegisterStaticPersisterInternal(persister);
        }

        /// <summary>
        /// Looks only in the scene store and returns the entry as stored, possibly still in string
        /// form.
        /// </summary>
        public bool TryGetData(string persister_tag, out Data data)
        {
            return m_StoreScene.TryGetValue(persister_tag, out data);
        }

        public static void UnregisterStaticPersister(IStaticPersister persister)
        {
            Instance?.UnregisterStaticPersisterInternal(persister);
        }

        public static void SaveScenePersisters()
        {
            Instance?.SavePersistersInternal();
        }

        /// <summary>
        /// Removing the stored entry matters because the load pass checks stored data before the
        /// removed set; a leftover entry would get LoadData instead of LoadRemoved.
        /// </summary>
        internal void MarkAsRemoved(string traveller_id)
        {
            m_RemovedPersisters.Add(traveller_id);
            m_StoreScene.Remove(traveller_id);
        }

        public static void LoadScenePersisters()
        {
            Instance?.LoadPersistersInternal();
        }

        /// <summary>
        /// Clears only the registrations; stored data and removed tags remain for the next load.
        /// </summary>
        public static void ClearPersisters()
        {
            Instance?.m_ScenePersisters.Clear();
        }

        /// <summary>
        /// Stores this persister's current state right away instead of waiting for a full save.
        /// </summary>
        public static void SetDirty(IScenePersister dp)
        {
            Instance?.SaveScenePersister(dp);
        }

        protected void SavePersistersInternal()
        {
            // Walks a copy, so a persister that registers or unregisters inside SaveData does not
            // change the set under enumeration, which would throw.
            foreach (var persister in new HashSet<IScenePersister>(m_ScenePersisters))
            {
                SaveScenePersister(persister);
            }
        }

        protected void RegisterScenePersisterInternal(IScenePersister persister)
        {
            m_ScenePersisters.Add(persister);
        }

        protected void UnregisterScenePersisterInternal(IScenePersister persister)
        {
            m_ScenePersisters.Remove(persister);
        }

        protected void RegisterStaticPersisterInternal(IStaticPersister persister)
        {
            m_StaticPersisters.Add(persister);
        }

        protected void UnregisterStaticPersisterInternal(IStaticPersister persister)
        {
            m_StaticPersisters.Remove(persister);
        }

        protected void SaveScenePersister(IScenePersister dp)
        {
            var key = dp.GetDataTag();

            if (!String.IsNullOrEmpty(key))
            {
                var data = dp.SaveData();

                // A null result keeps whatever was stored earlier for this tag.
                if (data != null)
                    m_StoreScene[key] = data;
            }
        }

        protected void SaveStaticPersister(IStaticPersister dp)
        {
            var key = dp.GetDataTag();

            // Unlike the scene version, the returned value is stored as is, with no null check.
            if (!String.IsNullOrEmpty(key))
                m_StoreStatic[key] = dp.SaveData();
        }

        public static event Action OnLoadedScene;

        protected void LoadPersistersInternal()
        {
            // Nothing loads here: two actions are queued and run in order on the next Update,
            // first respawning remembered objects, then handing each scene persister its data. Two
            // calls before that Update queue both actions twice.
            schedule += () => { PersistentSpawner.Instance.SpawnAllRemembered(); };

            schedule += () =>
            {
                // Iterates a copy for the same reason as SavePersistersInternal.
                foreach (var persister in new HashSet<IScenePersister>(m_ScenePersisters))
                {
                    var key = persister.GetDataTag();
                    if (!String.IsNullOrEmpty(key))
                    {
                        // Stored data wins over the removed mark, and a tag in neither gets
                        // LoadNoData. A stored null entry gets none of the three calls, only
                        // PostLoad.
                        if (m_StoreScene.ContainsKey(key))
                        {
                            Data d = m_StoreScene[key];
                            if (d != null)
                            {
                                // Entries read from a file arrive as strings. Only the persister
                                // knows its field types, so it does the conversion, kept for a
                                // save that finds the persister gone.
                                if (d.StillSerialized)
                                    d = m_StoreScene[key] = persister.DeserializeData(d);
                                persister.LoadData(d);
                            }
                        }
                        else if (m_RemovedPersisters.Contains(key))
                        {
                            persister.LoadRemoved();
                        }
                        else
                        {
                            persister.LoadNoData();
                        }

                        // Runs for every tagged persister after its own load call, whichever
                        // branch was taken.
                        persister.PostLoad();
                    }
                }

                // Raised once per pass, after every registered persister has been handled.
                OnLoadedScene?.Invoke();
            };
        }

        public void SaveGame(int slot, SceneTransitionDestination.DestinationTag destinationTag)
        {
            // Current state is captured into both stores first, so the file reflects live objects
            // and not only earlier SetDirty calls.
            SavePersistersInternal();

            SaveStaticData();

            new PlayerPrefWrapper.LastSaveSlot().Set(slot, ref m_LastSaveSlot);
            new PlayerPrefWrapper.CurrentScene().Set(SceneController.CurrentZoneScene.name, ref m_CurrentScene);

            // An arrival tag with no destination in the current scene becomes None in both the
            // preference and the file.
            if (SceneController.GetDestinationFromTag(destinationTag) == null)
            {
                Debug.LogWarning("Saving game: Tag " + destinationTag + " not found! Assigned None instead");
                destinationTag = SceneTransitionDestination.DestinationTag.None;
            }

            new PlayerPrefWrapper.CurrentDestTag().Set((int)destinationTag, ref m_CurrentDestTag);

            GameDataSlot slotData = new GameDataSlot();

            var scene = SceneController.CurrentZoneScene;

            slotData.scene = scene.name;
            slotData.destination_tag = (int)destinationTag;

            // Arrays are sized by the store counts; i counts only the entries actually written.
            slotData.data_persisters = new PersisterData[m_StoreScene.Count];
            slotData.removed_persisters = m_RemovedPersisters.ToArray();

            slotData.data_static = new PersisterData[m_StoreStatic.Count];

            int i = 0;
            foreach (var data in m_StoreScene)
            {
                if (data.Value != null)
                {
                    // NumFields goes with each entry so LoadGame can rebuild the matching
                    // Data<string,...> shape before the persister decodes it.
                    slotData.data_persisters[i] =
                        new PersisterData(data.Key, data.Value.SerializeToStrings(), data.Value.NumFields);
                    i++;
                }
            }

            i = 0;
            foreach (var data in m_StoreStatic)
            {
                slotData.data_static[i] =
                    new PersisterData(data.Key, data.Value.SerializeToStrings(), data.Value.NumFields);
                i++;
            }

            string slotDataStr = JsonHelper.Serialize(slotData);
            slotDataStr = JsonHelper.FormatJson(slotDataStr);
            // Overwrites any earlier file for this slot.
            System.IO.File.WriteAllText(SaveDataPath(slot), slotDataStr);
        }

        void SaveStaticData()
        {
            foreach (var persister in m_StaticPersisters)
                SaveStaticPersister(persister);
        }

        public void ContinueGame()
        {
            // Example: with nothing saved, the default -1 fails the check, as do slot 0 or a slot
            // whose file is gone, so the game starts over with scene data and removed tags
            // cleared; static data stays.
            if (m_LastSaveSlot > 0 && System.IO.File.Exists(SaveDataPath(m_LastSaveSlot)))
            {
                LoadGame(m_LastSaveSlot);
            }
            else
            {
                // start from the beginning
                m_StoreScene.Clear();
                m_RemovedPersisters.Clear();
                SceneController.TransitionToStartGame();
            }
        }

        public void LoadGame(int slot)
        {
            // A missing or unreadable file throws here, before any in-memory state changes.
            string slotDataStr = System.IO.File.ReadAllText(SaveDataPath(slot));
            GameDataSlot slotData = JsonHelper.Deserialize<GameDataSlot>(slotDataStr);

            // store on memory
            m_StoreScene.Clear();

            foreach (var pData in slotData.data_persisters)
            {
                // Entries go in still as strings with the flag set; Dictionary.Add throws if the
                // file repeats a key.
                m_StoreScene.Add(pData.key, Data.DeserializeToStrings(pData.value, pData.size));
            }

            // Replaces the removed set outright instead of merging it with tags from the current
            // session.
            m_RemovedPersisters = new HashSet<string>(slotData.removed_persisters);

            m_StoreStatic.Clear();

            foreach (var pData in slotData.data_static)
            {
                m_StoreStatic.Add(pData.key, Data.DeserializeToStrings(pData.value, pData.size));
            }

            // Static persisters load at once, while scene persisters get their entries only in the
            // pass queued by LoadScenePersisters.
            foreach (var persister in m_StaticPersisters)
            {
                var key = persister.GetDataTag();
                if (!String.IsNullOrEmpty(key) && m_StoreStatic.ContainsKey(key))
                {
                    Data d = m_StoreStatic[key];
                    // Decoded without checking the flag, since every entry here was just read from
                    // the file.
                    d = persister.DeserializeData(d);
                    persister.LoadData(d);
                }
            }

            // and finally load scene
            SceneController.TransitionToScene(slotData.scene,
                (SceneTransitionDestination.DestinationTag)slotData.destination_tag, false);
        }

        protected void InitPlayerPreferences()
        {
            // Defaults when nothing was saved: slot -1, empty scene name and tag 0.
            m_LastSaveSlot = new PlayerPrefWrapper.LastSaveSlot().Get(-1);
            m_CurrentScene = new PlayerPrefWrapper.CurrentScene().Get("");
            m_CurrentDestTag = new PlayerPrefWrapper.CurrentDestTag().Get(0);
        }

        public int GetLastSaveSlot()
        {
            return m_LastSaveSlot;
        }

        public string GetLastSaveScene()
        {
            if (m_LastSaveSlot <= 0)
                return "";

            // Reads the name straight from PlayerPrefs under the "current_scene" key, not from the
            // cached m_CurrentScene.
            return PlayerPrefs.GetString("current_scene");
        }

        private string SaveDataPath(int slot)
        {
            string path = Application.persistentDataPath + "/dark_abyss_";
            // Pads slots below 10 with one zero: slot 3 gives a name ending in _03.save and slot
            // 12 one ending in _12.save, both under Application.persistentDataPath.
            if (slot < 10)
            {
                path += "0";
            }

            path += slot + ".save";

            return path;
        }
    }
}
