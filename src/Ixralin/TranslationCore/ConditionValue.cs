/*
 * Parses one condition token into a source of a value. "$n" reads the n-th call parameter counting
 * from 1, ":name" reads a special value, and anything else is a constant. Create chooses the kind
 * by the first character, so a constant cannot begin with $ or :.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.TranslationCore
{
    public abstract class ConditionValue
    {
        public abstract string GetValue(List<string> parameters);
    
        internal static ConditionValue Create(string value)
        {
            if(value.StartsWith("$"))
            {
                return new ValueParam(int.Parse(value.Substring(1)));
            }
            if(value.StartsWith(":"))
            {
                return new SpecialValue(value.Substring(1));
            }
            return new ValueConst(value);
        }
    }

    class ValueConst : ConditionValue
    {
        string value_;

        public ValueConst(string value)
        {
            value_ = value;
        }

        public override string GetValue(List<string> parameters)
        {
            return value_;
        }
    }

    class ValueParam : ConditionValue
    {
        int index_;

        public ValueParam(int index)
        {
            // The index is stored zero-based, so "$2" gives index 1, the second parameter. An
            // index past the end of the list makes GetValue throw.
            index_ = index - 1;
        }

        public override string GetValue(List<string> parameters)
        {
            return parameters[index_];
        }
    }

    class SpecialValue : ConditionValue
    {
        string name_;

        public SpecialValue(string name)
        {
            name_ = name;
        }

        public override string GetValue(List<string> parameters)
        {
            // Only "input" is recognised; any other name is logged as an error.
            if (name_ == "input") return Translator.CurrentInput;
            Debug.LogError("Spcecial value" + name_ + "unknown!");
            return "";
        }
    }
}
