/*
 * Keeps named values of five kinds (bool, int, float, Vector3, string) in one dictionary per kind,
 * so the same name can hold a separate value in each kind. Store methods add entries and Restore
 * methods read them back. Serialize copies every dictionary into a list of key/value pairs inside
 * a plain struct. Deserialize rebuilds the dictionaries from such a struct and replaces whatever
 * was held before.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;


namespace Ixralin
{
    using Vector3 = UnityEngine.Vector3;
    using Data = System.Collections.IEnumerable;

    public class DataContainer
    {

        #region Serializable data

        /// <summary>
        /// Uses lists of pairs rather than dictionaries, so the whole container can be passed
        /// around as a single value struct.
        /// </summary>
        public struct SerializedData
        {
            public List<KeyValuePair<string, bool>>     m_Bools;
            public List<KeyValuePair<string, int>>      m_Ints;
            public List<KeyValuePair<string, float>>    m_Floats;
            public List<KeyValuePair<string, Vector3>>  m_Vec3s;
            public List<KeyValuePair<string, string>>   m_Strings;
        }

        #endregion

        #region Private members

        private Dictionary<string, bool> m_Bools = new Dictionary<string, bool>();
        private Dictionary<string, int> m_Ints = new Dictionary<string, int>();
        private Dictionary<string, float> m_Floats = new Dictionary<string, float>();
        private Dictionary<string, Vector3> m_Vec3s = new Dictionary<string, Vector3>();
        private Dictionary<string, string> m_Strings = new Dictionary<string, string>();

        #endregion

        #region Public methods

        public void Clear()
        {
            m_Bools.Clear();
            m_Ints.Clear();
            m_Floats.Clear();
            m_Vec3s.Clear();
            m_Strings.Clear();
        }

        /// <summary>
        /// Dictionary.Add throws ArgumentException if the name already exists in that kind, so an
        /// existing value can't be overwritten. To store it again, call Clear first or rebuild
        /// through Deserialize.
        /// </summary>
        public void StoreBool(string name, bool value) => m_Bools.Add(name, value);
        public void StoreInt(string name, int value) => m_Ints.Add(name, value);
        public void StoreFloat(string name, float value) => m_Floats.Add(name, value);
        public void StoreVec3(string name, Vector3 value) => m_Vec3s.Add(name, value);
        public void StoreString(string name, string value) => m_Strings.Add(name, value);

        /// <summary>
        /// A missing name gives false, 0, 0f, Vector3.zero or null. A stored default therefore
        /// looks the same as a name that was never stored.
        /// </summary>
        public bool     RestoreBool(string name)     => m_Bools.TryGetValue(name, out bool value)    ? value : false;
        public int      RestoreInt(string name)      => m_Ints.TryGetValue(name, out int value)      ? value : 0;
        public float    RestoreFloat(string name)    => m_Floats.TryGetValue(name, out float value)  ? value : 0;
        public Vector3  RestoreVec3(string name)     => m_Vec3s.TryGetValue(name, out Vector3 value) ? value : default;
        public string   RestoreString(string name)   => m_Strings.TryGetValue(name, out string value)? value : null;
        
        
        /// <summary>
        /// ToList makes new lists, so values stored after this call don't show up in the returned
        /// struct.
        /// </summary>
        public SerializedData Serialize()
        {
            return new SerializedData
            {
                m_Bools     = m_Bools.ToList(),
                m_Ints      = m_Ints.ToList(),
                m_Floats    = m_Floats.ToList(),
                m_Vec3s     = m_Vec3s.ToList(),
                m_Strings   = m_Strings.ToList()
            };
        }

        public void Deserialize(SerializedData data)
        {
            Clear();

            // ToDictionary throws on a duplicate key and on a null list. If it throws partway
            // through, the kinds already rebuilt stay replaced and the later kinds stay empty from
            // Clear.
            m_Bools = data.m_Bools.ToDictionary(x => x.Key, x => x.Value);
            m_Ints = data.m_Ints.ToDictionary(x => x.Key, x => x.Value);
            m_Floats = data.m_Floats.ToDictionary(x => x.Key, x => x.Value);
            m_Vec3s = data.m_Vec3s.ToDictionary(x => x.Key, x => x.Value);
            m_Strings = data.m_Strings.ToDictionary(x => x.Key, x => x.Value);
        }

        #endregion

    }
}
