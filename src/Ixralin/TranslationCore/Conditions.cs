/*
 * Parses simple textual conditions and evaluates them against a list of parameters. A ConditionSet
 * splits its comma-separated text into Condition objects. Each Condition cuts its text at an
 * operator character into left and right ConditionValue operands and a ConditionOperator. Checking
 * a set stops at the first failing condition, and sets sort with the largest condition count
 * first.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Ixralin.TranslationCore
{
    public class Condition : ICondition
    {
        private ConditionValue left_;
        private ConditionValue right_;
        private ConditionOperator operator_;

        /// <summary>
        /// The text must contain a supported operator; for "a=b" the left operand is built from
        /// "a", the right from "b" and the operator from '='.
        /// </summary>
        public Condition(string condition)
        {
            int op_pos = FindOperator(condition);
            left_ = ConditionValue.Create(condition.Substring(0, op_pos));
            right_ = ConditionValue.Create(condition.Substring(op_pos + 1));
            operator_ = ConditionOperator.Create(condition[op_pos]);
        }

        /// <summary>
        /// Returns the first index of the earliest-listed operator that appears at all, or -1 when
        /// none appears.
        /// </summary>
        private int FindOperator(string condition)
        {
            int pos = -1;
            foreach (var op in ConditionOperator.SupportedOperators)
            {
                pos = condition.IndexOf(op);
                if (pos >= 0)
                    break;
            }
            return pos;
        }

        bool ICondition.Check(List<string> parameters)
        {
            // A null operator means Create logged and rejected the symbol, and such a condition
            // always passes.
            if (operator_ == null)
                return true;
            return operator_.Check(left_, right_, parameters);
        }
    }

    // =============================

    public abstract class ConditionOperator
    {
        public static char[] SupportedOperators = new char[] { '=' };

        public abstract bool Check(ConditionValue left, ConditionValue right, List<string> parameters);

        public static ConditionOperator Create(char op)
        {
            switch (op)
            {
                case '=': return new OperatorEqual();
                default: Debug.LogError("Unkown operator " + op); return null;
            }
        }
    }

    internal class OperatorEqual : ConditionOperator
    {
        public override bool Check(ConditionValue left, ConditionValue right, List<string> parameters)
        {
            return left.GetValue(parameters) == right.GetValue(parameters);
        }
    }

    // =============================

    public class ConditionSet : IConditionSet, System.IComparable<IConditionSet>
    {
        private string value_;
        private List<ICondition> conditions_ = new List<ICondition>();

        public ConditionSet(string conditions, string value)
        {
            value_ = value;
            // A null or empty condition string leaves the set empty, and an empty set passes every
            // check.
            if (string.IsNullOrEmpty(conditions)) return;

            string[] splits = conditions.Split(',');
            foreach (string c in splits)
            {
                conditions_.Add(new Condition(c));
            }
        }

        bool IConditionSet.Check(List<string> parameters)
        {
            foreach (var c in conditions_)
            {
                if (c.Check(parameters) == false) return false;
            }
            return true;
        }

        int System.IComparable<IConditionSet>.CompareTo(IConditionSet other)
        {
            // Sorts in descending order of condition count, so a set of 3 conditions precedes a
            // set of 1; equal counts fall back to string.CompareTo on the values.
            int res = other.GetSize().CompareTo(((IConditionSet)this).GetSize());
            if (res == 0) res = value_.CompareTo(other.GetValue());
            return res;
        }

        int IConditionSet.GetSize()
        {
            return conditions_.Count;
        }

        string IConditionSet.GetValue()
        {
            return value_;
        }
    }
}
