/*
 * Translator contract: clear rules, add key-value rules, and translate text alone or with a
 * parameter list.
 */
using System.Collections.Generic;

namespace Ixralin
{
    public interface ITranslatorCore
    {
        public void Clear();
        public void AddRule(string key, string value);
        public string Translate(string text);
        public string TranslateWithParams(string text, List<string> parameters);
    }
}
