// Stand-in for UnityEngine.Object: names, destruction (a destroyed object equals null), Instantiate, Find.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public class Object
    {
        static int s_NextId = 1;
        int m_InstanceId = s_NextId++;
        string m_Name = "";
        internal bool m_Destroyed;

        public string name { get => GetName(); set => SetName(value); }
        internal virtual string GetName() => m_Name;
        internal virtual void SetName(string value) => m_Name = value;

        public int GetInstanceID() => m_InstanceId;

        static bool IsNull(Object o) => ReferenceEquals(o, null) || o.m_Destroyed;

        public static bool operator ==(Object a, Object b)
        {
            bool an = IsNull(a), bn = IsNull(b);
            if (an || bn) return an && bn;
            return ReferenceEquals(a, b);
        }
        public static bool operator !=(Object a, Object b) => !(a == b);
        public static implicit operator bool(Object o) => !IsNull(o);
        public override bool Equals(object other) => other is Object o ? this == o : other == null && IsNull(this);
        public override int GetHashCode() => m_InstanceId;
        public override string ToString() => $"{name} ({GetType().FullName})";

        public static void Destroy(Object obj) => Destroy(obj, 0f);
        public static void Destroy(Object obj, float t)
        {
            if (IsNull(obj)) return;
            Engine.ScheduleDestroy(obj, t);
        }

        public static void DontDestroyOnLoad(Object target)
        {
            GameObject go = target as GameObject ?? (target as Component)?.gameObject;
            // The root of a child object is kept here. Unity only warns and keeps nothing when the
            // target is not a root object or on one.
            if (go != null) go.transform.root.gameObject.m_Scene = null;
        }

        public static T Instantiate<T>(T original) where T : Object => (T)Engine.Clone(original, null);
        public static T Instantiate<T>(T original, Transform parent) where T : Object => (T)Engine.Clone(original, parent);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object => Instantiate(original, position, rotation, null);
        public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object
        {
            T clone = (T)Engine.Clone(original, parent, root => root.SetPositionAndRotation(position, rotation));
            return clone;
        }

        public static T[] FindObjectsOfType<T>() where T : Object => FindObjectsOfType<T>(false);
        public static T[] FindObjectsOfType<T>(bool includeInactive) where T : Object => Engine.FindAll(typeof(T), includeInactive).Cast<T>().ToArray();
        public static T FindObjectOfType<T>() where T : Object => Engine.FindAll(typeof(T), false).Cast<T>().FirstOrDefault();

        /// <summary>Shallow copy of the fields; Engine.Clone deep-copies what Unity serializes.</summary>
        internal Object CloneShallow()
        {
            var copy = (Object)MemberwiseClone();
            copy.m_InstanceId = s_NextId++;
            return copy;
        }
    }
    public enum Space { World, Self }
}
