/*
 * Stores values of mixed types in an object list and reads them back by index, cast to the
 * requested type. A failed cast or a bad index logs an error and returns default(T). GetFirst and
 * GetNext read the values in order through a cursor. MakeList builds a GenericList, or a subclass
 * of it, from one to three arguments in order.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.Utils
{
    /// <summary>
    /// Generic class to deal with list of arguments of different types
    /// </summary>
    public class GenericList 
    {
        private List<object> list;
        public GenericList() => list = new List<object>();

        /// <summary>
        /// Read cursor shared by GetFirst and GetNext.
        /// </summary>
        int m_idx;

        public void Add<T>(T o) {
            try
            {
                list.Add(o);
            } catch
            {
                Debug.LogError("Invalid Cast on GenericList::Add");
                list.Add(default(T));
            }
        }

        public T Get<T>(int index)
        {
            try
            {
                // The catch covers both an invalid cast and an out-of-range index. For example, an
                // int 5 read as float fails to unbox and returns 0f.
                return (T)list[index];
            } catch
            {
                Debug.LogError("Invalid Cast on GenericList::Get");
                return default(T);
            }
        }

        public T GetFirst<T>() {
            // GetFirst resets the cursor to 0. GetNext increments before reading, so after
            // GetFirst it reads index 1; called on a fresh list without GetFirst, it also starts
            // at index 1.
            m_idx = 0;
            return Get<T>(0);
        }
        public T GetNext<T>() => Get<T>(++m_idx);

        /// <summary>
        /// The generic T lets callers build a subclass instance directly from the arguments.
        /// </summary>
        public static T MakeList<T, T1>(T1 t1)
            where T : GenericList, new()
        {
            var inst = new T();
            inst.Add(t1);

            return inst;
        }

        public static T MakeList<T, T1, T2>(T1 t1, T2 t2)
            where T : GenericList, new()
        {
            var inst = new T();
            inst.Add(t1);
            inst.Add(t2);

            return inst;
        }

        public static T MakeList<T, T1, T2, T3>(T1 t1, T2 t2, T3 t3)
            where T : GenericList, new()
        {
            var inst = new T();
            inst.Add(t1);
            inst.Add(t2);
            inst.Add(t3);

            return inst;
        }
    }
}
