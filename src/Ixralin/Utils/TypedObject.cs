/*
 * Stores one value of a fixed set of kinds (int, float, bool, string, GameObject, CmdDefinition,
 * StateEventMachine) in Unity-serialized fields, with a tag field saying which slot is live.
 * Static lookup tables keyed by the tag send every reset, write, read and emptiness test to the
 * matching slot, so each kind needs an entry in each table. Callers pick a kind with Set,
 * optionally with a value, then read it back untyped or as T. Primitive kinds can also be copied
 * into a DataContainer under a name.
 */
namespace Ixralin.Utils
{
    using System;
    using System.Collections.Generic;
    using UnityEngine;
    using Ixralin.Commands;

    [Serializable]
    public class TypedObject
    {
        /// <summary>
        /// Tag naming the live slot. Reads, HasValue and AddToDataContainer all dispatch on it, and
        /// the table indexers throw if it holds a kind the table lacks.
        /// </summary>
        [SerializeField] VarTypes m_type;

        /// <summary>
        /// One slot per kind, and only the slot named by m_type is meaningful. Switching kind
        /// resets just the new slot, so older slots keep stale values that Unity still serializes.
        /// </summary>
        [SerializeField] int vInt;
        [SerializeField] float vFloat;
        [SerializeField] bool vBool;
        [SerializeField] string vString;
        [SerializeField] GameObject vGameObject;
        [SerializeField] CmdDefinition vCommand;
        [SerializeField] StateEventMachine vStateEventMachine;

