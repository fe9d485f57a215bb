/*
 * Rule-based translation contracts: rules hold branches keyed by suffix, branches hold condition
 * sets, and each level's GetValue returns a bool with the value through out.
 */
using System;
using System.Collections.Generic;

namespace Ixralin.TranslationCore
{
    public interface ICondition
    {
        bool Check(List<string> parameters);
    }
    /// <summary>
    /// Being IComparable, condition sets can be ordered with List.Sort or similar.
    /// </summary>
    public interface IConditionSet : IComparable<IConditionSet>
    {
        bool Check(List<string> parameters);
        string GetValue();
        int GetSize();
    }

    public interface IRule
    {
        void AddBranch(string suffix, string value);
        /// <summary>
        /// Returns false when no value applies; the string comes back through out.
        /// </summary>
        bool GetValue(List<string> parameters, out string value);
    }

    public interface IRuleBranch
    {
        void AddConditionSet(string conditions, string value);
        bool GetValue(List<string> parameters, out string value);
    }
}
