/*
 * Stores named values as TypedObject wrappers in a dictionary that Unity can serialize.
 * OnBeforeSerialize copies the entries into parallel key and value lists, and OnAfterDeserialize
 * rebuilds the dictionary from them. SetVar records each value with its generic type, and GetVar
 * unwraps and casts back with a fallback. IncreaseVar adds int, float or string values, and
 * GetSerializedData and DeserializeData convert to and from a DataContainer.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.Utils
{
    [Serializable]
    public class VarListTyped : Dictionary<string, TypedObject>, ISerializationCallbackReceiver
    {
        [SerializeField]
        private List<string> _Keys;
        [SerializeField]
        private List<TypedObject> _Values;


        public TV SetVar<TV>(string key, TV value)
        {
            TypedObject to;
            // A TypedObject argument is rewrapped from its real type and object, so the stored
            // entry is a new wrapper; any other value is recorded with typeof(TV), so
            // SetVar<object> records object.
            if (typeof(TV) == typeof(TypedObject))
            {
                TypedObject torig = value as TypedObject;
                to = new TypedObject(torig.GetRealType(), torig.GetTheObject());
            }
            else
            {
                to = new TypedObject(typeof(TV), value);
            }

            this[key] = to;

            if (typeof(TV) == typeof(TypedObject))
            {
                return (TV)(object)to;
            }
            else
            {
                return to.GetTheObject<TV>();
            }
        }

        public TV GetVar<TV>(string key)
        {
            return GetVar(key, default(TV));
        }
        public string GetVarAsString(string key, string default_value = "0")
        {
            TypedObject tobject;
            if (TryGetValue(key, out tobject)) return tobject.GetTheObject().ToString();
            return default_value;
        }

        public TV GetVar<TV>(string key, TV default_value)
        {
            TV rtv = default_value;

            TypedObject tobject;
            if(TryGetValue(key, out tobject))
            {
                try
                {
                    // Cast is a direct (T) cast, so an unboxing to another value type, such as a
                    // boxed int read as float, throws and is swallowed, leaving default_value, as
                    // does a missing key.
                    object value = typeof(TV) == typeof(TypedObject) ? tobject : tobject.GetTheObject();
                    rtv = Cast<TV>(value); 
                }
                catch
                {
                }
            }
            return rtv;
        }

        public bool IsDefinedVar(string key)
        {
            return ContainsKey(key);
        }

        public T IncreaseVar<T>(string name, T inc)
        {
            if (typeof(T) == typeof(TypedObject))
            {
                var typed_inc = Cast<TypedObject>(inc);
                var actual = GetVar<TypedObject>(name);
                // A missing variable takes the increment as its first value; otherwise the sum is
                // computed with the stored value's type but saved under the increment's type.
                if (actual == null)
                {
                    return SetVar(name, inc);
                }

                var incremented = InternalSum(actual.GetRealType(), actual.GetTheObject(), typed_inc.GetTheObject());
                return Cast<T>(SetVar(name, new TypedObject(typed_inc.GetRealType(), incremented)));
            }
            else
            {
                // A missing variable reads as default(T): IncreaseVar("n", 1) on an absent n
                // stores 1, and a string increment on an absent key stores just that string.
                var actual = GetVar<T>(name);
                return SetVar(name, InternalSum(actual, inc));
            }
        }

        private T InternalSum<T>(T v1, T v2)
        {
            return Cast<T>(InternalSum(typeof(T), v1, v2));
        }

        private object InternalSum(System.Type t, object o1, object o2)
        {
            // Only int, float and string can be added; any other type logs an error and returns
            // the first value, which the caller stores again.
            if (t == typeof(int)) return (Cast<int>(o1) + Cast<int>(o2));
            if (t == typeof(float)) return (Cast<float>(o1) + Cast<float>(o2));
            if (t == typeof(string)) return (Cast<string>(o1) + Cast<string>(o2));
            Debug.LogError("GlobalVars:: Cant add values [" + o1 + "] and [" + o2 + "]");
            return o1;
        }

        private T Cast<T>(object o)
        {
            return (T)o;
        }

        public void OnBeforeSerialize()
        {
            // An empty dictionary is written as null lists, which OnAfterDeserialize treats as
            // empty.
            if(Count == 0)
            {
                _Keys = null;
                _Values = null;
                return;
            }
            else
            {
                _Keys = new List<string>(Count);
                _Values = new List<TypedObject>(Count);
                foreach (var pair in this)
                {
                    _Keys.Add(pair.Key);
                    _Values.Add(pair.Value);
                }
            }
        }

        public void OnAfterDeserialize()
        {
            // Pairs are restored up to the shorter list's length, and a duplicate key in the lists
            // makes Dictionary.Add throw.
            Clear();

            if (_Keys != null && _Values != null)
            { 
                for (int i = 0; i != Math.Min(_Keys.Count, _Values.Count); ++i)
                {
                    Add(_Keys[i], _Values[i]);
                }
            }
        }

        public VarList GetList()
        {
            VarList list = new VarList();
            foreach (var pair in this)
            {
                // Entries are unwrapped to their plain objects, in dictionary enumeration order.
                list.Add(new KeyValuePair<string, object>(pair.Key, pair.Value.GetTheObject()));
            }
            return list;
        }

        public DataContainer.SerializedData GetSerializedData()
        {
            DataContainer dc = new DataContainer();
            foreach (var pair in this)
            {
                pair.Value.AddToDataContainer(pair.Key, ref dc);
            }
            return dc.Serialize();
        }

        public void DeserializeData(DataContainer.SerializedData data)
        {
            this.Clear();

            // Groups load as bool, int, float, then string, each recorded with that type; a key
            // present in two groups keeps the later group's value.
            foreach (KeyValuePair<string, bool> pair in data.m_Bools)
            {
                SetVar(pair.Key, pair.Value);
            }
            foreach (KeyValuePair<string, int> pair in data.m_Ints)
            {
                SetVar(pair.Key, pair.Value);
            }
            foreach (KeyValuePair<string, float> pair in data.m_Floats)
            {
                SetVar(pair.Key, pair.Value);
            }
            foreach (KeyValuePair<string, string> pair in data.m_Strings)
            {
                SetVar(pair.Key, pair.Value);
            }
        }
    }
}