        /// <summary>
        /// enum_to_type and type_to_enum are kept as inverses.
        /// </summary>
        private static readonly Dictionary<VarTypes, Type> enum_to_type = new Dictionary<VarTypes, Type>()
        {
            { VarTypes.Int, typeof(int) },
            { VarTypes.Float, typeof(float) },
            { VarTypes.Bool, typeof(bool) },
            { VarTypes.String, typeof(string) },
            { VarTypes.GameObject, typeof(GameObject) },
            { VarTypes.Command, typeof(CmdDefinition) },
            { VarTypes.StateEventMachine, typeof(StateEventMachine) }
        };
        /// <summary>
        /// Lookup here matches the exact Type, so a type derived from CmdDefinition is not found,
        /// even though Set(VarTypes, object) accepts such a value.
        /// </summary>
        private static readonly Dictionary<Type, VarTypes> type_to_enum = new Dictionary<Type, VarTypes>()
        {
            { typeof(int), VarTypes.Int },
            { typeof(float), VarTypes.Float },
            { typeof(bool), VarTypes.Bool },
            { typeof(string), VarTypes.String },
            { typeof(GameObject), VarTypes.GameObject},
            { typeof(CmdDefinition), VarTypes.Command},
            { typeof(StateEventMachine), VarTypes.StateEventMachine}
        };
        /// <summary>
        /// Display names. Unlike the other tables this one also covers Unknown, so the tag
        /// TypeToEnum returns on failure still has a name.
        /// </summary>
        private static readonly Dictionary<VarTypes, string> enum_to_string = new Dictionary<VarTypes, string>()
        {
            { VarTypes.Int, "Integer" },
            { VarTypes.Float, "Float" },
            { VarTypes.Bool, "Boolean" },
            { VarTypes.String, "String" },
            { VarTypes.GameObject, "GameObject" },
            { VarTypes.Command, "Command" },
            { VarTypes.StateEventMachine, "State Event Machine" },
            { VarTypes.Unknown, "Unknown" }
        };
        /// <summary>
        /// Reset actions run by Set(VarTypes), each clearing only its own slot. For example,
        /// switching from Int 5 to String leaves vInt at 5 and sets vString to "".
        /// </summary>
        private static readonly Dictionary<VarTypes, Action<TypedObject>> default_of_type = new Dictionary<VarTypes, Action<TypedObject>>(){
            { VarTypes.Int, (TypedObject to) => to.vInt = default},
            { VarTypes.Float, (TypedObject to) => to.vFloat = default},
            { VarTypes.Bool, (TypedObject to) => to.vBool = false},
            { VarTypes.String, (TypedObject to) => to.vString = ""},
            { VarTypes.GameObject, (TypedObject to) => to.vGameObject = null},
            { VarTypes.Command, (TypedObject to) => to.vCommand = null},
            { VarTypes.StateEventMachine, (TypedObject to) => to.vStateEventMachine = null}
        };
        /// <summary>
        /// Writers cast the boxed value straight to the slot type. Set(VarTypes, object) checks
        /// compatibility first, so these casts see only accepted values.
        /// </summary>
        private static readonly Dictionary<VarTypes, Action<TypedObject, System.Object>> set_of_type = new Dictionary<VarTypes, Action<TypedObject, System.Object>>(){
            { VarTypes.Int, (TypedObject to, System.Object v) => to.vInt = (int)v},
            { VarTypes.Float, (TypedObject to, System.Object v) => to.vFloat = (float)v},
            { VarTypes.Bool, (TypedObject to, System.Object v) => to.vBool = (bool)v},
            { VarTypes.String, (TypedObject to, System.Object v) => to.vString = (string)v},
            { VarTypes.GameObject, (TypedObject to, System.Object v) => to.vGameObject = (GameObject)v},
            { VarTypes.Command, (TypedObject to, System.Object v) => to.vCommand = (CmdDefinition)v},
            { VarTypes.StateEventMachine, (TypedObject to, System.Object v) => to.vStateEventMachine = (StateEventMachine)v}
        };
        private static readonly Dictionary<VarTypes, Func<TypedObject, System.Object>> get_of_type = new Dictionary<VarTypes, Func<TypedObject, System.Object>>(){
            { VarTypes.Int, (TypedObject to) => to.vInt},
            { VarTypes.Float, (TypedObject to) => to.vFloat},
            { VarTypes.Bool, (TypedObject to) => to.vBool},
            { VarTypes.String, (TypedObject to) => to.vString},
            { VarTypes.GameObject, (TypedObject to) => to.vGameObject},
            { VarTypes.Command, (TypedObject to) => to.vCommand},
            { VarTypes.StateEventMachine, (TypedObject to) => to.vStateEventMachine}
        };
        /// <summary>
        /// Value kinds always count as set, even at 0 or false. Strings need at least one
        /// character. The GameObject test uses Unity's overloaded null comparison, which also
        /// treats a destroyed object as null.
        /// </summary>
        private static readonly Dictionary<VarTypes, Func<TypedObject, bool>> has_value_of_type = new Dictionary<VarTypes, Func<TypedObject, bool>>(){
            { VarTypes.Int, _ => true},
            { VarTypes.Float, _ => true},
            { VarTypes.Bool, _ => true},
            { VarTypes.String, to => !string.IsNullOrEmpty(to.vString)},
            { VarTypes.GameObject, to => to.vGameObject != null && to.vGameObject.transform != null},
            { VarTypes.Command, to => to.vCommand != null },
            { VarTypes.StateEventMachine, to => to.vStateEventMachine != null },
        };

        /// <summary>
        /// On a miss this logs and returns Unknown instead of throwing.
        /// </summary>
        public static VarTypes TypeToEnum(Type type)
        {
            if (type_to_enum.TryGetValue(type, out VarTypes value))
                return value;

            Debug.LogError("TypedObject::TypeToEnum: Type not suported!");
            return VarTypes.Unknown;
        }
        /// <summary>
        /// On a miss this logs and returns typeof(object) instead of throwing.
        /// </summary>
        public static Type EnumToType(VarTypes type)
        {
            if (enum_to_type.TryGetValue(type, out Type value))
                return value;

            Debug.LogError("TypedObject::EnumToType: Type not suported!");
            return typeof(System.Object);
        }

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public TypedObject()
        {
            
        }
        public TypedObject(Type type)
        {
            Set(type);
        }
        public TypedObject(VarTypes type)
        {
            Set(type);
        }
        public TypedObject(Type type, System.Object obj)
        {
            Set(type, obj);
        }
        public TypedObject(VarTypes type, System.Object obj)
        {
            Set(type, obj);
        }

