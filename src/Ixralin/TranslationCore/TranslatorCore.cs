/*
 * Translates a key that may carry parameters separated by '$'. The key picks a Rule, whose chosen
 * value has its numbered placeholders replaced by the parameters. The result is then expanded:
 * each {…} becomes the translation of its contents, recursively, and each […] becomes a global
 * variable's text. AddRule files values under their rule name, so keys such as "greet$1" and
 * "greet$2" build one Rule.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace Ixralin.TranslationCore
{
    public class TranslatorCore : ITranslatorCore
    {
        const char RecursiveTranslationStartCharacter = '{';
        const char RecursiveTranslationEndCharacter = '}';
        const char GlobalVariableStartCharacter = '[';
        const char GlobalVariableEndCharacter = ']';

        private Dictionary<string, IRule> rules_ = new Dictionary<string, IRule>();

        void ITranslatorCore.AddRule(string key, string value)
        {
            Rule.Split(key, out string rule_name, out string suffix);
            if (!rules_.TryGetValue(rule_name, out IRule rule))
            {
                rule = new Rule();
                rules_[rule_name] = rule;
            }
            rule.AddBranch(suffix, value);
        }

        void ITranslatorCore.Clear()
        {
            rules_.Clear();
        }

        string ITranslatorCore.Translate(string text)
        {
            // For example, "item$sword$3" gives the key "item" and the parameters "sword" and "3".
            var parameters = text.Split('$').ToList();
            text = parameters[0];
            parameters.RemoveAt(0);
            return ((ITranslatorCore)this).TranslateWithParams(text, parameters);
        }

        string ITranslatorCore.TranslateWithParams(string text, List<string> parameters)
        {
            string value = text;
            // Text with no matching rule, or whose rule finds no value, is kept as it is and still
            // goes through substitution and expansion.
            if (rules_.TryGetValue(text, out IRule rule))
            {
                if (!rule.GetValue(parameters, out string value_found))
                {
                    value = text;
                }
                else
                {
                    value = value_found;
                }
            }
            // Replacing from the highest index down keeps "$12" intact. Replacing "$1" first would
            // turn it into the first parameter followed by "2".
            for (int i = parameters.Count - 1; i >= 0; i--)
            {
                value = value.Replace("$" + (i + 1).ToString(), parameters[i]);
            }
            return TranslateInternal(value);
        }

        private string TranslateInternal(string value)
        {
            Stack<string> previous_texts = new Stack<string>();
            Stack<char> previous_chars = new Stack<char>();
            string current_text = "";

            foreach (char current_char in value)
            {
                // Each opener saves the text so far and starts a new segment. The matching closer
                // pops that text back and appends the processed segment, so "Hi {name}" becomes
                // "Hi " plus the translation of "name", and inner brackets resolve before outer
                // ones.
                if (current_char == RecursiveTranslationStartCharacter || current_char == GlobalVariableStartCharacter)
                {
                    previous_texts.Push(current_text);
                    previous_chars.Push(current_char);
                    current_text = "";
                }
                else if (current_char == RecursiveTranslationEndCharacter)
                {
                    // A closer with nothing open is logged and dropped.
                    if(previous_texts.Count > 0)
                    {
                        current_text = previous_texts.Pop() + ((ITranslatorCore)this).Translate(current_text);
                        previous_chars.Pop();
                    }
                    else
                    {
                        Debug.LogError("Error translating, trying pop an empty stack!");
                    }
                }
                else if (current_char == GlobalVariableEndCharacter)
                {
                    if(previous_texts.Count > 0)
                    {
                        current_text = previous_texts.Pop() + GlobalVars.GetVarAsString(current_text);
                        previous_chars.Pop();
                    }
                    else
                    {
                        Debug.LogError("Error translating, trying pop an empty stack!");
                    }
                }
                else
                {
                    current_text += current_char;
                }
            }
            // If an opener is never closed, only the text after it is returned, because the
            // earlier text is still on the stack.
            if(previous_texts.Count > 0)
            {
                Debug.LogError("Error in translation. Stack it's not empty at the end!");
            }
            return current_text;
        }
    }
}
