using System;
using UnityEngine;

namespace Ixralin
{
    /// <summary>
    /// Draws a field in the inspector only while the compared field holds the compared value (or one
    /// of the values of an array).
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class DrawIfAttribute : PropertyAttribute
    {
        public enum DisablingType { DontDraw }

        public string comparedPropertyName;
        public object comparedValue;
        public DisablingType disablingType;

        public DrawIfAttribute(string comparedPropertyName, object comparedValue, DisablingType disablingType = DisablingType.DontDraw)
        {
            this.comparedPropertyName = comparedPropertyName;
            this.comparedValue = comparedValue;
            this.disablingType = disablingType;
        }
    }

    /// <summary>
    /// The inverse of DrawIf: the field is hidden while the compared field holds the
    /// compared value.
    /// </summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
    public class HideIfAttribute : PropertyAttribute
    {
        public string comparedPropertyName;
        public object comparedValue;
        public DrawIfAttribute.DisablingType disablingType;

        public HideIfAttribute(string comparedPropertyName, object comparedValue, DrawIfAttribute.DisablingType disablingType = DrawIfAttribute.DisablingType.DontDraw)
        {
            this.comparedPropertyName = comparedPropertyName;
            this.comparedValue = comparedValue;
            this.disablingType = disablingType;
        }
    }

    /// <summary>
    /// Markers for property drawers: a scene picker for a scene name string, and an id filled once
    /// with a unique value.
    /// </summary>
    public class SceneNameAttribute : PropertyAttribute { }
    public class UniqueIdentifierAttribute : PropertyAttribute { }
}
