/*
 * Holds every variant of one translation rule, grouped by how many parameters each variant takes.
 * Each group is a RuleBranch that chooses among condition sets. A key reads as a name, then an
 * optional "$count", then an optional "|conditions"; "greet$2|x" is rule greet with 2 parameters
 * and conditions x.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ixralin.TranslationCore
{
    public class Rule : IRule
    {
        Dictionary<int, IRuleBranch> rules_by_params_ = new Dictionary<int, IRuleBranch>();

        public static void Split(string full_rule, out string name, out string suffix)
        {
            // The name ends at the first '$', or at the first '|' when there is no '$'. The suffix
            // keeps that marker so the parsers below can find it.
            int index = full_rule.IndexOf('$');
            if (index < 0) index = full_rule.IndexOf('|');
            if (index < 0)
            {
                name = full_rule;
                suffix = "";
                return;
            }
            name = full_rule.Substring(0, index);
            suffix = full_rule.Substring(index);
        }
        void IRule.AddBranch(string suffix, string value)
        {
            int num_params = ParseNumParams(suffix);
            string conditions = ParseConditions(suffix);
            if (!rules_by_params_.TryGetValue(num_params, out IRuleBranch rule_branch))
            {
                rule_branch = new RuleBranch();
                rules_by_params_[num_params] = rule_branch;
            }
            rule_branch.AddConditionSet(conditions, value);
        }

        bool IRule.GetValue(List<string> parameters, out string value)
        {
            // The branch is chosen by exact parameter count. A count with no branch makes the
            // Dictionary indexer throw KeyNotFoundException.
            return rules_by_params_[parameters.Count()].GetValue(parameters, out value);
        }

        private string ParseConditions(string suffix)
        {
            int index_sep = suffix.IndexOf('|');
            string conditions = "";
            if (index_sep >= 0)
            {
                conditions = suffix.Substring(index_sep + 1);
            }
            return conditions;
        }

        private int ParseNumParams(string suffix)
        {
            int start_index = suffix.IndexOf('$');
            int end_index = suffix.IndexOf('|');
            int num_params = 0;
            if(start_index >= 0)
            {
                if(end_index >= 0)
                {
                    // In "$2|x" the '$' is at 0 and the '|' at 2, so Substring(1, 1) gives "2". A
                    // suffix with no '$' means zero parameters.
                    num_params = int.Parse(suffix.Substring(start_index + 1, end_index - start_index - 1));
                }
                else
                {
                    num_params = int.Parse(suffix.Substring(start_index + 1));
                }
            }
            return num_params;
        }
    }
}
