/*
 * Lets a serialized value be replaced by another serialized value chosen somewhere else.
 * ValueOverrider holds a candidate value and an override_it switch, and its Get returns either
 * that value or the default it is given. OverridableValue holds its own value and, when read,
 * defers to an attached overrider; without one, it logs a warning and uses its own value. The
 * float, int and bool subclasses are marked Serializable so that they can appear as inspector
 * fields.
 */
using System;
using UnityEngine;

namespace Ixralin
{
    public class ValueOverrider<T>
    {
        [SerializeField]
        private T value;
        [SerializeField]
        private bool override_it = true;

        protected ValueOverrider(T value)
        {
            this.value = value;
        }

        /// <summary>
        /// For example, with value 5 and override_it true, Get(3) returns 5; with override_it
        /// false, it returns 3.
        /// </summary>
        public T Get(T default_value)
        {
            if (!override_it)
            {
                return default_value;
            }

            return value;
        }
    }

    public class OverridableValue<T>
    {
        [SerializeField]
        private T value;

        private ValueOverrider<T> m_Overrider;
        /// <summary>
        /// The setter is the only way to attach an overrider. m_Overrider is private and has no
        /// SerializeField attribute, so it must be assigned in code.
        /// </summary>
        public ValueOverrider<T> Overrider { set { m_Overrider = value; } }

        protected OverridableValue(T value)
        {
            this.value = value;
        }

        public T Value
        {
            get
            {
                // Each read without an overrider logs the warning again.
                if (m_Overrider == null)
                {
                    Debug.LogWarning("Overridable value without value overrider!");
                    return value;
                }

                // The overrider chooses between its own value and this one, with this one acting
                // as the default.
                return m_Overrider.Get(value);
            }
        }
    }

    [Serializable]
    public class FloatOverrider : ValueOverrider<float>
    {
        public FloatOverrider(float value) : base(value) { }
    }

    [Serializable]
    public class IntOverrider : ValueOverrider<int>
    {
        public IntOverrider(int value) : base(value) { }
    }

    [Serializable]
    public class BoolOverrider : ValueOverrider<bool>
    {
        public BoolOverrider(bool value) : base(value) { }
    }

    [Serializable]
    public class OverridableFloat : OverridableValue<float>
    {
        public OverridableFloat(float value) : base(value) { }
    }

    [Serializable]
    public class OverridableInt : OverridableValue<int>
    {
        public OverridableInt(int value) : base(value) { }
    }

    [Serializable]
    public class OverridableBool : OverridableValue<bool>
    {
        public OverridableBool(bool value) : base(value) { }
    }
}
