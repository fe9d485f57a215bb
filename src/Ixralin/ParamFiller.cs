/*
 * A base component that adds named values to a VarList. Subclasses override GetParams to return
 * their Param fields. Fill walks that list and lets each param add itself under its name, skipping
 * blank names. FillParam lets subclasses add other values directly.
 */
using Ixralin.Commands;
using Ixralin.Utils;
using System;
using System.Collections.Generic;
using System.Text.RegularExpressions;
using UnityEngine;

namespace Ixralin
{
    public class ParamFiller : MonoBehaviour
    {
        [Serializable]
        public class ParamString : Param<string> { public ParamString(string _description) : base(_description) {} public ParamString(string _description, string _name) : base(_description, null, _name) {} public ParamString(string _description, string _name, string _value) : base(_description, _value, _name) {} }

        [Serializable]
        public class ParamInt : Param<int> { public ParamInt(string _description) : base(_description) {} public ParamInt(string _description, int _value) : base(_description, _value) {} public ParamInt(string _description, int _value, string _name) : base(_description, _value, _name) {} }

        public interface IParam
        {
            void Fill(VarList list);
        }

        public class Param<T> : IParam
        {
            public string m_description;
            public string m_name;
            public T m_value;

            public Param(string _description, T _value, string _name)
            {
                m_description = _description;
                m_value = _value;
                // Whitespace anywhere in the name is removed; for example, "Item Key" becomes
                // "ItemKey".
                m_name = Regex.Replace(_name, @"\s+", "");
            }

            /// <summary>
            /// With no name given, the description doubles as the name.
            /// </summary>
            public Param(string _description, T _value) : this(_description, _value, _description) { }
            public Param(string _description) : this(_description, default(T), _description) { }

            void IParam.Fill(VarList list)
            {
                if (!string.IsNullOrWhiteSpace(m_name))
                {
                    list.Add(m_name.Trim(), m_value);
                }
            }
        }

        public virtual void Fill(VarList paramList)
        {
            foreach(var param in GetParams())
            {
                param.Fill(paramList);
            }
        }

        protected void FillParam(VarList list, string name, object value)
        {
            if (!string.IsNullOrWhiteSpace(name))
            {
                list.Add(name, value);
            }
        }

        /// <summary>
        /// The base returns an empty list, so Fill adds nothing unless a subclass overrides this.
        /// </summary>
        public virtual List<IParam> GetParams()
        {
            return new List<IParam>();
        }
    }
}
