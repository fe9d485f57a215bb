using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.TranslationCore
{
    /// <summary>
    /// Keeps the condition sets for one parameter count in a SortedSet and returns the value of the
    /// first set, in sort order, whose conditions hold. Sets that compare as equal are stored once,
    /// and when no set matches an error is logged and false is returned.
    /// </summary>
    public class RuleBranch : IRuleBranch
    {
        SortedSet<IConditionSet> condition_sets_ = new SortedSet<IConditionSet>();

        void IRuleBranch.AddConditionSet(string conditions, string value)
        {
            condition_sets_.Add(new ConditionSet(conditions, value));
        }

        bool IRuleBranch.GetValue(List<string> parameters, out string value)
        {
            value = "";
            foreach (IConditionSet conditions in condition_sets_)
            {
                if (conditions.Check(parameters))
                {
                    value = conditions.GetValue();
                    return true;
                }
            }

            Debug.LogError("Cannot found satisfactory condition");
            return false;
        }
    }
}