        /// <summary>
        /// Unlike TypeToEnum, this uses the indexer, so an unsupported type throws
        /// KeyNotFoundException rather than logging.
        /// </summary>
        public void Set(Type type)
        {
            Set(type_to_enum[type]);
        }
        /// <summary>
        /// Same indexer lookup as Set(Type), so unsupported types throw before any compatibility
        /// check runs.
        /// </summary>
        private void Set(Type type, System.Object obj)
        {
            Set(type_to_enum[type], obj);
        }
        /// <summary>
        /// Sets the kind and clears that slot to its default. A kind absent from default_of_type,
        /// such as Unknown, throws after m_type has already been assigned.
        /// </summary>
        public void Set(VarTypes type)
        {
            m_type = type;
            default_of_type[type](this);
        }
        private void Set(VarTypes type, System.Object obj)
        {
            // The check does not convert between kinds: a boxed long or double for an Int slot is
            // rejected, but a subclass of a reference kind is accepted, and null only for a
            // reference kind. When the check fails, both the kind and the value stay unchanged.
            if (obj == null ? !EnumToType(type).IsValueType : EnumToType(type).IsAssignableFrom(obj.GetType()))
            {
                m_type = type;
                set_of_type[type](this, obj);
            }
            else
            {
                Debug.LogError("Typed::Object: Invalid Set!");
            }
        }

        /// <summary>
        /// Returns the live slot boxed. For example, an Int tag yields a boxed int even if vString
        /// also holds text.
        /// </summary>
        public System.Object GetTheObject()
        {
            return get_of_type[m_type](this);
        }
        /// <summary>
        /// The check runs from T toward the stored type. For an Int value, T of object or int
        /// passes, while T of float or long logs and returns default(T) without any numeric
        /// conversion.
        /// </summary>
        public T GetTheObject<T>()
        {
            if (!typeof(T).IsAssignableFrom(enum_to_type[m_type]))
            {
                Debug.LogError("TypedObject::GetTheObject: Trying read a wrong type!");
                return default;
            }
            return (T)(get_of_type[m_type](this));
        }

        public VarTypes GetTheType()
        {
            return m_type;
        }

        public string GetStringType()
        {
            return enum_to_string[m_type];
        }

        /// <summary>
        /// If t is unsupported, TryGetValue leaves value at the enum's default and that tag's name
        /// is returned with no log.
        /// </summary>
        public static string GetStringType(Type t)
        {
            type_to_enum.TryGetValue(t, out VarTypes value);
            return enum_to_string[value];
        }

        public static string GetStringType(VarTypes varType)
        {
            return enum_to_string[varType];
        }

        public Type GetRealType()
        {
            return EnumToType(m_type);
        }

        /// <summary>
        /// Dispatches on the current tag, so the result reflects only the live slot, never stale
        /// ones.
        /// </summary>
        public bool HasValue()
        {
            return has_value_of_type[m_type](this);
        }

        /// <summary>
        /// Only Bool, Int, Float and String are copied. GameObject, Command and StateEventMachine
        /// values are skipped without a log, and the container is left untouched for them.
        /// </summary>
        public void AddToDataContainer(string name_var, ref DataContainer data_container)
        {
            switch(m_type)
            {
                case VarTypes.Bool:
                    data_container.StoreBool(name_var, vBool);
                    break;
                case VarTypes.Int:
                    data_container.StoreInt(name_var, vInt);
                    break;
                case VarTypes.Float:
                    data_container.StoreFloat(name_var, vFloat);
                    break;
                case VarTypes.String:
                    data_container.StoreString(name_var, vString);
                    break;
            }
        }
    }
}
